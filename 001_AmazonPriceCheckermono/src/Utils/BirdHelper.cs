/*
 * Builds and fills a product rating panel from one inflated layout, shown either as six coloured
 * squares (box view) or six horizontal bars (bar view), chosen by the constructor's flag. Data
 * comes from Interface.StaticHolder: the ReturnInfos entry at SelectedWhichResultToDisplay is
 * turned into a BirdViewMetrics. SetBirdViewValues then turns that object's six ratings into
 * square sizes, background drawables, bar fill weights and label text. The caller places
 * BirdLayout on screen and calls UpdateBirdViewInfos with the panel's vertical position, which
 * refills the panel or hides it. When run as a global layout callback, OnGlobalLayout spaces the
 * six bar rows evenly once real heights are known, then unregisters itself, while OnHiddenChanged
 * shows or hides the two label rows from the HiddenMode preference.
 */
using System;


using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;
using Android.Graphics;
using Interface.Models;
using Android.Graphics.Drawables.Shapes;
using Android.Content.Res;
using AmazonPriceChecker_mono.Models;
using AlertDialog = Android.App.AlertDialog;
using SearchView = AndroidX.AppCompat.Widget.SearchView;

namespace AmazonPriceChecker_mono.Utils
{
    /// <summary>
    /// Implements IOnGlobalLayoutListener so bar spacing can be worked out in OnGlobalLayout after
    /// the panel has real measured heights, which are zero before the first layout pass.
    /// </summary>
    public class BirdHelper : Java.Lang.Object, ViewTreeObserver.IOnGlobalLayoutListener
    {
        private Activity activity;
        private View birdLayout;
        private LinearLayout boxViewLayout, barViewLayout;
        private View v_ARank, v_History, v_LProfit, v_BBUsed, v_Amazon, v_Offer;
        /// <summary>
        /// Each metric has a pair of bar segments: the Full view takes a weight equal to the rating
        /// and the Empty view takes the rest, so together they fill the row.
        /// </summary>
        private LinearLayout bar1Full_View, bar1Empty_View, bar2Full_View, bar2Empty_View, bar3Full_View, bar3Empty_View;
        private LinearLayout bar4Full_View, bar4Empty_View, bar5Full_View, bar5Empty_View, bar6Full_View, bar6Empty_View;
        private LinearLayout topLabel_View, bottomLabel_View;
        private TextView txtARank, txtHistory, txtLProfit, txtBBUsed, txtAmazon, txtOffer;


        /// <summary>
        /// The displayed result and the ratings derived from it; the constructor and
        /// UpdateBirdViewInfos always replace both together.
        /// </summary>
        private Interface.ItemReturnInfo iRinfo;
        private Interface.BirdViewMetrics bvMetrics;
        /// <summary>
        /// _locationY is the vertical position passed to UpdateBirdViewInfos; it stays 0 until that
        /// call, so sizes computed in the constructor assume the panel starts at the top.
        /// </summary>
        private int screenWidth, screenHeight, _locationY;

