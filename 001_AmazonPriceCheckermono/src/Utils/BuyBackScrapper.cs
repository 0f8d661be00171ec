/*
 * Turns vendor buyback prices into at most three offers, shows them in three fixed blocks of a
 * layout, and handles taps on a price. Init looks up the views, tags the three price labels 0, 1
 * and 2, and groups each with its block in BuyBackBlockList, so a tap finds its block by that tag.
 * ShowBuyBackOptionWSAPI asks the engine for prices once per item and builds the models.
 * SetBuybackOfferOnUI then fills the blocks from the right and colours them. A tap on an offer
 * from a vendor the cart supports adds it to the cart and swaps out the offer added just before,
 * tracked in LastAddedToCart. A tap on any other offer opens the offer's link.
 */
using System.Globalization;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AmazonPriceChecker_mono.Utils;
using AmazonPriceChecker_mono.Utils.Keyboards;
using AmazonPriceChecker_mono.Utils.WebPageParser;
using Android.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;
using Interface;
using Interface.Models;

namespace AmazonPriceChecker_mono.Utils
{
    public class BuyBackScrapper
    {
        #region Constants

        private const int AttemptsToWaitLoading = 50;

        #endregion

        #region Instance Fields

        private BuyBackJavaScriptInterface jvInterface;
        private Activity act;
        private LinearLayout uiLayout;
        private int triedToLoad = 0;
        private TextView tvName1, tvName2, tvName3, tvBuybackPrice1, tvBuybackPrice2, tvBuybackPrice3;

        bool isPageFullyLoaded = false;

        bool isSetDataToUICalled;
        private LinearLayout block1;
        private LinearLayout block2;
        private LinearLayout block3;

        private Android.Views.ViewStates uiLayoutSavedState;
        private Android.Views.ViewStates block4SavedState;

        #endregion

        #region public

        #region Constructors

        public BuyBackScrapper(Android.App.Activity act, Android.Widget.LinearLayout uiLayout)
        {
            this.act = act;
            this.uiLayout = uiLayout;
            Init();
        }
        #endregion
        /// <summary>
        /// The three blocks in layout order; each index matches the Tag that Init gives to that
        /// block's price label.
        /// </summary>
        private List<BuyBackBlockUI> BuyBackBlockList { get; } = new List<BuyBackBlockUI>();
        public string CurrentISBN { get; set; }

        /// <summary>
        /// The block whose offer was last added to the cart for the current item; a tap on another
        /// supported offer removes this one from the cart again.
        /// </summary>
        public BuyBackBlockUI LastAddedToCart { get; set; }

        /// <summary>
        /// The engine is queried only when the caller's list is still null and the item is not yet
        /// flagged as checked. Otherwise the list passed by ref is reused as it stands. The result
        /// holds one model per vendor in list order, capped at three, or null when there is no list
        /// or it is empty. For example, five vendors give models for the first three.
        /// </summary>
        public List<BuyBackModel> ShowBuyBackOptionWSAPI(IEngine engine, ItemReturnInfo itemInfo, ref List<VendorBuyBackType> buyBackVendorList, ref bool isThisIsbnProcessed)
        {
            // A result for another item starts with nothing added to the cart, so the next tap is
            // never treated as a swap with an offer for an earlier item.
            if (LastAddedToCart?.Model?.ASIN != itemInfo.ASIN)
            {
                LastAddedToCart = null;
            }
            
            // try to keep consistency, once the local variable buyBackVendorList is assigned, use it going forward until new purchase is complete.
            // I noticed that pattern when a book is with BB and user press done button, it shows version without BB then back again to with BB
            if (buyBackVendorList == null && !itemInfo.AlreadyCheckedBuyback)
            {
                // Assigned through ref, so the caller keeps this list and later calls for the same
                // purchase skip the engine.
                buyBackVendorList = engine.ShowBuyBackOption(itemInfo.InputBarcode, ref isThisIsbnProcessed);
                itemInfo.AlreadyCheckedBuyback = true;
            }

            List<BuyBackModel> models = null;
            if ((buyBackVendorList != null) && (buyBackVendorList.Count > 0))
            {
                models = new List<BuyBackModel>();
                foreach (var vendorBuybackPrice in buyBackVendorList)
                {
                    var buyBackModel = new BuyBackModel
                    {
                        ASIN = itemInfo.ASIN, VendorName = vendorBuybackPrice.VendorName,
                        PriceRaw = vendorBuybackPrice.BuyBackPrice.ToString(CultureInfo.CurrentCulture),
                        Link =
                            $"https://api.bookscouter.com/exits/sell/{vendorBuybackPrice.VendorId}/{itemInfo.ASIN}?type=sell",
                        VendorType = vendorBuybackPrice.VendorType,
                        BuyBackFromDatabase = vendorBuybackPrice.BuyBackFromDatabase,
                        SBYBBulkScanID = vendorBuybackPrice.SBYBBulkScanID
                    };
                    // A vendor id of 0 gets the book's page link in place of a vendor exit link.
                    if (vendorBuybackPrice.VendorId == 0)
                    {
                        buyBackModel.Link = @"https://bookscouter.com/book/" + itemInfo.ASIN;
                    }
                    
                    models.Add(buyBackModel);
                    // Capped at three because the layout has exactly three blocks.
                    if (models.Count >= 3)
                    {
                        break;
                    }
                }
            }

            return models;
        }

