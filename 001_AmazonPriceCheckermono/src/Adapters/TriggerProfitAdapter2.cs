/*
 * Lists the profit triggers of the currently selected trigger category as rows summarising each
 * trigger's conditions; tapping a row number enables or disables that trigger. Every read of
 * Count, the indexer or a row goes through ProfitTriggerList. It pulls the list from the
 * ProfitTriggerSetManager singleton's selected set and category, or reports the broken link and
 * returns an empty list. The theme colour for enabled rows is read once in the constructor.
 * Toggling a trigger changes it in place and calls the manager's Save straight away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using Interface;
using Interface.Models;

namespace AmazonPriceChecker_mono.Adapters
{

    public class TriggerProfitAdapter2 : BaseAdapter<ProfitTrigger>
    {
        private Activity actv;
        public TriggerProfitAdapter2(Activity _act)
        {
            actv = _act;
            // Computed only once here, so a theme colour changed later is picked up only by a new
            // adapter.
            ThemeColor = GetThemePrimaryColor();
        }

        /// <summary>
        /// The indexer and Count both re-read ProfitTriggerList, so a different selected category
        /// shows up on the next refresh.
        /// </summary>
        public override ProfitTrigger this[int position]
        {
            get
            {
                return ProfitTriggerList[position];
            }

        }
        public override int Count
        {
            get
            {
                return ProfitTriggerList.Count;
            }
        }

        /// <summary>
        /// No Java object or id is exposed; the typed indexer is the way to reach a trigger.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            return 0;
        }

        private Color GetThemePrimaryColor()
        {
            string strColor = PreferenceClass.AppBackgroundColor;
            // The stored colour name is parsed case-insensitively, so its casing needn't match the
            // member name. A name with no matching member throws ArgumentException out of the
            // constructor.
            AppColor.AppColorType selectedColorType = (AppColor.AppColorType)Enum.Parse(typeof(AppColor.AppColorType), strColor, true);
            Color c = AppColor.GetColor(selectedColorType);
            return c;
        }


        private Color ThemeColor { get; set; }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            View view = convertView;

            // Inflate only when no recycled row is given; each field below is then rewritten for
            // the current trigger.
            if (convertView == null)
            {
                LayoutInflater myInflater = (LayoutInflater)actv.GetSystemService(Context.LayoutInflaterService);
                convertView = myInflater.Inflate(Resource.Layout.find_profit_listitem, null);
            }
            ProfitTrigger item = ProfitTriggerList[position];

            var tvNumber = convertView.FindViewById<TextView>(Resource.Id.tvNumber);
            // The number cell doubles as the enable toggle and is coloured by Enabled.
            SetItemNumberBackgroundColor(tvNumber, item);
            tvNumber.Text = (position + 1).ToString();

            // The fee label shows which formula the profit uses: a Profit of 5 with the FBA
            // formula shows the currency symbol followed by "5 (FBA)".
            string strFee = item.UseFBAFormulaForProfit ? " (FBA)" : " (MF)";
            var tvWeight = convertView.FindViewById<TextView>(Resource.Id.tvProfitValue);
            tvWeight.Text = StaticHolder.CurrencySymbol + item.Profit.ToString() + strFee;

            var tvSalesRank = convertView.FindViewById<TextView>(Resource.Id.tvSalesRank);
            tvSalesRank.Text = item.FormattedRank + " - " + item.FormattedRank2;

            var tvSalesCount = convertView.FindViewById<TextView>(Resource.Id.tvSalesCount);
            // When only sales rank is used, the count range is replaced by "Skip"; otherwise both
            // bounds show, e.g. "10 - 50".
            tvSalesCount.Text = item.UseOnlySalesRank? "Skip" : (item.SalesCount.ToString() + " - " + item.SalesCount2.ToString());

            LinearLayout llSalesCount = convertView.FindViewById<LinearLayout>(Resource.Id.llSalesCount);
            // Invisible rather than Gone keeps the row height the same whether or not the count is
            // required.
            if (item.RequireBothCountAndRank)
            {
                llSalesCount.Visibility = ViewStates.Visible;
            }
            else
            {
                llSalesCount.Visibility = ViewStates.Invisible;
            }

            TextView tvRankTitle = convertView.FindViewById<TextView>(Resource.Id.tvRankTitle);
            if (item.UseAvgRank)
            {
                tvRankTitle.Text = "Average Rank";
            }
            else
            {
                tvRankTitle.Text = "Sales Rank";
            }

            var tvFBA = convertView.FindViewById<TextView>(Resource.Id.tvFBA);
            // The FBA offer shows its ordinal only when enabled. The used offer shows "Last
            // Visible" when that option overrides its index.
            tvFBA.Text = item.UseFBAOffer ? PositionToText(item.FBAOfferIndex) : "Skip";

            var tvUsed = convertView.FindViewById<TextView>(Resource.Id.tvUsed);
            tvUsed.Text = item.UseLastUsedOffer ? "Last Visible" : PositionToText(item.UsedOfferIndex);

            convertView.FindViewById<TextView>(Resource.Id.tvNew).Text = PositionToText(item.NewOfferIndex);
            var tvBBUsed = convertView.FindViewById<TextView>(Resource.Id.tvUsedBBOutcome);
            // Both buy-box flags give "Yes", a single flag names its direction, and neither gives
            // "Skip".
            if (item.SelectUsedBBWhenLower && item.SelectUsedBBWhenHigher)
            {
                tvBBUsed.Text = "Yes";
            }
            else if (item.SelectUsedBBWhenLower)
            {
                tvBBUsed.Text = "Lower";
            }
            else if (item.SelectUsedBBWhenHigher)
            {
                tvBBUsed.Text = "Higher";
            }
            else
            {
                tvBBUsed.Text = "Skip";
            }

            convertView.FindViewById<TextView>(Resource.Id.tvNewBBDiscount).Text = item.SkipNewBBDiscount ? "Skip" : item.NewBBDiscount.ToString() + "%";
            convertView.FindViewById<TextView>(Resource.Id.tvAmazonDicount).Text = item.AmazonPriceDiscount.ToString() + "%";

            List<EnumModel<AudioFilesType>> lstAudioSounds = actv.GetAudioSoundList();
            // The sound is matched by comparing the enum's integer value with the stored
            // AudioSound number.
            EnumModel<AudioFilesType> selectedSound = lstAudioSounds.FirstOrDefault(s => (int)s.Value == item.AudioSound);
            Color colorValue = item.Color; ;

            // The colour's index in Data.Colors selects the entry whose Key is shown as the
            // colour's name in tvColore2.
            int positionColor = Data.GetColorPosition(colorValue);

            var tvColor = Data.Colors.ToList()[positionColor].Key;
            convertView.FindViewById<TextView>(Resource.Id.tvAudio).Text = selectedSound.Description;

            var tvInfo = convertView.FindViewById<TextView>(Resource.Id.tvInfo);


            tvInfo.Text = item.Info;

            var tvColore2 = convertView.FindViewById<TextView>(Resource.Id.tvColore2);
            tvColore2.Text = tvColor;
            var background = tvColore2.Background;
            // Only a GradientDrawable background is recoloured in place with the trigger's colour;
            // any other background keeps its look.
            if (background is GradientDrawable)
            {
                // cast to GradientDrawable
                GradientDrawable shapeDrawable = (GradientDrawable)background;

                // Change the color
                shapeDrawable.SetColor(colorValue.GetHashCode());
            }

            // Detach, then attach, so recycled cells keep a single handler. The tag is refreshed
            // so the handler toggles the trigger now shown in this row.
            tvNumber.Click -= TvNumber_Click;
            tvNumber.Click += TvNumber_Click;
            tvNumber.Tag = position;

            return convertView;
        }

        private void TvNumber_Click(object sender, EventArgs e)
        {
            // The tag set in GetView gives the row, and the trigger is taken from the current list
            // at that index.
            var tv = sender as TextView;
            int position = int.Parse(tv.Tag.ToString());
            ProfitTrigger triggerModel = ProfitTriggerList[position];
            triggerModel.Enabled = !triggerModel.Enabled;
            // Only this cell is repainted, without NotifyDataSetChanged, and then the change is
            // saved through the manager.
            SetItemNumberBackgroundColor(tv, triggerModel);


            ProfitTriggerSetManager.Instance.Save();
        }

        /// <summary>
        /// Enabled triggers get the theme colour cached at construction; disabled ones get the
        /// loading_border colour resource.
        /// </summary>
        private void SetItemNumberBackgroundColor(TextView tvNumebr, ProfitTrigger item)
        {
            if (item.Enabled)
            {
                tvNumebr.SetBackgroundColor(ThemeColor);
            }
            else
            {
                tvNumebr.SetBackground(Resource.Color.loading_border);
            }
        }

        /// <summary>
        /// Maps an offer index to an ordinal label, with 0 meaning the offer is skipped: 1 gives
        /// "1st", 3 gives "3rd" and 5 gives "5th". Every index above 3 takes "th".
        /// </summary>
        private string PositionToText(int position)
        {
            if (position == 0)
            {
                return "Skip";
            }
            else if (position == 1)
            {
                return "1st";
            }
            else if (position == 2)
            {
                return "2nd";
            }
            else if (position == 3)
            {
                return "3rd";
            }
            else
            {
                return $"{position}th";
            }
        }

        public List<ProfitTrigger> ProfitTriggerList
        {
            get
            {
                // Each link of the chain is checked, so a missing selection doesn't throw inside
                // the list view.
                if(ProfitTriggerSetManager.Instance != null && 
                    ProfitTriggerSetManager.Instance.SelectedSet != null &&
                    ProfitTriggerSetManager.Instance.SelectedSet.SelectedCategory != null)
                {
                    return ProfitTriggerSetManager.Instance.SelectedSet.SelectedCategory.ProfitTriggerList;
                }
                else
                {
                    // The first null link found names the report: an instance with no selected set
                    // reports that SelectedSet is null. A new empty list is returned, so the view
                    // shows no rows, and the failure is reported again on every access, including
                    // each Count read.
                    var errorString = string.Empty;
                    if(ProfitTriggerSetManager.Instance == null)
                    {
                        errorString = "ProfitTriggerSetManager.Instance is null";
                    }
                    else if(ProfitTriggerSetManager.Instance.SelectedSet == null)
                    {
                        errorString = "ProfitTriggerSetManager.Instance.SelectedSet is null";
                    }
                    else if (ProfitTriggerSetManager.Instance.SelectedSet.SelectedCategory == null)
                    {
                        errorString = "ProfitTriggerSetManager.Instance.SelectedSet.SelectedCategory is null";
                    }
                    StaticHolder.ReportCrash($"ProfitTriggerList: {errorString}", new NullReferenceException(errorString), 207, "ProfitTriggerList");
                    return new List<ProfitTrigger>();
                }
            }
        }

    }
}