        /// <summary>
        /// bird true shows the bar view and hides the box view; false does the reverse. Values are
        /// filled only when StaticHolder.ReturnInfos is non-null; otherwise iRinfo and bvMetrics
        /// stay null until UpdateBirdViewInfos.
        /// </summary>
        public BirdHelper(Activity act, bool bird)
        {
            activity = act;
            LayoutInflater inflater = (LayoutInflater)activity.GetSystemService(Context.LayoutInflaterService);

            // Inflated with a null root, so the view has no parent here; the caller attaches it
            // through BirdLayout.
            birdLayout = inflater.Inflate(Resource.Layout.item_info_ask_view, null);
            boxViewLayout = birdLayout.FindViewById<LinearLayout>(Resource.Id.boxView);
            barViewLayout = birdLayout.FindViewById<LinearLayout>(Resource.Id.barView);
            topLabel_View = birdLayout.FindViewById<LinearLayout>(Resource.Id.rankLabel);
            bottomLabel_View = birdLayout.FindViewById<LinearLayout>(Resource.Id.ratingLabel);
            // Must run before SetBirdViewValues, which sets weights and backgrounds on the bar
            // fields found here.
            FindBarsView();

            if (Interface.StaticHolder.ReturnInfos != null)
            {
                // Unlike UpdateBirdViewInfos, no Found check is made here, and the panel stays
                // visible whatever the selected entry holds.
                iRinfo = Interface.StaticHolder.ReturnInfos[Interface.StaticHolder.SelectedWhichResultToDisplay];
                bvMetrics = Interface.StaticHolder.GetBirdViewMetrics(iRinfo);
                SetBirdViewValues();
            }

            TextView txtARank = birdLayout.FindViewById<TextView>(Resource.Id.txtBarARank);
            TextView txtHistory = birdLayout.FindViewById<TextView>(Resource.Id.txtBarHistory);
            TextView txtLProfit = birdLayout.FindViewById<TextView>(Resource.Id.txtBarLProfit);
            TextView txtBBUsed = birdLayout.FindViewById<TextView>(Resource.Id.txtBarBBUsed);
            TextView txtAmazon = birdLayout.FindViewById<TextView>(Resource.Id.txtBarAmazon);
            TextView txtOffer = birdLayout.FindViewById<TextView>(Resource.Id.txtBarOffer);


            if (bird)
            {
                boxViewLayout.Visibility = ViewStates.Gone;
                barViewLayout.Visibility = ViewStates.Visible;
            }
            else
            {
                boxViewLayout.Visibility = ViewStates.Visible;
                barViewLayout.Visibility = ViewStates.Gone;
            }
        }

        public View BirdLayout
        {
            get { return birdLayout; }
        }


        #region --Event--
        /// <summary>
        /// Spreads the six bar rows over 97% of the panel height: the space left after six rows of
        /// bar height is split into seven equal gaps, one above each row and one below the last.
        /// Example: a 1000 px panel with 50 px bars gives 970 - 300 = 670, and 670 / 7 truncates to
        /// 95 px per gap.
        /// </summary>
        public void OnGlobalLayout()
        {
            //Get window top height
            RelativeLayout top = (RelativeLayout)activity.FindViewById(Resource.Id.info_top);
            //Get height of each Item in BarView
            int barItemHeight = bar1Full_View.Height;
            double barViewHeight = (birdLayout.Height) * 0.97 - barItemHeight * 6;
            int barItemTopMargin = (int)(barViewHeight / 7);

            LinearLayout darL = (LinearLayout)birdLayout.FindViewById(Resource.Id.r_a_rank);
            LinearLayout hisL = (LinearLayout)birdLayout.FindViewById(Resource.Id.b_s_history);
            LinearLayout bundL = (LinearLayout)birdLayout.FindViewById(Resource.Id.c_they_offer);
            LinearLayout featL = (LinearLayout)birdLayout.FindViewById(Resource.Id.l_bbused);
            LinearLayout gopenL = (LinearLayout)birdLayout.FindViewById(Resource.Id.g_amazon);
            LinearLayout newsL = (LinearLayout)birdLayout.FindViewById(Resource.Id.d_offer);

            // The params object read from the first row is assigned to five rows, so those rows
            // share one instance and a later change to it applies to all five.
            ViewGroup.MarginLayoutParams layoutParams = (ViewGroup.MarginLayoutParams)darL.LayoutParameters;
            layoutParams.TopMargin = barItemTopMargin;
            darL.LayoutParameters = layoutParams;
            hisL.LayoutParameters = layoutParams;
            bundL.LayoutParameters = layoutParams;
            featL.LayoutParameters = layoutParams;
            gopenL.LayoutParameters = layoutParams;

            // The last row gets its own params so only it receives the bottom margin that closes
            // the seventh gap.
            layoutParams = (ViewGroup.MarginLayoutParams)newsL.LayoutParameters;
            layoutParams.TopMargin = barItemTopMargin;
            layoutParams.BottomMargin = barItemTopMargin;
            newsL.LayoutParameters = layoutParams;

            // Unregisters from the bar view's observer, so the margin changes above, which cause
            // another layout pass, do not call this again from there.
            var obs = barViewLayout.ViewTreeObserver;
            obs.RemoveOnGlobalLayoutListener(this);
        }
        #endregion