        /// <summary>
        /// Must run before any other member touches the blocks. Tags 0, 1 and 2 are the indexes
        /// into BuyBackBlockList that TvBuybackPriceClick uses.
        /// </summary>
        private void Init()
        {
            block1 = uiLayout.FindViewById<LinearLayout>(Resource.Id.block1);
            block2 = uiLayout.FindViewById<LinearLayout>(Resource.Id.block2);
            block3 = uiLayout.FindViewById<LinearLayout>(Resource.Id.block3);

            tvName1 = uiLayout.FindViewById<TextView>(Resource.Id.tvName1);
            tvName2 = uiLayout.FindViewById<TextView>(Resource.Id.tvName2);
            tvName3 = uiLayout.FindViewById<TextView>(Resource.Id.tvName3);
            tvBuybackPrice1 = uiLayout.FindViewById<TextView>(Resource.Id.tvBuyBackPrice1);
            tvBuybackPrice2 = uiLayout.FindViewById<TextView>(Resource.Id.tvBuyBackPrice2);
            tvBuybackPrice3 = uiLayout.FindViewById<TextView>(Resource.Id.tvBuyBackPrice3);
            tvBuybackPrice1.Click += TvBuybackPriceClick;
            tvBuybackPrice1.Tag = 0;
            tvBuybackPrice2.Click += TvBuybackPriceClick;
            tvBuybackPrice2.Tag = 1;
            tvBuybackPrice3.Click += TvBuybackPriceClick;
            tvBuybackPrice3.Tag = 2;
            BuyBackBlockList.Add(new BuyBackBlockUI
            {
                Block = block1,
                LabelName = tvName1,
                LabelPrice = tvBuybackPrice1,
            });
            BuyBackBlockList.Add(new BuyBackBlockUI
            {
                Block = block2,
                LabelName = tvName2,
                LabelPrice = tvBuybackPrice2,
            });
            BuyBackBlockList.Add(new BuyBackBlockUI
            {
                Block = block3,
                LabelName = tvName3,
                LabelPrice = tvBuybackPrice3,
            });
            // Starts as a block with no views or model attached.
            eBaySoldTxtBlock = new BuyBackBlockUI();
        }

        public BuyBackBlockUI eBaySoldTxtBlock { get; set; }


        #region Dispose
        /// <summary>
        /// Unhooks the click handlers and drops the view references. Afterwards SetBuybackOfferOnUI
        /// returns at once, because its block null check fails.
        /// </summary>
        public void Dispose()
        {
            act = null;
            uiLayout = null;
            block1 = null;
            block2 = null;
            block3 = null;
            tvName1 = null;
            tvName2 = null;
            tvName3 = null;
            tvBuybackPrice1.Click -= TvBuybackPriceClick;
            tvBuybackPrice2.Click -= TvBuybackPriceClick;
            tvBuybackPrice3.Click -= TvBuybackPriceClick;
            tvBuybackPrice1 = null;
            tvBuybackPrice2 = null;
            tvBuybackPrice3 = null;
        }
        #endregion

