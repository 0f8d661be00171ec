/*
 * Turns one finished lookup result into what the main screen shows, plays and sends on.
 * DoDisplayResult is the entry point. It stores the result, decides whether the buy button shows,
 * fetches buyback quotes, sets the decision text and colour, fills the detail views, speaks,
 * refreshes the chart and bird view, and pushes a summary to a watch. Buyback quotes come from one
 * of two places. The bulk quote service can upgrade a weak result to SBYBBulk and add it to a
 * cart. The vendor scraper path falls back to a BookScouter lookup for ISBN inputs that look worth
 * it. Work is split between awaited calls, fire-and-forget Task.Run jobs and RunOnUiThread posts,
 * and these share fields such as _itemReturnInfo, _lastBarcode and the StaticHolder result array.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using System;
using Android.Text;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FFImageLoading;
using FFImageLoading.Views;
using CsvHelper;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Views.InputMethods;
using AmazonPriceChecker_mono.Utils;
using Android.Runtime;
using HtmlAgilityPack;
using Android.Content.Res;
using Android.Net;
using AlertDialog = Android.App.AlertDialog;
using System.Net.Http.Headers;
using Xamarin.Essentials;
using Debug = System.Diagnostics.Debug;
using System.Runtime.CompilerServices;
using Android;
using Android.Content.PM;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using OxyPlot.Series;
using PopupMenu = Android.Widget.PopupMenu;
using Android.Hardware;
using Ping = System.Net.NetworkInformation.Ping;
using Android.Graphics;
using Interface;

namespace AmazonPriceChecker_mono {
  public partial class MainActivity : AppCompatActivity, ISensorEventListener, ISpeechListenerHandler {
    /// <summary>
    /// Collapses the "checking restriction" banner so it takes no layout space.
    /// </summary>
    public void HideCheckingRestrictionMSG() {
      var checkingRestrictionMsg = FindViewById<LinearLayout>(Resource.Id.llCheckingRestriction);
      checkingRestrictionMsg.Visibility = ViewStates.Gone;
    }

    /// <summary>
    /// Returns true only when the restricted feature is on and the input may be checked. A non-ISBN
    /// input passes only in live search mode. An ISBN passes only when CheckRestrictionForISBN is
    /// set. The item is passed by reference, so the caller's string can be changed by the ISBN
    /// check.
    /// </summary>
    private bool CanCheckItemForRestriction(ItemReturnInfo returnInfo, ref string item) {
      var useISBN = false;
      if (Util.DoVerifyIsbn(ref item)) { //if input is an ISBN
        if (PreferenceClass.CheckRestrictionForISBN) //if [check restriction for ISBN] is set
        {
          useISBN = true;
        }
      } else {
        useISBN = true;
      }

      // Example: a non-ISBN input in a local search sets useISBN to true, but the last clause is
      // false, so the result is false.
      return useISBN && PreferenceClass.UseRestrictedFeature &&
                (returnInfo.LiveOrLocalSearch == OperateModeType.Live || Util.DoVerifyIsbn(ref item));
    }

    #region ResultDisplaying

    /// <summary>
    /// This will set the audio sound (can be silent or different audio sounds). 
    /// After that, this will set the decision (BUY, LOWER, PASS, etc) and bacground color accordingly. 
    /// After that, this will display all basic and advance information. 
    /// Final: send data to watch.
    /// </summary>
    private async void DoDisplayResult(ItemReturnInfo returnInfo, bool fromScanner = false) {
      // For an accepted item whose restriction status is still Unknown, the restriction check
      // starts in the background and is not awaited. The display below goes ahead without its
      // answer.
      if (returnInfo.Found && returnInfo.Result == LookupReturnValue.AcceptLookupResult) {
        if (PreferenceClass.CheckRestrictionOnAccept && returnInfo.RestrictedItem == RestrictionType.Unknown) {
          CheckRestrictionAsync().DoNotAwaitAndHandleError();
        }
      }

      // Results that come from the scanner suppress the buyback sounds and the SBYB fallback
      // sound.
      var mute = fromScanner;

      //1. setting the Data
      _itemReturnInfo = returnInfo;

      // Runs before any buyback work, so the buy button state and any auto-add to the buy list
      // rest on the result as it arrived, not on a later SBYBBulk upgrade.
      CheckBuyItem(returnInfo);

      bool shouldPlayBuybackSound = false;
      // Hidden mode skips buyback lookups and buyback sounds entirely.
      if (!PreferenceClass.HiddenMode) {
        if (!PreferenceClass.UseSBYBBulkAPI) {
          // Without the bulk API, the buyback lookup runs on a pool thread and is not awaited, so
          // the rest of this method goes on while quotes load. The sound decision is made inside
          // that task.
          Task.Run(async () => {
            await ShowBuyBackAsync(returnInfo, mute);
            var highestprice = 0m;
            if (returnInfo.BuyBackVendorList != null && returnInfo.BuyBackVendorList.Count > 0) {
              highestprice = returnInfo.BuyBackVendorList.Max(s => s.BuyBackPrice);
            }

            // The sound plays only for a rejected or untriggered item that some vendor still buys
            // above PurchaseCost. Example: vendor prices 3.50 and 6.00 with PurchaseCost 5 give a
            // highest price of 6.00 > 5, so the sound plays.
            shouldPlayBuybackSound = (returnInfo.Result == LookupReturnValue.Reject ||
                                      returnInfo.Result == LookupReturnValue.NoTriggerSelected) &&
                                      highestprice > PreferenceClass.PurchaseCost;

            if (!mute)
              if (shouldPlayBuybackSound) {
                StaticHolder.SoundEngine.PlaySound(Resource.Raw.buyback_sound);
              }
          });
        } else {
          // With the bulk API the quote is awaited, because the code below reads
          // BuyBackVendorList[0], which ShowBuyBackAsync replaces on success.
          await ShowBuyBackAsync(returnInfo, mute);

          if (returnInfo.BuyBackVendorList != null && returnInfo.BuyBackVendorList.Count > 0) {
            var lowestProfitBox = GetLowestFBMProfitAsync(returnInfo);

            // Upgrades to SBYBBulk when the quote is at least SBYBBulkPercentage percent of the
            // merchant-fulfilled profit. Example: percentage 80 and profit 10 give a threshold of
            // 8, so a quote of 8.50 upgrades. With no profit available, the fallback branch below
            // is used.
            if (lowestProfitBox != null && returnInfo.BuyBackVendorList[0].BuyBackPrice > 0M &&
                returnInfo.BuyBackVendorList[0].BuyBackPrice >=
                ((decimal)PreferenceClass.SBYBBulkPercentage * lowestProfitBox / 100)) {
              returnInfo.Result = LookupReturnValue.SBYBBulk;
            } else if (returnInfo.Result == LookupReturnValue.Reject ||
                       returnInfo.Result == LookupReturnValue.NoTriggerSelected) {
              // Fallback: a rejected or untriggered item is upgraded when the quote alone beats
              // PurchaseCost.
              if (returnInfo.BuyBackVendorList[0].BuyBackPrice > 0 &&
                  returnInfo.BuyBackVendorList[0].BuyBackPrice > PreferenceClass.PurchaseCost)
              {
                returnInfo.Result = LookupReturnValue.SBYBBulk;
              }
            }

            //play audio sound case Profit Box
            shouldPlayBuybackSound = returnInfo.Result == LookupReturnValue.SBYBBulk;

            // The quote is added to the buyback cart whether or not the result was upgraded,
            // carrying the scan id from the service.
            BuyBackModel buyback = new();
            buyback.PriceRaw = returnInfo.BuyBackVendorList[0].BuyBackPrice.ToString();
            buyback.VendorType = BsVendorEnum.SellBackYourBook;
            buyback.SBYBBulkScanID = returnInfo.BuyBackVendorList[0].SBYBBulkScanID;
            BuyBackCart.Instance.AddBuybackItem(returnInfo, buyback);
          }

          if (!mute) {
            if (shouldPlayBuybackSound) {
              StaticHolder.SoundEngine.PlaySound(Resource.Raw.buyback_sound);
            } else if (PreferenceClass.UseSBYBBulkAPI) {
              // When no buyback sound is due, the normal decision sound is played for the first
              // entry of _itemreturninfos rather than for returnInfo.
              DoAudioSound(this._itemreturninfos[0], muteFromCameraScanning: false);
            }
          }
        }
      }

      Android.Util.Log.Debug(StaticHolder.PerformanceLog, "Start SetDecisionTextAndBackground ");
      // The decision banner is updated for found items, in any operation mode other than NF and
      // MR, or right after a live search. Otherwise it keeps its previous content.
      if (returnInfo.Found || ((PreferenceClass.OperationMode != OperationModeType.NF &&
                                PreferenceClass.OperationMode != OperationModeType.MR) ||
                               StaticHolder.JustDidLiveSearch)) {
        SetDecisionTextAndBackground(returnInfo);
      }

      Android.Util.Log.Debug(StaticHolder.PerformanceLog, "Start SetHiddenIcon ");
      SetHiddenIcon(returnInfo.Result);

      var isItemFound = false;
      //2.5. DISPLAY BASIC INFORMATION
      if (returnInfo.Found) {
        Android.Util.Log.Debug(StaticHolder.PerformanceLog, "Start RevertMainUIFormHidden ");
        RevertMainUIFormHidden();
        Android.Util.Log.Debug(StaticHolder.PerformanceLog, "Start AddToFavorite ");
        AddToFavorite(this, returnInfo, Barcode);

        Android.Util.Log.Debug(StaticHolder.PerformanceLog, "Start SetHidden ");
        if (!fromScanner) {
          // The summary is computed on a pool thread under a lock on the shared trip list, and
          // only for barcodes not yet accepted on this trip, so a repeat does not count twice.
          Task.Run(() => {
            lock (PreferenceClass.AcceptBarcodesInThisTrip) {
              if (!PreferenceClass.AcceptBarcodesInThisTrip.Any(c => c == returnInfo.InputBarcode)) {
                AmazonPriceChecker_mono.GoogleVision.Common.PriceWidget.SummaryHelper.
                  Calculate(returnInfo);
              }
            }
          });
        }

        Android.Util.Log.Debug(StaticHolder.PerformanceLog, "Start DisplayGeneralData ");
        DisplayGeneralData(returnInfo);
        Android.Util.Log.Debug(StaticHolder.PerformanceLog, "End DisplayGeneralData ");

        isItemFound = true;
      } else {
        // Not-found path: shows the image and the error, and closes any cached page view left from
        // an earlier item.
        ShowProductImage(returnInfo);
        ShowNotFoundError(returnInfo);

        if (CachedPageView != null) {
          CachedPageView.ClosePage();
        }
      }

      Android.Util.Log.Debug(StaticHolder.PerformanceLog, "Start SpeakVoiceCommand ");
      SpeakVoiceCommand(returnInfo);

      Android.Util.Log.Debug(StaticHolder.PerformanceLog, "Start CheckChartView ");
      // Awaited, so the rows and profit below are filled only after the chart check completes.
      await CheckChartViewAsync();

      Android.Util.Log.Debug(StaticHolder.PerformanceLog, "Start UpdateBirdView ");
      UpdateBirdView();

      //Insert data to table rows. 
      if (isItemFound) {
        // The first display posts the row and profit fill to the UI thread. Later displays run
        // them inline.
        if (isFirstSearchRun) {
          isFirstSearchRun = false;
          RunOnUiThread(async () => {
            AddRows(returnInfo);
            DisplayProfit(returnInfo);
          });
        } else {
          Android.Util.Log.Debug(StaticHolder.PerformanceLog, "Start AddRows ");
          AddRows(returnInfo);
          Android.Util.Log.Debug(StaticHolder.PerformanceLog, "Start DisplayProfit ");
          DisplayProfit(returnInfo);
        }
      }

      Android.Util.Log.Debug(StaticHolder.PerformanceLog, "Start SendDataToWatch ");
      // Runs after SetDecisionTextAndBackground on purpose, because SendDataToWatch reads the
      // decision text and layout background it set. It runs on a pool thread and is not awaited.
      Task.Run(() => {
        SendDataToWatch(returnInfo);
      });
      Android.Util.Log.Debug(StaticHolder.PerformanceLog, "End SendDataToWatch ");

      // Repeat-scan bookkeeping. Clearing _lastBarcode makes the next scan of the same code count
      // as new. This happens after one scan when the second repeat-scan option is disabled, or
      // after two scans in a row. Otherwise the current text is kept for comparison.
      if ((ScanningSameBarcodeTimes == 1 &&
           repeatScanList[1].IsScanEnabled == false) ||
          ScanningSameBarcodeTimes == 2) //if scanning only 1 time per barcode or after 2 consequence same barcodes scans
      {
        ScanningSameBarcodeTimes = 0;
        _lastBarcode = string.Empty;
      }
      else {
        _lastBarcode = _txtBarCode.Text;
      }
    }

    //------------ Below are DoDisplayResult methods area ------------
    private decimal? GetLowestFBMProfitAsync(ItemReturnInfo returnInfo) {
      // Returns null when there are no used offers, so callers skip the profit-based threshold.
      if (returnInfo.UsedOffers.Count == 0) {
        return null;
      }

      try {
        // Profit is computed as if selling at the first used offer's landed price. The
        // merchant-fulfilled figure comes back as display text and is parsed back to a decimal
        // with the current culture.
        var profitInfo = returnInfo.CalculateProfitForOffer(false, returnInfo.UsedOffers[0].LandedPrice,
          out var sameCondOffer, false);

        return decimal.Parse(profitInfo.MFProfitDisplay);
      } catch (Exception ex) {
        // A parse or calculation failure is reported and turns into null rather than propagating.
        StaticHolder.ReportCrash("GetLowestFBMProfitAsync:", ex);
      }

      return null;
    }

    private void SendDataToWatch(ItemReturnInfo returnInfo) {
      try {
        // The watch gets the decision colour only when the layout background is a plain
        // ColorDrawable. Any other drawable sends Transparent.
        var titleBackgroundColor = Android.Graphics.Color.Transparent;
        var backgroundColor = _decisionLayout.Background;
        if (backgroundColor is ColorDrawable drawable) {
          titleBackgroundColor = drawable.Color;
        }

        WearSendDataHelper.Instance.SendDataToWatch(returnInfo.Title, _txtBuy.Text, titleBackgroundColor,
          returnInfo);
      } catch (Exception e) {
        StaticHolder.ReportCrash("SendDataToWatch:", e);
      }
    }

    /// <summary>
    /// Sets the buy button state and may add the item to the buy list. Results not named in the
    /// switch leave the button as it was.
    /// </summary>
    private void CheckBuyItem(ItemReturnInfo returnInfo) {
      var lastItem = BuyItemManager.Instance.GetLastAddedItem();
      // The same barcode as the last item added to the buy list hides the button, so one item
      // cannot be added twice in a row.
      if (lastItem != null && returnInfo.InputBarcode != null &&
          returnInfo.InputBarcode.Equals(lastItem.Barcode)) {
        SetBuyVisibility(false);
        return;
      }

      // Restricted items, or indication turned off, always show the button and are never
      // auto-added.
      if (returnInfo.ItemResult.RestrictedItem || !PreferenceClass.ShowIndication) {
        SetBuyVisibility(true);
        return;
      }

      switch (returnInfo.Result) {
        case LookupReturnValue.AcceptLookupResult:
        case LookupReturnValue.FoundBuyBackViaBarcode:
        case LookupReturnValue.FilteredByTrigger:
          if (PreferenceClass.AutoAddToBuyList) {
            BuyItem(returnInfo);
            SetBuyVisibility(false);
          } else {
            SetBuyVisibility(true);
          }

          break;
        case LookupReturnValue.Reject:
        case LookupReturnValue.LockLookup:
        case LookupReturnValue.NetworkError:
        case LookupReturnValue.ParsingError:
        case LookupReturnValue.NotFound:
        case LookupReturnValue.NoFBAOffer:
          SetBuyVisibility(true);
          break;
      }
    }

    /// <summary>
    /// Builds a buy-list entry from the lookup. A missing image URL falls back to a fixed
    /// placeholder image. A negative sale count is stored as NA.
    /// </summary>
    private void BuyItem(ItemReturnInfo itemReturnInfo) {
      if (itemReturnInfo != null) {
        Models.Item item = new () {
          Barcode = itemReturnInfo.InputBarcode,
          ImageUrl = string.IsNullOrEmpty(itemReturnInfo.ImageUrl)
            ? @"http://g-ecx.images-amazon.com/images/G/01/x-site/icons/no-img-sm._V192198896_.gif"
            : itemReturnInfo.ImageUrl,
          MinimumPrice = StaticHolder.Engine.GetLowestPrice(itemReturnInfo),
          SalesRank = itemReturnInfo.DisplaySalesRankInShort,
          Title = itemReturnInfo.Title,
          Category = itemReturnInfo.AmznMwsProductGroup,
          SalesCount = itemReturnInfo.SaleCount >= 0 ? itemReturnInfo.SaleCount.ToString() : NA
        };

        BuyItemManager.Instance.AddItem(item);
      }
    }

    private void SetBuyVisibility(bool visible) {
      FindViewById(Resource.Id.btnBuyProductInfo).Visibility = visible ? ViewStates.Visible : ViewStates.Gone;
    }

    private void ClearResult() {
      // A single chained assignment clears every price, rank, count, title and category view to
      // the empty string.
      tvFBAProfit.Text = tvMfProfit.Text = _tvHighlightPrice.Text = _tvCategory.Text = _tvBottomCategory.Text =
        tvTopWeight.Text = tvBottomWeight.Text = _txtSalesRank.Text = tvHederSalesRank.Text =
          _txtBottomTitle.Text = tvHeaderSalesCount.Text =
            _txtSaleCount.Text = _txtTitle.Text = tvFairValue.Text =
              _tvAmazonPrice.Text = _bottomUsedBuyBox.Text = _bottomNewBuyBox.Text =
                _bottomAmazonPrice.Text = _txtUsedCount.Text = _txtNewCount.Text = _txtUsedFBACount.Text =
                  _txtNewFBACount.Text = string.Empty;

      // Resets the fair-value colours too, since other display code may have tinted them for the
      // previous item.
      tvFairValue.SetBackgroundColor(Android.Graphics.Color.Transparent);
      tvFairValue.SetTextColor(Android.Graphics.Color.Black);
      tvFairValueLabel.SetBackgroundColor(Android.Graphics.Color.Transparent);
      tvFairValueLabel.SetTextColor(Android.Graphics.Color.Black);
    }
    /// <summary>
    /// Chooses a sound or notification for the result. A favourite barcode gets the watch-list
    /// sound. Otherwise, with indication on, a missing trigger or a reject gives the notification,
    /// and a triggered result plays that trigger's own sound. All of it is skipped when muted from
    /// camera scanning.
    /// </summary>
    private async void DoAudioSound(ItemReturnInfo returnInfo, bool muteFromCameraScanning) {
      var itemresult = returnInfo.ItemResult;

      if (!muteFromCameraScanning && StaticHolder.HistoryManager.IsFavorite(Barcode)) {

        StaticHolder.SoundEngine.PlaySound(LookupReturnValue.WatchListing);

      }
      else if (PreferenceClass.ShowIndication) {
        if (itemresult.TriggerUsed == null || returnInfo.Result == LookupReturnValue.Reject) {
          if (!muteFromCameraScanning && !StaticHolder.HistoryManager.IsFavorite(Barcode)) {
            DoAudioNotification("DoAudioSound");
          }
        }
        else if (!muteFromCameraScanning) {
          if (Util.IsSpecialPriceCase(returnInfo.Result)) {
            DoAudioNotification("DoAudioSound");
          }
          else {
            // Guards the shared result array. An out-of-range selection is reported as a crash and
            // reset to 0 before indexing.
            if (StaticHolder.ReturnInfos.Length <= StaticHolder.SelectedWhichResultToDisplay) {
              StaticHolder.ReportCrash("DoDisplayResult5: " + StaticHolder.UpcInput, new IndexOutOfRangeException($"{StaticHolder.ReturnInfos.Length} {StaticHolder.SelectedWhichResultToDisplay}"));
              StaticHolder.SelectedWhichResultToDisplay = 0;
            }
            // A busy-server result with text triggers a notification. The flow then continues, so
            // the trigger sound can also follow.
            if (StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].Result == LookupReturnValue.IsServerBusyServiceUnavailable &&
               !string.IsNullOrEmpty(StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].OutputText)) {
              DoAudioNotification("DoAudioSound");
            }

            // Restricted items stay silent here. Otherwise vibration and the trigger's sound
            // follow their own preferences, and VoiceOnly suppresses only the sound.
            if (!returnInfo.ItemResult.RestrictedItem) {
              if (PreferenceClass.Vibration)
                StaticHolder.SoundEngine.PlayVibrate();

              if (!PreferenceClass.VoiceOnly)
                StaticHolder.SoundEngine.PlaySound((AudioFilesType)itemresult.TriggerUsed.AudioSound);
            }
          }
        }
      }
    }

    /// <summary>
    /// Fills the buyback panel and BuyBackVendorList for a found item. In test mode, fixed sample
    /// offers are shown instead. Nothing is done when the item was not found.
    /// </summary>
    private async Task ShowBuyBackAsync(ItemReturnInfo returnInfo, bool mute) {
      if (TestBuyBack) {
        TestBuyBackMethod();
        return;
      }

      var input = StaticHolder.UpcInput;
      if (returnInfo.Found) {
        var currentItem = returnInfo;

        if (PreferenceClass.UseSBYBBulkAPI) {
          try {
            // Bulk API path: one quote for the input barcode under the configured account email.
            // On failure an alert is shown on the UI thread, and the vendor list is left
            // untouched.
            var (isSuccess, errorMsg, quote) =
              await Interface.SBYBBulkAPI.SBYBBulkClass.SBYBBulkCheckAsync(currentItem.InputBarcode,
                PreferenceClass.SBYBEmail);

            if (!isSuccess) {
              RunOnUiThread(() => {
                this.ShowAlert(errorMsg);
              });

              return;
            }

            var vendorlist = new List<VendorBuyBackType>();
            var nextvendor = new VendorBuyBackType();
            nextvendor.VendorId = (int)BsVendorEnum.SellBackYourBook;
            nextvendor.ASIN = quote.ISBN;
            nextvendor.BuyBackPrice = quote.Price;
            nextvendor.SBYBBulkScanID = quote.ScanId;

            vendorlist.Add(nextvendor);
            // On success the vendor list is replaced with exactly one entry, so callers can read
            // index 0.
            currentItem.BuyBackVendorList = vendorlist;

            RunOnUiThread(() => {
              var buybackoffers = new List<BuyBackModel>();
              BuyBackModel buybackoffer = new () {
                VendorName = "SellBackYourBook",
                VendorType = BsVendorEnum.SellBackYourBook,
                ASIN = quote.ISBN,
                SBYBBulkScanID = quote.ScanId,
                PriceRaw = quote.Price.ToString()
              };
              buybackoffers.Add(buybackoffer);

              buyBackScraper.SetBuybackOfferOnUI(buybackoffers, true);
              // When either pager is on page 1, HideChartAndBuyback runs after the offers are set.
              if (_flipView.CurrentItem == 1 || mainPager.CurrentItem == 1)
                HideChartAndBuyback();
            });
          } catch (Exception e) {
            StaticHolder.ReportCrash("GetBuyBackInfoFromSBYBBulkAPI: ", e);
          }

          // The bulk API path always ends here and never falls through to the scraper path.
          return;
        }

        try {
          // Precedence makes this (ShowBuyBackInDB and a non-empty stored list) or ShowBuyBack.
          // Example: ShowBuyBack alone is enough even with an empty list.
          if (PreferenceClass.ShowBuyBackInDB &&
              currentItem.BuyBackVendorList != null && currentItem.BuyBackVendorList.Count > 0
              || PreferenceClass.ShowBuyBack)
          {
            // The scraper lookups are only attempted for the United States and GoLocal country
            // settings.
            if (PreferenceClass.CurrentCountry == StaticHolder.SupportedCountry.UnitedStates ||
                PreferenceClass.CurrentCountry == StaticHolder.SupportedCountry.GoLocal) {
              //check first in ALL vendors checker
              List<BuyBackModel> vendorsList = null;
              var bgUpdatedOffersList = currentItem.BuyBackVendorList;
              var mainUpdatedOffersList = false;

              // The scraper is created lazily on first use and then kept for later results.
              if (buyBackScraper == null) {
                buyBackScraper = new BuyBackScrapper(this, FindViewById<LinearLayout>(Resource.Id.llBuyBackHolder));
              }

              // The scraper may hand back a replacement vendor list and a flag through the ref
              // arguments. The list is written back to the item right after.
              vendorsList = buyBackScraper.ShowBuyBackOptionWSAPI(StaticHolder.Engine, currentItem,
                ref bgUpdatedOffersList, ref mainUpdatedOffersList);

              currentItem.BuyBackVendorList = bgUpdatedOffersList;
              bool check4SpecialBulk = false;

              // When the scraper found offers, they are shown and the watch is updated again with
              // the new list. BookScouter is not queried.
              if (vendorsList != null && vendorsList.Count > 0) {
                RunOnUiThread(() => {
                  buyBackScraper.SetBuybackOfferOnUI(vendorsList, true);
                  if (_flipView.CurrentItem == 1 || mainPager.CurrentItem == 1)
                    HideChartAndBuyback();
                });

                SendDataToWatch(returnInfo);
                return;
              }

              // Only ISBN inputs go to BookScouter. The input is StaticHolder.UpcInput, not the
              // item's barcode.
              if (Util.DoVerifyIsbn(ref input)) {
                List<BuyBackModel> BookScouterResult = null;
                // && binds tighter than ||, so with check4SpecialBulk false BookScouter is queried
                // only when the item looks worth it and the scraper did not update the main list.
                if (check4SpecialBulk || CheckItemisWorthToBuyback(returnInfo) &&
                    !mainUpdatedOffersList) {
                  try {
                    var BookScouterResult_list =
                      await bookScouterWebParser.CheckBookScouter(input);
                    BookScouterResult = BookScouterResult_list;

                    if (BookScouterResult != null) {
                      // Results that come back are uploaded to the server, and the upload result
                      // is only written to the console.
                      var uploadResult =
                        StaticHolder.Engine.UploadBuyBackInfoToServer(input, BookScouterResult);
                      Console.WriteLine("upload buyback info to server: " + uploadResult.ToString());
                    }
                  } catch (Exception e) {
                    StaticHolder.ReportCrash("CheckBookScouter: ", e);
                  }
                }

                // The panel is set even when BookScouter was skipped or failed, in which case
                // BookScouterResult is null.
                RunOnUiThread(() => {
                  buyBackScraper.SetBuybackOfferOnUI(BookScouterResult, true);
                  if (_flipView.CurrentItem == 1 || mainPager.CurrentItem == 1)
                    HideChartAndBuyback();
                });
              }
            }
          }
        } catch (Exception ex) {
          StaticHolder.ReportCrash("DoVerifyIsbn: input=" + input, ex);
        }
      }
    }

    /// <summary>
    /// Decides from the better of current and average sales rank and the first used offer's landed
    /// price, which is 0 when there are no used offers. A rank of 0 means unknown and returns
    /// false.
    /// </summary>
    private bool CheckItemisWorthToBuyback(ItemReturnInfo returnInfo) {
      var price = returnInfo.UsedOffers.Count > 0 ? returnInfo.UsedOffers[0].LandedPrice : 0M;
      var rank = returnInfo.SalesRank < returnInfo.AvgSalesRank
        ? returnInfo.SalesRank
        : returnInfo.AvgSalesRank;
      if (rank == 0) {
        return false;
      }

      // The brackets are checked in order, and any one met returns true. Example: rank 450,000 and
      // price 7.25 passes the under-500,000 check at 7.0. At price 6.50 every remaining check
      // fails, because the 6.0 bracket needs a rank under 400,000.
      if (rank < 50 * 1000) //50 thousand
      {
        if (price >= 5.0m)
          return true;
      }

      if (rank < 100 * 1000) //100 thousand
      {
        if (price >= 5.0m)
          return true;
      }

      if (rank < 200 * 1000) //200 thousand *
      {
        if (price >= 5.5m)
          return true;
      }

      if (rank < 300 * 1000) //300 thousand *
      {
        if (price >= 5.5m)
          return true;
      }

      if (rank < 400 * 1000) //400 thousand *
      {
        if (price >= 6.0m)
          return true;
      }

      if (rank < 500 * 1000) //500 thousand *
      {
        if (price >= 7.0m)
          return true;
      }

      if (rank < 600 * 1000) //600 thousand *
      {
        if (price >= 8.0m)
          return true;
      }

      if (rank < 700 * 1000) //700 thousand *
      {
        if (price >= 9.0m)
          return true;
      }

      if (rank < 800 * 1000) //800 thousand *
      {
        if (price >= 10.0m)
          return true;
      }

      // Ranks of 800,000 or more never qualify, whatever the price.
      return false;
    }

    /// <summary>
    /// Fills the panel with three fixed sample offers, through the same UI-thread path as real
    /// results.
    /// </summary>
    private void TestBuyBackMethod() {
      List<BuyBackModel> vendorsList = new();
      vendorsList.Add(new BuyBackModel() {
        PriceRaw = "45",
        VendorName = "SellBackYourBook",
        Link = "https://google.com",
        VendorType = BsVendorEnum.SellBackYourBook
      });
      vendorsList.Add(new BuyBackModel() { PriceRaw = "9", VendorName = "Ziffit", Link = "https://google.com", VendorType = BsVendorEnum.Ziffit });
      vendorsList.Add(new BuyBackModel() {
        PriceRaw = "56",
        VendorName = "BooksRun",
        Link = "https://google.com",
        VendorType = BsVendorEnum.BooksRun
      });

      RunOnUiThread(() => {
        buyBackScraper.SetBuybackOfferOnUI(vendorsList, true);
        if (_flipView.CurrentItem == 1 || mainPager.CurrentItem == 1)
          HideChartAndBuyback();
      });
    }

    private void SetDecisionTextAndBackground(ItemReturnInfo returnInfo) {

      Android.Util.Log.Debug(StaticHolder.PerformanceLog, $"Enter SetDecisionTextAndBackground ");
      // The lookup's own output text is shown first. The branches below rebuild the text only when
      // that text is empty.
      _txtBuy.Text = _txtBuyInFastFBA.Text = returnInfo.OutputText;
      if (returnInfo.Result == LookupReturnValue.IsServerBusyServiceUnavailable) {
        // A busy-server result shows "Error" in the banner, and the detailed text goes to a
        // centered toast.
        _txtBuy.Text = _txtBuyInFastFBA.Text = "Error";
        Util.ShowToastInCenter(returnInfo.OutputText ?? "", this);
      }

      if (string.IsNullOrEmpty(returnInfo.OutputText)) {
        var res = returnInfo.ItemResult;

        // With profit triggers off and no usable advanced trigger, the plain decision text plus
        // restriction result is used.
        if (!PreferenceClass.UseProfitTrigger && Util.AdvTriggerIsNullOrReject(res)) {
          _txtBuy.Text = Util.DisplayBuyDecisionTextAndRestrictionResult(returnInfo.Result, returnInfo);
          _txtBuyInFastFBA.Text = _txtBuy.Text;
        } else if (res.TriggerUsed != null && Util.SpecialCase(returnInfo.Result)) {
          Android.Util.Log.Debug(StaticHolder.PerformanceLog, $"Start DisplayBuyDecisionTextAndRestrictionResult ");
          _txtBuy.Text = Util.DisplayBuyDecisionTextAndRestrictionResult(returnInfo.Result, returnInfo);
          Android.Util.Log.Debug(StaticHolder.PerformanceLog, $"End DisplayBuyDecisionTextAndRestrictionResult ");
          _txtBuyInFastFBA.Text = _txtBuy.Text;
        } else if (res.TriggerUsed != null) {
          Android.Util.Log.Debug(StaticHolder.PerformanceLog, $"Start DisplayRestrictedInfo ");
          var msg = Util.DisplayRestrictedInfo(returnInfo);
          Android.Util.Log.Debug(StaticHolder.PerformanceLog, $"End DisplayRestrictedInfo ");
          // For a triggered result, an accept shows the trigger's own info. Any other result shows
          // the result's description. Both are followed by the restriction message.
          if (returnInfo.Result == LookupReturnValue.AcceptLookupResult) {
            _txtBuy.Text = _txtBuyInFastFBA.Text = (res.TriggerUsed.Info + " " + msg);
            Android.Util.Log.Debug(StaticHolder.PerformanceLog, $"End DisplayTriggerAcceptMsgAndRestrictionResult ");
          } else {
            _txtBuy.Text = _txtBuyInFastFBA.Text = (returnInfo.Result.GetDescription() + " " + msg);
            Android.Util.Log.Debug(StaticHolder.PerformanceLog, $"End DisplayTriggerAcceptMsgAndRestrictionResult 2");
          }
        } else if (returnInfo.Result == LookupReturnValue.NoTriggerSelected) {
          _txtBuy.Text = _txtBuyInFastFBA.Text = "No Trigger";
        } else {
          _txtBuy.Text = Util.DisplayBuyDecisionTextAndRestrictionResult(returnInfo.Result, returnInfo);
          _txtBuyInFastFBA.Text = _txtBuy.Text;
        }

        // The buy header is tappable only for SpecialBuy restriction. In that case the main banner
        // is rewritten as a Buy decision, while the fast-FBA copy keeps the earlier text.
        CanTapBuyHeader = false;
        if (returnInfo.RestrictedItem == RestrictionType.SpecialBuy) {
          _txtBuy.Text = Util.DisplayBuyDecisionTextAndRestrictionResult(LookupReturnValue.Buy, returnInfo);
          CanTapBuyHeader = true;
        }
      }

      Android.Util.Log.Debug(StaticHolder.PerformanceLog, $"Start CheckGeneralRestrictionOnThisItem ");
      // Restriction icons and background colour are set after the text, so they reflect the final
      // result.
      CheckGeneralRestrictionOnThisItem(returnInfo);
      Android.Util.Log.Debug(StaticHolder.PerformanceLog, $"Start SetDecisionBackgroundColor ");
      SetDecisionBackgroundColor(returnInfo);

      Android.Util.Log.Debug(StaticHolder.PerformanceLog, $"Start IsFavorite ");
      // A watch-list barcode overrides both text and colour last, so it wins over every decision
      // above.
      if (StaticHolder.HistoryManager.IsFavorite(Barcode)) {
        _txtBuy.Text = _txtBuyInFastFBA.Text = "Watch List";
        SetDecisionBackgroundColor(LookupReturnValue.WatchListing);
      }
      Android.Util.Log.Debug(StaticHolder.PerformanceLog, $"Exit SetDecisionTextAndBackground ");
    }

    private void CheckGeneralRestrictionOnThisItem(ItemReturnInfo returnInfo) {
      // Icons change only while the restriction type is Allow or Unknown. For other types they
      // keep whatever state they had.
      if (returnInfo.RestrictedItem == RestrictionType.Allow ||
          returnInfo.RestrictedItem == RestrictionType.Unknown) {
        if (returnInfo.ItemResult.RestrictedItem) {
          imgRestricted.Visibility = bottomRestrictedImage.Visibility = ViewStates.Visible;
        } else {
          imgRestricted.Visibility = bottomRestrictedImage.Visibility = ViewStates.Gone;
        }
      }
    }
    #endregion
  }
}