        /// <summary>
        /// Uses Invisible rather than Gone so the label rows keep their space and the panel does
        /// not shift when HiddenMode changes.
        /// </summary>
        public void OnHiddenChanged()
        {
            Console.WriteLine("OnHiddenChanged");
            if (Interface.PreferenceClass.HiddenMode)
            {
                topLabel_View.Visibility = ViewStates.Invisible;
                bottomLabel_View.Visibility = ViewStates.Invisible;
            }
            else
            {
                topLabel_View.Visibility = ViewStates.Visible;
                bottomLabel_View.Visibility = ViewStates.Visible;
            }


        }

        /// <summary>
        /// Stores locationY first because SetBirdViewValues reads _locationY to size the squares.
        /// With no result list or a selected entry that is not Found, empty info and metrics
        /// replace the old ones and the panel becomes Invisible, keeping its space, without
        /// redrawing the children.
        /// </summary>
        public void UpdateBirdViewInfos(int locationY)
        {
            _locationY = locationY;
            if (Interface.StaticHolder.ReturnInfos != null && Interface.StaticHolder.ReturnInfos[Interface.StaticHolder.SelectedWhichResultToDisplay].Found)
            {
                iRinfo = Interface.StaticHolder.ReturnInfos[Interface.StaticHolder.SelectedWhichResultToDisplay];
                bvMetrics = Interface.StaticHolder.GetBirdViewMetrics(iRinfo);
                this.birdLayout.Visibility = ViewStates.Visible;
                SetBirdViewValues();
            }
            else
            {
                iRinfo = new Interface.ItemReturnInfo();
                bvMetrics = new Interface.BirdViewMetrics();
                this.birdLayout.Visibility = ViewStates.Invisible;
            }
        }

        #region --Utilities--
        /// <summary>
        /// Truncates toward zero: 50 dp at density 2.625 gives 131.25, returned as 131 px.
        /// </summary>
        private int ConvertDpToPixel(int dp)
        {
            var density = activity.Resources.DisplayMetrics.Density;
            return (int)(dp * density);
        }