        /// <summary>
        /// Clears all blocks, then fills them from the right so that offers sit at the end of the
        /// row. One model goes in block 2, two go in blocks 1 and 2, and three go in blocks 0 to 2.
        /// A null list shows "N/A". An empty list shows "No Offer" only when displayNA is set;
        /// otherwise the cleared blocks stay invisible.
        /// </summary>
        public void SetBuybackOfferOnUI(List<BuyBackModel> models, bool displayNA = false)
        {
            if ((block1 != null) && (block2 != null) && (block3 != null))
            {
                Clear();

                if (models == null)
                {
                    ShowNoResult("N/A");
                    return;
                }
                if (models.Count > 0)
                {
                    if (models.Count == 1)
                    {
                        var model = models[0];
                        var buyBackBlock = BuyBackBlockList[2];
                        // Clear leaves only block 0 with a left padding of 1, so the leftmost
                        // shown block gets it here. With one model that is block 2.
                        buyBackBlock.Block.SetPadding(1, 1, 1, 1);
                        ShowResult(buyBackBlock, model);
                    }
                    else if (models.Count == 2)
                    {
                        var model = models[0];
                        var buyBackBlock = BuyBackBlockList[1];
                        buyBackBlock.Block.SetPadding(1, 1, 1, 1);
                        ShowResult(buyBackBlock, model);
                        model = models[1];
                        buyBackBlock = BuyBackBlockList[2];
                        ShowResult(buyBackBlock, model);
                    }
                    else
                    {
                        for (int i = 0; i < models.Count; i++)
                        {
                            var model = models[i];
                            var buyBackBlock = BuyBackBlockList[i];
                            ShowResult(buyBackBlock, model);
                        }
                    }

                    // Runs after ShowResult and overrides its colours. With the bulk API
                    // preference on, every block is sky blue. Otherwise offers that came from the
                    // database are orange and other offers are green. A block with no model also
                    // gets green.
                    foreach (var buyBackBlockUI in BuyBackBlockList)
                    {
                        if (PreferenceClass.UseSBYBBulkAPI)
                        {
                            buyBackBlockUI.Block.SetBackgroundColor(AppColor.GetColor(AppColor.AppColorType.SkyBlue));
                            buyBackBlockUI.LabelName.SetBackgroundColor(AppColor.GetColor(AppColor.AppColorType.SkyBlue));
                            continue;
                        }

                        // Model is not reset by Clear, so a hidden block can still hold the model
                        // from an earlier result.
                        if (buyBackBlockUI.Model != null)
                        {
                            if (buyBackBlockUI.Model.BuyBackFromDatabase)
                            {
                                buyBackBlockUI.Block.SetBackgroundColor(Android.Graphics.Color.Orange);
                                buyBackBlockUI.LabelName.SetBackgroundColor(Android.Graphics.Color.Orange);
                            }
                            else
                            {
                                buyBackBlockUI.Block.SetBackgroundColor(Android.Graphics.Color.ParseColor("#32A050"));
                                buyBackBlockUI.LabelName.SetBackgroundColor(Android.Graphics.Color.ParseColor("#32A050"));
                            }

                            continue;
                        }

                        buyBackBlockUI.Block.SetBackgroundColor(Android.Graphics.Color.ParseColor("#32A050"));
                        buyBackBlockUI.LabelName.SetBackgroundColor(Android.Graphics.Color.ParseColor("#32A050"));
                    }
                }
                else
                {
                    if (displayNA)
                    {
                        ShowNoResult("No Offer");
                    }
                }
            }
        }

        /// <summary>
        /// Invisible, not Gone, so hidden blocks keep their place and shown offers stay
        /// right-aligned. Every block gets a left padding of 0 except block 0, which keeps 1.
        /// </summary>
        private void Clear()
        {
            foreach (var buyBackBlockUI in BuyBackBlockList)
            {
                buyBackBlockUI.Block.Visibility = Android.Views.ViewStates.Invisible;
                buyBackBlockUI.LabelName.Text = string.Empty;
                buyBackBlockUI.LabelPrice.Text = string.Empty;
                buyBackBlockUI.Block.SetPadding(0, 1, 1, 1);
            }

            BuyBackBlockList[0].Block.SetPadding(1, 1, 1, 1);
        }

        public void HideTemporarily()
        {
        }

        public void RestoreSate()
        {
        }

        public void ShowNoResult(string text)
        {
        }
        /// <summary>
        /// Fills the labels, shows the block and the whole layout, then stores the model so that
        /// taps and the colour pass can read it.
        /// </summary>
        private void ShowResult(BuyBackBlockUI block, BuyBackModel model)
        {
            block.LabelName.Text = model.ShortVendorName;
            block.LabelPrice.Text = model.PriceRaw;
            block.Block.Visibility = ViewStates.Visible;
            ActivateBlock(block);
            uiLayout.Visibility = ViewStates.Visible;
            block.Model = model;
        }

        /// <summary>
        /// Puts a single space in the name label and the text in the price label, then greys the
        /// block.
        /// </summary>
        private void DisplayErrorBlock(BuyBackBlockUI block, string text)
        {
            block.LabelName.Text = @" ";
            block.LabelPrice.Text = text;
            DisableBlock(block);
        }

        private void ActivateBlock(BuyBackBlockUI block)
        {
            block.LabelName.SetBackgroundColor(act.GetColorFromResource(Resource.Color.black00));
            block.Block.SetBackgroundColor(new Color(50, 160, 80));
        }

