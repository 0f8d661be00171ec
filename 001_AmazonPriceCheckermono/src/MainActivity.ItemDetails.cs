/*
 * Fills the main item screen from a price lookup result held in `ItemReturnInfo`.
 * `DisplayGeneralData` is the entry point: it calls the title, weight, price, rank and image
 * helpers in turn, then fills the sales count and fair value. `SetDecisionBackgroundColor` colours
 * the buy/reject banner, and the sales-rank strip is coloured from the category's thresholds in
 * `TriggerManager`. When a barcode matches several products, `ShowMultipleItems` shows a picker
 * over `StaticHolder.ReturnInfos` and also sends the list to the wearable. Shared state lives in
 * `StaticHolder`, `PreferenceClass` and the activity's view fields, so these methods must run on
 * the UI thread once the views are bound.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Views;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;
using Android;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Hardware;
using Android.Widget;
using Interface.Models;
using System.Timers;
using System.Runtime.CompilerServices;
using Android.Util;
using FFImageLoading;
using FFImageLoading.Config;
using Interface;
using WearHelperLib;
using AmazonPriceChecker_mono.Utils;

namespace AmazonPriceChecker_mono
{
    public partial class MainActivity : AppCompatActivity, ISensorEventListener, ISpeechListenerHandler
    {
        #region Job Methods

        /// <summary>
        /// Buy results go green (light when the indication preference is on, otherwise dark), and
        /// every other result gets a fixed colour per case. The banner and the FBA text share the
        /// same colour. Afterwards the rank strip is recoloured from the current `_itemReturnInfo`,
        /// but only when one is loaded.
        /// </summary>
        private void SetDecisionBackgroundColor(LookupReturnValue result)
        {
            Color decisionColor;
            if (Interface.Util.IsItemasBuy(result))
            {
                decisionColor = AppColor.GetColor(PreferenceClass.ShowIndication
                    ? AppColor.AppColorType.LightGreen
                    : AppColor.AppColorType.DarkGreen);
                // Only the buy branch and the Reject case call `ChangeDecisionTextColor`; the
                // other cases leave the text colour as it was.
                ChangeDecisionTextColor();
            }
            else
            {
                switch (result)
                {
                    case LookupReturnValue.Unknown:
                        decisionColor = AppColor.GetColor(AppColor.AppColorType.Pink);
                        break;
                    case LookupReturnValue.Reject:
                        // The reject colour comes from a preference holding an `AppColorType`
                        // name, which is parsed without regard to case. An empty preference falls
                        // back to "DarkRed".
                        var colorString = !string.IsNullOrEmpty(PreferenceClass.RejectColor)
                            ? PreferenceClass.RejectColor
                            : "DarkRed";
                        var type = (AppColor.AppColorType) Enum.Parse(typeof(AppColor.AppColorType), colorString, true);
                        decisionColor = AppColor.GetColor(type);
                        ChangeDecisionTextColor();
                        break;
                    case LookupReturnValue.NotAmazon:
                        decisionColor = Color.Magenta;
                        break;
                    case LookupReturnValue.CheckTrifecta:
                        decisionColor = AppColor.GetColor(AppColor.AppColorType.MainText);
                        break;
                    case LookupReturnValue.CheckRock:
                        decisionColor = Color.LightPink;
                        break;
                    case LookupReturnValue.CheckAmazon:
                        decisionColor = Color.Navy;
                        break;
                    default:
                        decisionColor = Color.MediumVioletRed;
                        break;
                }
            }

            _txtBuyInFastFBA.SetBackgroundColor(decisionColor);
            _decisionLayout.SetBackgroundColor(decisionColor);
            if (_itemReturnInfo != null)
            {
                SetRankLayoutColor(GetColorForMediaType(_itemReturnInfo.MediaType,_itemReturnInfo.ItemResult.Rank));
            }
        
        }
        /// <summary>
        /// Maps a profit string to green or red. The text is parsed with the invariant culture, so
        /// "1.5" gives 1.5 → green. An empty or null string stays 0 → red, and any text that fails
        /// to parse goes to the catch → green.
        /// </summary>
        private static Color GetProfitColor(string profit)
        {
            try
            {
                var profitValue = 0.00f;
                if (!string.IsNullOrEmpty(profit))
                {
                    profitValue = Single.Parse(profit, CultureInfo.InvariantCulture);
                }

                return profitValue > 0f ? AppColor.GetColor(AppColor.AppColorType.Green) : AppColor.GetColor(AppColor.AppColorType.Red);
            }
            catch
            {
                return AppColor.GetColor(AppColor.AppColorType.Green);
            }
        }

        /// <summary>
        /// Does nothing unless the rank-colour preference is on. A white background keeps the
        /// normal theme text colour, and any other background switches the rank text and its label
        /// to white so they stay readable.
        /// </summary>
        private void SetRankLayoutColor(Color color)
        {
            if (PreferenceClass.DisplayRankColor)
            {
                if (color==Color.White)
                {
                    _txtSalesRank.SetTextColor(this.GetColorFromResource(Resource.Color.textColor)); 
                    _salesRankLabel.SetTextColor(this.GetColorFromResource(Resource.Color.textColor));
                }
                else
                {
                    _txtSalesRank.SetTextColor(Color.White);
                    _salesRankLabel.SetTextColor(Color.White);
                }
                _salesLayout.SetBackgroundColor(color);
            }
        }

        /// <summary>
        /// Picks the rank colour from the category's threshold list in stored order: the first
        /// entry whose `Rank` is at least the item rank wins. For example, with thresholds 10000
        /// and 50000, rank 20000 picks the second entry. A rank of 0, or one above every threshold,
        /// falls through to the last entry's colour. A category with no configuration gives white,
        /// which `SetRankLayoutColor` treats as "keep theme text".
        /// </summary>
        private static Color GetColorForMediaType(MediaType type, ulong rank)
        {
            var category = TriggerManager.Instance.GetCategory(type);
            var count = 0;
            if (category==null)
                return Color.White;
            if (rank!=0)
            {
                for (; count < category.SalesRankColors.Count; count++)
                {
                    if (rank<=category.SalesRankColors[count].Rank)
                    {
                        var color = (Color?) category.SalesRankColors[count].Color;
                        if (color!=null)
                        {
                            var type1 = (Color) color;
                            // A configured yellow is shown as gold instead.
                            if (Data.IsColorEqual(type1, Color.Yellow))
                            {
                                return Color.Gold;
                            }
                            else
                            {
                                return type1;
                            }
                        }
                        // An entry whose colour is null gives black, both here and for the
                        // last-entry fallback below.
                        return AppColor.GetColor(AppColor.AppColorType.Black);
                    }
                }
            }

            var lastColor = category.SalesRankColors.Last<SalesRankModel>().Color;
            if (lastColor!=null)
                return (Color) lastColor;
            else
            {
                return AppColor.GetColor(AppColor.AppColorType.Black);
            }
            
        }

     
        /// <summary>
        /// `Enabled` doubles as the flashing flag. Start only acts while the button is enabled and
        /// Stop only acts while it is disabled, so repeated calls in either direction do nothing.
        /// Both run through `RunOnUiThread`, so they can be called from timer or background
        /// threads.
        /// </summary>
        private void StartLiveSearchButtonFlashing()
        {
            RunOnUiThread(() =>
            {
                if (!_btnLiveSearch.Enabled) return;
                _btnLiveSearch.Enabled = false;
                ((AnimationDrawable) _btnLiveSearch.Drawable).Start();
            });
        }

        private void StopLiveSearchButtonFlashing()
        {
            RunOnUiThread(() =>
            {
                if (_btnLiveSearch.Enabled == true) return;
                ((AnimationDrawable) _btnLiveSearch.Drawable).Stop();
                ((AnimationDrawable) _btnLiveSearch.Drawable).Start();
                ((AnimationDrawable) _btnLiveSearch.Drawable).Stop();
                _btnLiveSearch.Enabled = true;
            });
        }

        /// <summary>
        /// Formats the stored pound weight with "N2" in the current culture; a weight of 0 leaves
        /// the string empty and the display shows NA.
        /// </summary>
        private void DisplayWeight(ItemReturnInfo returnInfo)
        {
            string amazonWeightKg, poundWeight;
            if (returnInfo.ItemWeight != 0)
            {
                poundWeight = returnInfo.ItemWeight.ToString("N2", CultureInfo.CurrentCulture);

            }
            else
            {
                poundWeight = string.Empty;
            }

            amazonWeightKg = poundWeight;


            var displayWeight = NA;
            if (!string.IsNullOrEmpty(amazonWeightKg))
            {
                if (amazonWeightKg != "0")
                {
                    // Converts to kilograms only when the preference is on and the result didn't
                    // come from a live search. For example, 2.5 lb becomes "2.50", then 2.5 ×
                    // 0.45359 = 1.133975, shown as "1.13" with the short unit. If parsing throws,
                    // the display keeps NA.
                    if (StaticHolder.ConvertPoundToKg.Value && !StaticHolder.JustDidLiveSearch)
                    {
                        try
                        {
                            var doubleValue = decimal.Parse(amazonWeightKg);
                            displayWeight = (doubleValue * 0.45359M).ToString("0.##") + " " + StaticHolder.UnitOfMassShort;
                        }
                        catch (Exception)
                        {

                        }
                    }
                    else
                    {
                        displayWeight = " " + amazonWeightKg + " " + StaticHolder.UnitOfMassShort;
                    }
                }
            }

            tvTopWeight.Text = displayWeight;
            tvBottomWeight.Text = displayWeight;
        }

        /// <summary>
        /// Display order is title and category, then weight, prices, rank, image, sales count and
        /// finally fair value. Any exception is reported rather than thrown, so a failure part-way
        /// leaves the later fields unchanged.
        /// </summary>
        private void DisplayGeneralData(ItemReturnInfo returnInfo)
        {
            try
            {
                Log.Debug(StaticHolder.PerformanceLog,"Start SetTitleAndCategory ");
                SetTitleAndCategory(returnInfo);
                Log.Debug(StaticHolder.PerformanceLog,"Start DisplayWeight ");
                DisplayWeight(returnInfo);
                Log.Debug(StaticHolder.PerformanceLog,"End DisplayWeight ");
                DisplayBuyBoxAndAmazonPrice(returnInfo);
                Log.Debug(StaticHolder.PerformanceLog,"Start DisplayRank ");
                DisplayRank(returnInfo);
                Log.Debug(StaticHolder.PerformanceLog,"Start ShowProductImage ");
                ShowProductImage(returnInfo);
               
                // A sale count of -1 means "unknown" and is shown as NA in both the header and the
                // body.
                tvHeaderSalesCount.Text = _txtSaleCount.Text = returnInfo.SaleCount != -1 ? $"{returnInfo.SaleCount}" : NA;
                _fairValueLabel.Text = "Fair Value";
                if (returnInfo.ItemResult == null)
                {
                    tvFairValue.Text = NA;
                    return;
                }

                // A positive Amazon sold price takes the place of fair value, and the label
                // changes to match. Otherwise fair value is shown, and NA when it is 0 or less.
                if (returnInfo.AmazonSoldPrice > 0)
                {
                    tvFairValue.Text = StaticHolder.CurrencySymbol + StaticHolder.FormatPriceValue(returnInfo.AmazonSoldPrice);
                    _fairValueLabel.Text = "Sold Price";

                }

                else if (returnInfo.FairValue > 0)
                {
                    tvFairValue.Text = StaticHolder.CurrencySymbol + StaticHolder.FormatPriceValue(returnInfo.FairValue);
                    // Fair values under 8 are flagged in red with white text.
                    if (returnInfo.FairValue < 8)
                    {
                        tvFairValue.SetBackgroundColor(Color.Red);
                        tvFairValue.SetTextColor(Color.White);
                        tvFairValueLabel.SetBackgroundColor(Color.Red);
                        tvFairValueLabel.SetTextColor(Color.White);
                    }
                    else if (returnInfo.UsedOffers.Count > 0 && returnInfo.FairValue > 0 && returnInfo.UsedOffers[0].LandedPrice - returnInfo.FairValue > 20 &&
                             returnInfo.UsedOffers[0].LandedPrice * 0.6M >= returnInfo.FairValue)
                    {
                        tvFairValue.SetBackgroundColor(Color.Yellow);
                        tvFairValueLabel.SetBackgroundColor(Color.Yellow);
                    }
                }
                else
                {
                    tvFairValue.Text = NA;
                }
            }
            catch (Exception e)
            {
                StaticHolder.ReportCrash("DisplayGeneralData: ", e);
            }
        }

        private void ShowProductImage(ItemReturnInfo returnInfo)
        {
            try
            {
                // With no URL, the stock image is applied once and then skipped on later calls.
                // The flag is only set when both image views exist, so a missing view lets the
                // next call try again.
                if (string.IsNullOrEmpty(returnInfo.ImageUrl))
                {
                    if (!_alreadyLoadStockImage)
                    {
                        var isSet1 = false;
                        var isSet2 = false;
                        if (_productImageView!=null)
                        {
                            _productImageView.SetImageDrawable(GetResourceDrawable(Resource.Drawable.emptyImage));
                            isSet1 = true;
                        }

                        if (_bottomProductImageView!=null)
                        {
                            _bottomProductImageView.SetImageDrawable(GetResourceDrawable(Resource.Drawable.emptyImage));
                            isSet2 = true;
                        }

                        if (isSet1 && isSet2)
                        {
                            _alreadyLoadStockImage = true;
                        }
                    }
                }
                else if (_txtBarCode.Text.Trim().Equals(_lastBarcode) == false || StaticHolder.ReturnInfos.Length > 1)
                {
                    // Clearing the flag means the stock image is applied again the next time an
                    // item arrives without a URL.
                    _alreadyLoadStockImage = false;
                    if (PreferenceClass.DisplayTitleOnTop)
                    {
                        if (_productImageView!=null)
                        {
                            LoadImageFor(_productImageView, returnInfo.ImageUrl);
                        }
                    }
                    else
                    {
                        if (_bottomProductImageView!=null)
                        {
                            LoadImageFor(_bottomProductImageView, returnInfo.ImageUrl);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                StaticHolder.ReportCrash("ShowProductImage:", e);
            }
        }

        /// <summary>
        /// Empties both image views and resets the stock-image flag, so the next call to
        /// `ShowProductImage` redraws from scratch.
        /// </summary>
        private void ClearImage()
        {
            if (_productImageView != null)
            {
                _productImageView.SetImageDrawable(null);
            }

            if (_bottomProductImageView != null)
            {
                _bottomProductImageView.SetImageDrawable(null);
            }

            _alreadyLoadStockImage = false;
        }

        private void LoadImageFor(ImageView imgview, string url)
        {
            // FFImageLoading retries the download up to 4 times, 200 ms apart. It shows bundled
            // placeholders while loading and on failure, and reports the final error together with
            // its URL.
            ImageService.Instance.LoadUrl(url).
                Retry(4, 200).
                LoadingPlaceholder("emptyImage.png", FFImageLoading.Work.ImageSource.CompiledResource).
                ErrorPlaceholder("noimage2.png", FFImageLoading.Work.ImageSource.CompiledResource).
                Error(ex =>
                {
                    StaticHolder.ReportCrash("LoadImageFor: " + url, ex);
                }).
                Into(imgview);
        }

        /// <summary>
        /// Each price is written to both the top and bottom views. Values of 0 or less show NA
        /// instead of a currency amount.
        /// </summary>
        private void DisplayBuyBoxAndAmazonPrice(ItemReturnInfo returnInfo)
        {
            Log.Debug(StaticHolder.PerformanceLog, "Start DisplayBuyBoxAndAmazonPrice ");

            if (returnInfo.AmazonPriceNumber > 0)
            {
                _tvAmazonPrice.Text = StaticHolder.CurrencySymbol + StaticHolder.FormatPriceValue(returnInfo.AmazonPriceNumber);
                _bottomAmazonPrice.Text = StaticHolder.CurrencySymbol + StaticHolder.FormatPriceValue(returnInfo.AmazonPriceNumber);
            }
            else
            {
                _tvAmazonPrice.Text = NA;
                _bottomAmazonPrice.Text = NA;
            }

            if (returnInfo.UsedBuyBoxPrice > 0)
            {
                _tvUsedBuyBox.Text = StaticHolder.CurrencySymbol + StaticHolder.FormatPriceValue(returnInfo.UsedBuyBoxPrice);
                _bottomUsedBuyBox.Text =
                    StaticHolder.CurrencySymbol + StaticHolder.FormatPriceValue(returnInfo.UsedBuyBoxPrice);
            }
            else
            {
                _tvUsedBuyBox.Text = NA;
                _bottomUsedBuyBox.Text = NA;
            }

            if (returnInfo.NewBuyBoxPrice > 0)
            {
                _tvNewBuyBox.Text = StaticHolder.CurrencySymbol + StaticHolder.FormatPriceValue(returnInfo.NewBuyBoxPrice);
                _bottomNewBuyBox.Text = StaticHolder.CurrencySymbol + StaticHolder.FormatPriceValue(returnInfo.NewBuyBoxPrice);
            }
            else
            {
                _tvNewBuyBox.Text = NA;
                _bottomNewBuyBox.Text = NA;
            }

            // The purchase currency view is optional in some layouts, hence the null check.
            if (_txtPurchaseCurrencySymbol!=null)
               _txtPurchaseCurrencySymbol.Text = StaticHolder.CurrencySymbol;

            Log.Debug(StaticHolder.PerformanceLog, "End DisplayBuyBoxAndAmazonPrice ");
        }

        /// <summary>
        /// A pending title search takes over instead of the barcode picker. Otherwise the picker
        /// only opens when the lookup returned more than one result. The caller's name is captured
        /// automatically and included in crash reports.
        /// </summary>
        private void ShowMultipleItems(string asin, int length, [CallerMemberName] string callerMemberName = "")
        {
            if(HasTitleSearch)
            {
                ShowTitleSearchResult(false, false, Interface.MediaType2.Max);
                return;
            }
            if (StaticHolder.ReturnInfos != null && StaticHolder.ReturnInfos.Length > 1)
            {
                var originalUPCNumberwithMultipleResults = StaticHolder.ReturnInfos[0].InputBarcode;
                multiItemHelper = new MultipleItemsHelper<AmazonPriceChecker_mono.Adapters.SearchResultAdapter>(this, true, true);
                
                multipleDataList = GenerateMultipleResultsList(StaticHolder.ReturnInfos);
                multiItemHelper.SetTitle(multipleDataList.Count <= 1
                ? $"{multipleDataList.Count} Result Found"
                : $"{multipleDataList.Count} Results Found");

                // The timestamp tag is captured when the picker opens. Reports can then show it
                // next to the tag current at selection time, revealing whether `ReturnInfos` was
                // replaced while the list was open.
                var multipleResultsReturnInfoAndTimeStamp = StaticHolder.ReturnInfos[0].AssignReturnInfoAndTimeStamp??"";
                var adapter = new AmazonPriceChecker_mono.Adapters.SearchResultAdapter(multipleDataList, true);

                multiItemHelper.DisplayResult(adapter, (int selectedIndex, string extraMsg) =>
                {
                    // A negative index means nothing was selected, and the callback does nothing.
                    if (selectedIndex >= 0)
                    {

                        // An index past the end of `ReturnInfos` is reported and clamped to the
                        // last element before it is stored as the selection.
                        if (StaticHolder.ReturnInfos != null && StaticHolder.ReturnInfos.Length > 0 && selectedIndex >= StaticHolder.ReturnInfos.Length)
                        {
                            var msg = string.Format("{0}:{1}:{2}:{3}:{4}:{5}:{6}:{7}:{8} {9}", extraMsg,
                                multipleResultsReturnInfoAndTimeStamp, StaticHolder.ReturnInfos[0].AssignReturnInfoAndTimeStamp,
                                multipleDataList.Count,
                                StaticHolder.SelectedWhichResultToDisplay,
                                multipleDataList[0].ItemInfo.InputBarcode, multipleDataList[0].ASIN, 
                                StaticHolder.ReturnInfos[0].InputBarcode, StaticHolder.ReturnInfos[0].ASIN,
                                callerMemberName);
                            var e = new IndexOutOfRangeException("ShowMultipleItems: 7181");
                            StaticHolder.ReportCrash(msg, e);
                            selectedIndex = StaticHolder.ReturnInfos.Length - 1;
                        }
                        StaticHolder.SelectedWhichResultToDisplay = selectedIndex;
                       

                        if (StaticHolder.SelectedWhichResultToDisplay < multipleDataList.Count)
                        {
                            if (PreferenceClass.HiddenMode)
                            {
                                _ivSelectedLinkIcon.Visibility = ViewStates.Invisible;
                            }
                            else
                            {
                                _ivSelectedLinkIcon.Visibility = ViewStates.Visible;
                            }

                            _ivMulti.Visibility = ViewStates.Visible;
                            _ivLink.Visibility = ViewStates.Visible;
                       
                            
                            try
                            {
                                // The picker list is built from `ReturnInfos`, so their counts
                                // should agree. A mismatch is reported but display still goes
                                // ahead, with the index reset to 0 if it no longer fits.
                                if (multipleDataList.Count != StaticHolder.ReturnInfos.Length)
                                {
                                    var msg = string.Format("{0}={1}={2}={3}:{4}:{5}:{6}:{7}", extraMsg,
                                        multipleResultsReturnInfoAndTimeStamp, StaticHolder.ReturnInfos[0].AssignReturnInfoAndTimeStamp,
                                        multipleDataList.Count,
                                        StaticHolder.SelectedWhichResultToDisplay,  
                                        multipleDataList[0].ItemInfo.InputBarcode, multipleDataList[0].ASIN,
                                        callerMemberName);
                                    var e = new IndexOutOfRangeException(":7224" +StaticHolder.ReturnInfos[0].InputBarcode + ":" + StaticHolder.ReturnInfos[0].ASIN);
                                    StaticHolder.ReportCrash(msg, e);
                                }

                                if (StaticHolder.SelectedWhichResultToDisplay >= StaticHolder.ReturnInfos.Length)
                                {
                                    StaticHolder.SelectedWhichResultToDisplay = 0;
                                }

                                DoDisplayResult(StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay], false);
                            }
                            catch (Exception e)
                            {
                                StaticHolder.ReportCrash("ShowMultipleItems", e);
                            }
                        }
                        else
                        {
                    
                            // When the selection is past the end of the picker list, it is
                            // reported and clamped to the last picker entry. That entry's own
                            // `ItemInfo` is displayed instead of indexing `ReturnInfos`.
                            StaticHolder.ReportCrash($"ShowMultipleItems: Selected {StaticHolder.SelectedWhichResultToDisplay} >= array size {multipleDataList.Count} for original item {originalUPCNumberwithMultipleResults} current item {StaticHolder.UpcInput}",
                                new ApplicationException("out of boundary at  multiItemHelper.DisplayResult"), 8244);
                            StaticHolder.SelectedWhichResultToDisplay = multipleDataList.Count - 1;
                            try
                            {
                                DoDisplayResult(multipleDataList[StaticHolder.SelectedWhichResultToDisplay].ItemInfo, false);
                            }
                            catch (Exception e)
                            {
                                StaticHolder.ReportCrash("ShowMultipleItems2", e);
                            }
                        }


                    }


                }, null, 8172, "ShowMultipleItems");

            
                // The same results are sent to the wearable in its own item shape. The low price
                // gets a currency symbol only when non-empty, and the weight always gets the unit
                // suffix.
                var lst = multipleDataList.Select(s => new  WKMultipleResultItem() {ASIN = s.ASIN, Category = s.Category, FullTitle = s.FullTitle, ImageUrl = s.ImageUrl, LowPrice = string.IsNullOrEmpty(s.LowPrice) ? string.Empty:StaticHolder.CurrencySymbol + s.LowPrice, SalesCount = s.SalesCount, Weight = s.Weight + " " + StaticHolder.UnitOfMassShort, SalesRank = s.SalesRank}).ToList();
                AmazonPriceChecker_mono.Utils.WearSendDataHelper.Instance.SendMultipleResult(lst);
            }
        }


        /// <summary>
        /// Limits FFImageLoading to one download at a time by reinitialising the shared image
        /// service with the modified configuration.
        /// </summary>
        private void SetFFImageLoadingConfiguration()
        {
            Configuration config = ImageService.Instance.Config;
            config.SchedulerMaxParallelTasks = 1;
            ImageService.Instance.Initialize(config);
        }

        /// <summary>
        /// A null array gives an empty list. Each row keeps its source `ItemReturnInfo` so a
        /// selection can be displayed directly.
        /// </summary>
        private List<TitleSearchType> GenerateMultipleResultsList(ItemReturnInfo[] returnInfos)
        {
            var result = new List<TitleSearchType>();
            if (returnInfos == null)
                return result;
            else
            {
                result = returnInfos.Select(media => new TitleSearchType()
                {
                    FullTitle = media.Title,
                    Category = media.AmznMwsProductGroup,
                    SalesRank = media.DisplaySalesRankInShort,
                    ImageUrl = media.ImageUrl,
                    ASIN = media.ASIN,
                    Weight = media.ItemWeight.ToString("F2", CultureInfo.CurrentCulture),
                    LowPrice = string.IsNullOrEmpty(media.AmazonPrice)? (media.UsedBuyBoxPrice==0)?media.NewBuyBoxPrice.ToString():media.UsedBuyBoxPrice.ToString() :media.AmazonPrice,
                    ItemInfo = media

                }).ToList();
                return result;
            }
        }

        /// <summary>
        /// Returns the condition text when `displayUsedCondition` is true, and an empty string
        /// otherwise.
        /// </summary>
        private static string GetOfferSuffixValue(string condition, int offers, bool displayUsedCondition)
        {

            var strBuffer = new Java.Lang.StringBuffer();
            if (displayUsedCondition)
            {
                strBuffer.Append(condition);
            }

            return strBuffer.ToString();
        }

        /// <summary>
        /// Set elsewhere when table settings change, and cleared by `AddRows` once the offers table
        /// has been rebuilt.
        /// </summary>
        public static bool TableSettingChanged { get; set; }

        /// <summary>
        /// Scrolls the price list back to the top before rebuilding, then fills the offers table
        /// through the static overload, limited to the visible-row count, and writes the offer
        /// counts.
        /// </summary>
        private void AddRows(ItemReturnInfo returnInfo)
        {
            Log.Debug(StaticHolder.PerformanceLog, "Start priceScrollView.ScrollTo ");
            priceScrollView.ScrollTo(0, 0);
            Log.Debug(StaticHolder.PerformanceLog, "Start AddRows(ItemReturnInfo returnInfo) ");
            AddRows(this, returnInfo, PriceCellLocations, MAX_VISABLE_ROWS_COUNT, _scoutScreenOffersTable);
            Log.Debug(StaticHolder.PerformanceLog, "End AddRows(ItemReturnInfo returnInfo) ");
            
            _txtUsedCount.Text = returnInfo.TotalUsed.ToString();
            _txtNewCount.Text = returnInfo.TotalNew.ToString();
            // An FBA count of -1 means unknown and is shown as an empty cell.
            _txtUsedFBACount.Text = (returnInfo.TotalUsedFBA == -1) ? string.Empty : returnInfo.TotalUsedFBA.ToString();
            _txtNewFBACount.Text = (returnInfo.TotalNewFBA == -1) ? string.Empty : returnInfo.TotalNewFBA.ToString();
            // In three-column mode the new-FBA cell shows used plus new FBA combined, for example
            // 3 + 2 → "5". It is left empty if either count is unknown.
            if (PreferenceClass.IsThreeColumn)
            {
                if (returnInfo.TotalUsedFBA == -1 || returnInfo.TotalNewFBA == -1)
                {
                    _txtNewFBACount.Text = string.Empty;
                }
                else
                {
                    _txtNewFBACount.Text = (returnInfo.TotalUsedFBA + returnInfo.TotalNewFBA).ToString();
                }
            }
            TableSettingChanged = false;
        }

        /// <summary>
        /// Measures how tall the text would be in an off-screen TextView at the given sp size.
        /// Width is capped at the screen width and height is unconstrained, so the result in pixels
        /// includes any line wrapping.
        /// </summary>
        public static int GetTextViewHeight(Android.Content.Context context, string text, int textSize)
        {
            var textView = new TextView(context);

            textView.Text = text;
            textView.SetTextSize(Android.Util.ComplexUnitType.Sp, textSize);
            int width = context.Resources.DisplayMetrics.WidthPixels;

            int widthMeasureSpec = Android.Views.View.MeasureSpec.MakeMeasureSpec(width, Android.Views.MeasureSpecMode.AtMost); // Set the maximum width

            int heightMeasureSpec = Android.Views.View.MeasureSpec.MakeMeasureSpec(0, Android.Views.MeasureSpecMode.Unspecified);

            textView.Measure(widthMeasureSpec, heightMeasureSpec);
            var measuredSize = textView.MeasuredHeight;
            return measuredSize;

        }

        #endregion
    }
}