        /// <summary>
        /// Sizes the six squares from the height left below the panel, then applies each rating to
        /// a square background, a bar fill weight, a bar background and a value label. All of these
        /// go through RatingToDrawable and RatingToWeight, so the box and bar views show the same
        /// bvMetrics.
        /// </summary>
        private void SetBirdViewValues()
        {
            // Views are looked up again on each call; the fields hold the latest lookups.
            v_ARank = birdLayout.FindViewById<View>(Resource.Id.v_ARank);
            v_History = birdLayout.FindViewById<View>(Resource.Id.v_History);
            v_LProfit = birdLayout.FindViewById<View>(Resource.Id.v_LProfit);
            v_BBUsed = birdLayout.FindViewById<View>(Resource.Id.v_BBUsed);
            v_Amazon = birdLayout.FindViewById<View>(Resource.Id.v_Amazon);
            v_Offer = birdLayout.FindViewById<View>(Resource.Id.v_Offer);

            int offset = (Interface.PreferenceClass.DisplayTitleOnTop == true) ? 0 : 110; //Product Title height of result_will_be_display_here is 30+80=110

            int topBarHeight = ConvertDpToPixel(150 + offset);//50(TopBar)+100(ProductInfo Panel)=150
            // screenWidth and screenHeight are taken from the current display metrics.
            screenWidth = activity.Resources.DisplayMetrics.WidthPixels;
            screenHeight = activity.Resources.DisplayMetrics.HeightPixels;
            // Example with density 2, a 1920 px screen, _locationY 200 and the title not on top:
            // topBarHeight is 260 dp = 520 px, so remainHeight = 1920 - 200 - 520 = 1200 and each
            // square starts at 600 px.
            int remainHeight = screenHeight - _locationY - topBarHeight;

            int modifiedSquareSize = remainHeight / 2;
            int twoBottomMargin = 0;
            int squareMargin = (screenWidth - 2 * ConvertDpToPixel(50) + 100) / 3; // 6 square inside. 2 space between 3 sqaure horizontally. 50*2 and 100 are paddings at left, right, and between square
            // The height is capped at a width-based size. With screenWidth 1080 and density 2,
            // squareMargin is (1080 - 200 + 100) / 3 = 326, so 600 is cut to 326.
            if (modifiedSquareSize > squareMargin)
            {
                twoBottomMargin = (modifiedSquareSize - squareMargin) * 2;
                modifiedSquareSize = squareMargin;
            }

            // Changing Height on the existing params object does not relayout the view by itself,
            // hence the RequestLayout calls below.
            v_Amazon.LayoutParameters.Height = modifiedSquareSize;
            v_LProfit.LayoutParameters.Height = modifiedSquareSize;
            v_BBUsed.LayoutParameters.Height = modifiedSquareSize;
            v_Offer.LayoutParameters.Height = modifiedSquareSize;
            v_ARank.LayoutParameters.Height = modifiedSquareSize;
            v_History.LayoutParameters.Height = modifiedSquareSize;

            v_Amazon.RequestLayout();
            v_LProfit.RequestLayout();
            v_BBUsed.RequestLayout();
            v_Offer.RequestLayout();
            v_ARank.RequestLayout();
            v_History.RequestLayout();

            // Squares use the same three-tier drawables as the bars, so colours match between the
            // box and bar views.
            v_ARank.SetBackgroundResource(RatingToDrawable(bvMetrics.AvgSalesRank));
            v_History.SetBackgroundResource(RatingToDrawable(bvMetrics.SoldNumber));
            v_LProfit.SetBackgroundResource(RatingToDrawable(bvMetrics.LowestOfferPrice));
            v_BBUsed.SetBackgroundResource(RatingToDrawable(bvMetrics.UsedBB));
            v_Amazon.SetBackgroundResource(RatingToDrawable(bvMetrics.Amazon));
            v_Offer.SetBackgroundResource(RatingToDrawable(bvMetrics.TotalOffers));

            txtARank = birdLayout.FindViewById<TextView>(Resource.Id.txtARank);
            txtHistory = birdLayout.FindViewById<TextView>(Resource.Id.txtHistory);
            txtLProfit = birdLayout.FindViewById<TextView>(Resource.Id.txtLProfit);
            txtBBUsed = birdLayout.FindViewById<TextView>(Resource.Id.txtBBUsed);
            txtAmazon = birdLayout.FindViewById<TextView>(Resource.Id.txtAmazon);
            txtOffer = birdLayout.FindViewById<TextView>(Resource.Id.txtOffer);

            // The first Full segment starts from the width and height of its current params; the
            // others are built with zero width and MatchParent height, so width comes only from
            // weight. The starting 0.8 and 0.2 weights are replaced just below.
            LinearLayout.LayoutParams params1 = new LinearLayout.LayoutParams(bar1Full_View.LayoutParameters);
            params1.Weight = 0.8f;
            LinearLayout.LayoutParams params1E = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 0.2f);