        /// <summary>
        /// Greys a block and keeps it visible; TvBuybackPriceClick uses this to mark the offer that
        /// is in the cart.
        /// </summary>
        private void DisableBlock(BuyBackBlockUI block)
        {
            block.LabelName.SetBackgroundColor(act.GetColorFromResource(Resource.Color.gray37));
            block.Block.Visibility = ViewStates.Visible;
            block.Block.SetBackgroundColor(act.GetColorFromResource(Resource.Color.gray37));
        }

        /// <summary>
        /// True only when the activity is a MainActivity whose sales-rank chart layout is visible.
        /// </summary>
        private bool CanShowWithChart
        {
            get
            {
                if ((act is MainActivity) && (((MainActivity) act).layoutSalesRankChart.Visibility == ViewStates.Visible))
                {
                    return true;
                }

                return false;
            }
        }
        /// <summary>
        /// The label's Tag picks the block, and a tap on the block already in the cart does
        /// nothing. A supported cart vendor gets the offer added, unless that vendor already has
        /// the book in the cart, in which case a toast explains this. Any other vendor's link is
        /// opened in the activity.
        /// </summary>
        private void TvBuybackPriceClick(object sender, EventArgs e)
        {
            var view = sender as Android.Views.View;

            var tag = (int)view?.Tag;
            var block = BuyBackBlockList[tag];
            if (block != LastAddedToCart)
            {

                var model = block.Model;
                if (BuyBackCart.SupportedCartVendor.Contains(model.VendorType))
                {
                    try
                    {
                        string message = string.Empty;
                        // The item added to the cart is the result currently selected in
                        // StaticHolder.
                        var itemReturnInfo = StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay];
                        if (BuyBackCart.Instance.VendorHasSameBookinCart(model.VendorType, block.Model))
                        {
                            message = model.VendorName + @" already has " + itemReturnInfo.Title +
                                      @" in the cart.";

                            Android.Widget.Toast.MakeText(act, message, ToastLength.Long)?.Show();
                            return;
                        }
                        else
                        {
                            // The new offer is added before the previous one is removed, and the
                            // previous block is turned back to active colours.
                            BuyBackCart.Instance.AddBuybackItem(itemReturnInfo, model);
                            if (LastAddedToCart != null)
                            {
                                BuyBackCart.Instance.RemoveRecentlyAdded(LastAddedToCart.Model);
                                ActivateBlock(LastAddedToCart);

                                message = $"Remove {LastAddedToCart.Model.ASIN} from {LastAddedToCart.Model.ShortVendorName}. ";
                            }

                            DisableBlock(block);
                            LastAddedToCart = block;
                            
                            // The message starts with "Remove" only after a swap. A swap gives
                            // "Remove X from A. Add it to B. Perform checkout from Menu -> Buyback
                            // cart." A first add gives "Add X to B. ..." instead.
                            if (message.StartsWith("Remove"))
                            {
                                message += @"Add it to " + model.ShortVendorName + @". ";
                            }
                            else
                            {
                                message += @"Add " + itemReturnInfo.ASIN + @" to " + model.ShortVendorName + @". ";
                            }
                               
                            message += @"Perform checkout from Menu -> Buyback cart.";
                            if (message.Contains("Remove"))
                            {
                                // Each kind of toast shows while its stored count is 10 or less,
                                // and each showing raises that count by one.
                                if (PreferenceClass.ShowBuybackRemoveToastMessageCount <= 10)
                                {
                                    PreferenceClass.ShowBuybackRemoveToastMessageCount++;
                                    Android.Widget.Toast.MakeText(act, message, ToastLength.Long)?.Show();
                                }
                            }
                            else
                            {
                                if (PreferenceClass.ShowBuybackToastMessageCount <= 10)
                                {
                                    PreferenceClass.ShowBuybackToastMessageCount++;
                                    Android.Widget.Toast.MakeText(act, message, ToastLength.Long)?.Show();
                                }
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors from the cart work are reported here instead of escaping the
                        // click handler.
                        StaticHolder.ReportCrash("AddBuybackItem: ", ex);
                    }
                }
                else
                {
                    act.OpenUrl(model.Link, model.VendorName);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Groups one block's container, its name and price labels, and the model last shown in it.
    /// </summary>
    public class BuyBackBlockUI
    {
        public LinearLayout Block { get; set; }

        public TextView LabelName { get; set; }

        public TextView LabelPrice { get; set; }

        public BuyBackModel Model { get; set; }
    }
}