            LinearLayout.LayoutParams params2 = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 0.8f);
            LinearLayout.LayoutParams params2E = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 0.2f);

            LinearLayout.LayoutParams params3 = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 0.8f);
            LinearLayout.LayoutParams params3E = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 0.2f);

            LinearLayout.LayoutParams params4 = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 0.8f);
            LinearLayout.LayoutParams params4E = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 0.2f);

            LinearLayout.LayoutParams params5 = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 0.8f);
            LinearLayout.LayoutParams params5E = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 0.2f);

            LinearLayout.LayoutParams params6 = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 0.8f);
            LinearLayout.LayoutParams params6E = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 0.2f);

            // The Empty segment gets 1 minus the Full weight so each pair sums to 1: Good gives
            // 0.8 and about 0.2, while Unknown gives 0 and 1, an empty bar.
            params1.Weight = RatingToWeight(bvMetrics.AvgSalesRank);
            params1E.Weight = 1 - params1.Weight;
            bar1Full_View.LayoutParameters = params1;
            bar1Empty_View.LayoutParameters = params1E;
            txtARank.Text = bvMetrics.AvgSalesRankValue;

            params2.Weight = RatingToWeight(bvMetrics.SoldNumber);
            params2E.Weight = 1 - params2.Weight;
            bar2Full_View.LayoutParameters = params2;
            bar2Empty_View.LayoutParameters = params2E;
            txtHistory.Text = bvMetrics.SoldNumberValue;

            params3.Weight = RatingToWeight(bvMetrics.LowestOfferPrice);
            params3E.Weight = 1 - params3.Weight;
            bar3Full_View.LayoutParameters = params3;
            bar3Empty_View.LayoutParameters = params3E;
            txtLProfit.Text = bvMetrics.LowestOfferPriceValue;

            params4.Weight = RatingToWeight(bvMetrics.UsedBB);
            params4E.Weight = 1 - params4.Weight;
            bar4Full_View.LayoutParameters = params4;
            bar4Empty_View.LayoutParameters = params4E;
            txtBBUsed.Text = bvMetrics.UsedBBValue;

            params5.Weight = RatingToWeight(bvMetrics.Amazon);
            params5E.Weight = 1 - params5.Weight;
            bar5Full_View.LayoutParameters = params5;
            bar5Empty_View.LayoutParameters = params5E;
            txtAmazon.Text = bvMetrics.AmazonValue;

            params6.Weight = RatingToWeight(bvMetrics.TotalOffers);
            params6E.Weight = 1 - params6.Weight;
            bar6Full_View.LayoutParameters = params6;
            bar6Empty_View.LayoutParameters = params6E;
            txtOffer.Text = Convert.ToString(bvMetrics.TotalOffersValue);

            // Bar fills reuse the square drawables, so a bar's colour tier and its length come
            // from the same rating.
            bar1Full_View.SetBackgroundResource(RatingToDrawable(bvMetrics.AvgSalesRank));
            bar2Full_View.SetBackgroundResource(RatingToDrawable(bvMetrics.SoldNumber));
            bar3Full_View.SetBackgroundResource(RatingToDrawable(bvMetrics.LowestOfferPrice));
            bar4Full_View.SetBackgroundResource(RatingToDrawable(bvMetrics.UsedBB));
            bar5Full_View.SetBackgroundResource(RatingToDrawable(bvMetrics.Amazon));
            bar6Full_View.SetBackgroundResource(RatingToDrawable(bvMetrics.TotalOffers));
        }

        /// <summary>
        /// Looks up the Full and Empty segment of each bar, numbered in the order SetBirdViewValues
        /// uses: average sales rank, sold number, lowest offer price, UsedBB, Amazon, total offers.
        /// </summary>
        private void FindBarsView()
        {
            bar1Full_View = birdLayout.FindViewById<LinearLayout>(Resource.Id.lArankF);
            bar1Empty_View = birdLayout.FindViewById<LinearLayout>(Resource.Id.lArankE);

            bar2Full_View = birdLayout.FindViewById<LinearLayout>(Resource.Id.lHistoryF);
            bar2Empty_View = birdLayout.FindViewById<LinearLayout>(Resource.Id.lHistoryE);

            bar3Full_View = birdLayout.FindViewById<LinearLayout>(Resource.Id.lLProfitF);
            bar3Empty_View = birdLayout.FindViewById<LinearLayout>(Resource.Id.lLProfitE);

            bar4Full_View = birdLayout.FindViewById<LinearLayout>(Resource.Id.lBBUsedF);
            bar4Empty_View = birdLayout.FindViewById<LinearLayout>(Resource.Id.lBBUsedE);

            bar5Full_View = birdLayout.FindViewById<LinearLayout>(Resource.Id.lAmazonF);
            bar5Empty_View = birdLayout.FindViewById<LinearLayout>(Resource.Id.lAmazonE);

            bar6Full_View = birdLayout.FindViewById<LinearLayout>(Resource.Id.lOfferF);
            bar6Empty_View = birdLayout.FindViewById<LinearLayout>(Resource.Id.lOfferE);
        }


        /// <summary>
        /// Maps each rating to an opaque colour; Unknown and any value outside the five named
        /// ratings both give white.
        /// </summary>
        private Color RatingToColor(Interface.BirdViewMetricsRating rating)
        {
            switch (rating)
            {
                case Interface.BirdViewMetricsRating.Excellent: return new Color(0, 102, 0);
                case Interface.BirdViewMetricsRating.Good: return new Color(76, 166, 76);
                case Interface.BirdViewMetricsRating.Neutral: return new Color(178, 115, 0); //FFB27300
                case Interface.BirdViewMetricsRating.Bad: return new Color(219, 112, 147); //FFDB7093
                case Interface.BirdViewMetricsRating.VeryBad: return new Color(128, 0, 0);
                case Interface.BirdViewMetricsRating.Unknown: return new Color(255, 255, 255);
                default: return new Color(255, 255, 255);
            }
        }
        /// <summary>
        /// Fill fraction for a bar, from 1.0 for Excellent down to 0.25 for VeryBad; Unknown and
        /// unlisted values give 0, so the bar shows only its Empty part.
        /// </summary>
        private float RatingToWeight(Interface.BirdViewMetricsRating rating)
        {
            switch (rating)
            {
                case Interface.BirdViewMetricsRating.Excellent: return 1.0f;
                case Interface.BirdViewMetricsRating.Good: return 0.8f;
                case Interface.BirdViewMetricsRating.Neutral: return 0.6f;
                case Interface.BirdViewMetricsRating.Bad: return 0.4f;
                case Interface.BirdViewMetricsRating.VeryBad: return 0.25f;
                case Interface.BirdViewMetricsRating.Unknown: return 0f;
                default: return 0f;
            }
        }
        /// <summary>
        /// Three drawables cover the five named ratings: Excellent and Good share one, Bad and
        /// VeryBad share one, and Neutral has its own. Unknown or any other value gets the grey
        /// circle.
        /// </summary>
        private int RatingToDrawable(Interface.BirdViewMetricsRating rating)
        {
            switch (rating)
            {
                case Interface.BirdViewMetricsRating.Excellent: return Resource.Drawable.circle_key_e;
                case Interface.BirdViewMetricsRating.Good: return Resource.Drawable.circle_key_e;
                case Interface.BirdViewMetricsRating.Neutral: return Resource.Drawable.circle_key_g;
                case Interface.BirdViewMetricsRating.Bad: return Resource.Drawable.circle_key_p;
                case Interface.BirdViewMetricsRating.VeryBad: return Resource.Drawable.circle_key_p;
                case Interface.BirdViewMetricsRating.Unknown: return Resource.Drawable.circle_grey;
                default: return Resource.Drawable.circle_grey;
            }
        }
        #endregion

        /// <summary>
        /// Paints a filled rounded rectangle with a 5 px black shadow blur behind the view; the
        /// eight values are x and y radii for the four corners, and the null inner rect keeps the
        /// shape solid.
        /// </summary>
        private void SetShadow(LinearLayout view, Color color)
        {

            ShapeDrawable sd = new ShapeDrawable(new RoundRectShape(new float[] { 8, 8, 8, 8, 8, 8, 8, 8 }, null, null));

            sd.Paint.AntiAlias = true;
            sd.Paint.SetStyle(Paint.Style.Fill);

            sd.Paint.Color = color;
            sd.Paint.SetShadowLayer(5.0f, 0, 0, Color.Black);

            //disable hardware acceleration to display the shadow
            view.SetLayerType(LayerType.Software, null);

            LayerDrawable layerDraw = new LayerDrawable(new Drawable[] { sd });

            // Insets the shape 7 px on every side so the 5 px blur drawn around it stays inside
            // the view's bounds.
            layerDraw.SetLayerInset(0, 7, 7, 7, 7);

            view.SetBackgroundDrawable(layerDraw);
        }

    }
}
