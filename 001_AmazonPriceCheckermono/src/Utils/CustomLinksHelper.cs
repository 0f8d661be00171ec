/*
 * Builds and opens the list of lookup links shown to the user: links the user saved as JSON in
 * preferences come first, followed by the fixed built-in list. A selection is one index into that
 * combined list, kept in PreferenceClass.CurrentCommonLinkIndex; OpenLink subtracts the custom
 * count to reach a built-in index. A custom link hands its stored URL straight to the
 * onSelectedLinkUrl callback. For built-in links, OpenLinkUrl builds a URL from StaticHolder
 * search state and the current country, or starts an activity. A choice made in the link list
 * activity reaches OpenLink through OnActivityResult, which the host activity has to call with the
 * chosen index.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AmazonPriceChecker_mono.Utils.WebPageParser;
using Interface;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace AmazonPriceChecker_mono.Utils
{
    public class CustomLinksHelper
    {
        private readonly Activity activity;
        private readonly Action<string, string> onSelectedLinkUrl;
        private readonly Action<int, bool> onSelectedLinkIndex;
        public bool ShouldOpenAgain { get; set; }

        /// <summary>
        /// Request code for both the link list activity and the voice command activity, so the
        /// host's result handler receives both under the same code.
        /// </summary>
        public const int OPEN_LINK_LIST_REQUEST = 2256;
        /// <summary>
        /// Passed to onSelectedLinkIndex in place of a built-in index when a custom link is opened.
        /// </summary>
        public const int CUSTOM_LINK_ICON_INDEX = -1;
        private string productTitle;
        private string barcode;

        public const string VOICE_COMMAND_ITEM = "Voice Command";

        /// <summary>
        /// Positions here are the built-in indices that OpenLinkUrl switches on, e.g. 6 is eBay
        /// Sold and 11 is BLE Scanner; reordering this list without changing the switch would make
        /// a displayed name open a different link.
        /// </summary>
        public static List<string> Link_List = new List<string>()
        {
            "History Chart",
            "List on Amazon",
            "AddAll",
            "Google UPC",
            "Google Title",
            "eBay Active",
            "eBay Sold",
            "CamelCamelCamel",
            "BookFinder",
            "BookScouter",
            VOICE_COMMAND_ITEM,
            "BLE Scanner"
        };

        /// <summary>
        /// True when the stored index points past the custom links; e.g. with 2 custom links, index
        /// 1 is custom and index 2 is built-in. With no custom links, every index counts as
        /// built-in.
        /// </summary>
        public bool IsCurrentIndexStatic
        {
            get
            {
                var customList = GetCustomLinks();
                return customList.Count <= 0 || PreferenceClass.CurrentCommonLinkIndex > customList.Count - 1;
            }
        }

        /// <summary>
        /// The stored combined index minus the custom-link count, e.g. 5 with 2 custom links gives
        /// built-in index 3 (Google UPC). When the stored index is a custom one it comes out
        /// negative, e.g. 0 with 2 custom links gives -2.
        /// </summary>
        public int CurrentStaticLinkIndex
        {
            get
            {
                var customList = GetCustomLinks();
                var realLinkIndex = PreferenceClass.CurrentCommonLinkIndex - customList.Count;
                return realLinkIndex;
            }
        }

        public CustomLinksHelper(Activity activity, Action<string, string> onSelectedLinkUrl, Action<int, bool> onSelectedLinkIndex)
        {
            this.activity = activity;
            this.onSelectedLinkUrl = onSelectedLinkUrl;
            this.onSelectedLinkIndex = onSelectedLinkIndex;
        }

        /// <summary>
        /// Keeps barcode and title for the later OpenLink call, and passes the stored combined
        /// index to the list activity as the selectedLink extra.
        /// </summary>
        public void ShowLinkList(string barcode, string productTitle)
        {
            this.productTitle = productTitle;
            this.barcode = barcode;

            var linkListIntent = new Intent(activity, typeof(LinkListActivity));
            linkListIntent.PutExtra("selectedLink", PreferenceClass.CurrentCommonLinkIndex);
            activity.StartActivityForResult(linkListIntent, OPEN_LINK_LIST_REQUEST);
        }

        /// <summary>
        /// Entry point for a selection returned from the link list; donotupdateicon also leaves the
        /// stored index unchanged.
        /// </summary>
        public void OnActivityResult(int selected, bool donotupdateicon = false)
        {
            OpenLink(selected, donotupdateicon);
        }

        /// <summary>
        /// Reopens whichever link is currently stored, using the given item instead of the values
        /// saved by ShowLinkList.
        /// </summary>
        public void OpenCurrentLinkUrl(string itemBarcode, string aProductTitle)
        {
            barcode = itemBarcode;
            this.productTitle = aProductTitle;
            OpenLink(PreferenceClass.CurrentCommonLinkIndex);
        }

        /// <summary>
        /// Checks custom links by position first; e.g. with 2 custom links, selected 3 gives
        /// built-in index 1 and opens List on Amazon. Unless donotupdateicon is set, the combined
        /// index is saved afterwards, even when the built-in branch only shows a toast and opens
        /// nothing.
        /// </summary>
        private void OpenLink(int selected, bool donotupdateicon = false)
        {
            var customList = GetCustomLinks();
            var customOnlyList = customList.Select(s => s.Name).ToList();

            if (selected <= customOnlyList.Count - 1 && customList.Count > 0)
            {
                var link = customList[selected].Url;
                var title = customList[selected].Name;
                onSelectedLinkUrl?.Invoke(link, title);
                onSelectedLinkIndex?.Invoke(CUSTOM_LINK_ICON_INDEX, donotupdateicon);
            }
            else
            {
                var realLinkIndex = selected - customOnlyList.Count;
                OpenLinkUrl(realLinkIndex, barcode, productTitle, donotupdateicon: donotupdateicon);
            }
            if(!donotupdateicon)
                PreferenceClass.CurrentCommonLinkIndex = selected;
        }

        /// <summary>
        /// Turns a built-in index into a URL and title, or into an activity launch. It then reports
        /// the index when propogate is true and passes any non-empty URL to onSelectedLinkUrl.
        /// Barcode-based URLs are built from StaticHolder.UpcInput, and most cases read the current
        /// result from StaticHolder.ReturnInfos.
        /// </summary>
        public void OpenLinkUrl(int linkIndex, string barcode, string productTitle, bool propogate = true, bool donotupdateicon = false)
        {
            // BLE Scanner (index 11) only shows a toast and returns before either callback runs.
            if (linkIndex == 11)
            {
                Toast.MakeText(activity, "Search BLE scanner", ToastLength.Short)?.Show();
                return;
            }
            string url = string.Empty;
            string title = string.Empty;
            var inputNumber = barcode;

            this.productTitle = productTitle;

            // Without a previous search, no link is built and neither callback runs.
            if (string.IsNullOrEmpty(StaticHolder.UpcInput))
            {
                Toast.MakeText(activity, "Please do a search.", ToastLength.Short)?.Show();
                return;
            }

            var tmpInput = StaticHolder.UpcInput;

            // A 9-character input such as 123456789 is tried as 123456789X; tmpInput takes that
            // value only if Util.DoVerifyIsbn accepts it, otherwise the raw input is kept.
            if (StaticHolder.UpcInput.Length == 9)
            {
                var tmpBut = StaticHolder.UpcInput + "X";
                if (Util.DoVerifyIsbn(ref tmpBut))
                {
                    tmpInput = tmpBut;
                }

            }

            try
            {
                switch (linkIndex)
                {
                    case 0:
                        // Needs at least one result whose ASIN or input barcode is set; the chart
                        // opens as an activity, so url stays empty and onSelectedLinkUrl is not
                        // called.
                        if (StaticHolder.ReturnInfos != null && StaticHolder.ReturnInfos.Length > 0 && !(string.IsNullOrEmpty(StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].ASIN) && string.IsNullOrEmpty(StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].InputBarcode)))
                        {
                            var salesRankActivity = new Intent(activity, typeof(SalesRankGraphActivity));
                            salesRankActivity.PutExtra("hideCloseButton", true);
                            activity.StartActivity(salesRankActivity);
                            break;
                        }
                        else
                        {
                            Toast.MakeText(activity, "Please enter a number first to display a history chart", ToastLength.Short)?.Show();
                            break;
                        }
                    case 1: //  "List on Amazon",
                        if (StaticHolder.ReturnInfos != null && StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay] != null)
                        {
                            // The Seller Central base URL is chosen by the country enum's integer
                            // value; with no result, url stays empty and nothing opens, though the
                            // title is still set.
                            url = StaticHolder.AmazonSellerCentralSites[(int)PreferenceClass.CurrentCountry] + "abis/listing/syh?asin=" + StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].ASIN + "#offer";
                        }
                        title = "List on Amazon";
                        break;
                    case 2: //  "AddAll",
                        url = "http://www.addall.com/New/submitNew.cgi?query=" + tmpInput;
                        title = "AddAll";
                        break;
                    case 3: //  "Google UPC",
                        // Each country's Google entry is a format string whose placeholder
                        // receives the input, ISBN-corrected when that check passed.
                        url = string.Format(StaticHolder.GoogleSites[(int)PreferenceClass.CurrentCountry], tmpInput);
                        title = "Google UPC";
                        break;
                    case 4: //  "Google Title",
                        var googleTitle = productTitle;
                        // The shopping parameter is appended before formatting, and the title is
                        // URL-encoded so that spaces and symbols survive in the query.
                        url = string.Format(StaticHolder.GoogleSites[(int)PreferenceClass.CurrentCountry] + "&tbm=shop", WebUtility.UrlEncode(googleTitle));
                        title = "Google Title ";

                        break;
                    case 5: //  "eBay Active"

                        var ebayTitle = WebUtility.UrlEncode(productTitle);
                        url = StaticHolder.EBaySites[(int)PreferenceClass.CurrentCountry] + "sch/i.html?_nkw=" + ebayTitle;
                        title = "Ebay Active";
                        break;
                    case 6: //  "eBay Sold",
                        if (StaticHolder.ReturnInfos != null && StaticHolder.ReturnInfos.Length > 0)
                        {
                            // Uses the result's own input barcode rather than tmpInput.
                            var input = StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].InputBarcode;
                            url = StaticHolder.EBaySites[(int)PreferenceClass.CurrentCountry] + "sch/i.html?_nkw=" + input + "&LH_Sold=1&LH_Complete=1";

                            title = "Ebay Sold";

                            // The eBay sold parser runs on the UI thread and only writes each
                            // item's price and date to the console; the URL is opened afterwards
                            // without waiting for it.
                            Task.Run(() => activity.RunOnUiThread(async () =>
                            {
                                var ebaySold = new EbaySoldParser(activity);
                                var items = await ebaySold.GetItems(url, input);
                                foreach (var item in items)
                                {
                                    Console.WriteLine(item.SoldPrice + " " + item.SoldDate);
                                }

                            }));

                        }
                        else
                        {
                            Toast.MakeText(activity, "Please enter a number first", ToastLength.Short).Show();
                            break;
                        }
                        break;
                    case 7:
                        if (StaticHolder.ReturnInfos != null && StaticHolder.ReturnInfos.Length > 0 && !string.IsNullOrEmpty(StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].ASIN))
                        {
                            var asin = StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].ASIN;
                            // No title is set in this case, so the URL is opened with an empty
                            // title.
                            url = CamelWebViewActivity.UrlForCamelWebPage(asin);
                            break;
                        }
                        else
                        {
                            Toast.MakeText(activity, "Please do a live search to get ASIN", ToastLength.Short).Show();
                        }

                        break;

                    case 8:
                        url = string.Format(StaticHolder.BookFinderSites[(int)PreferenceClass.CurrentCountry], tmpInput);
                        title = "BookFinder";
                        break;
                    case 9:
                        // BookScouter is given the ASIN of the current result rather than the
                        // scanned input.
                        var asin9 = StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].ASIN;

                        url = "https://bookscouter.com/book/" + asin9 + "?type=sell";
                        title = "BookScouter";
                        break;
                    case 10:
                        {
                            // Produces no URL, so only the index callback follows.
                            activity.StartActivityForResult(typeof(VoiceCommandActivity), OPEN_LINK_LIST_REQUEST);
                            break;
                        }
                    case 11:
                        break;
                }
            }
            catch (Exception excc2)
            {
                // Failures while building the URL are reported with the input, index and country;
                // url may then be empty, but the later stages still run.
                StaticHolder.ReportCrash($"inputNumber = {tmpInput} OpenLinkUrl = {linkIndex} country = {PreferenceClass.CurrentCountry}", exception: excc2);
            }

            try
            {
                // With propogate false, a caller can open a link without reporting its index.
                if (propogate)
                    onSelectedLinkIndex?.Invoke(linkIndex, donotupdateicon);
            }
            catch (Exception excc3)
            {
                StaticHolder.ReportCrash($"OpenLinkUrl = {linkIndex}", exception: excc3);
            }

            try
            {
                if (!string.IsNullOrEmpty(url))
                {
                    // handle open link within this app 
                    onSelectedLinkUrl?.Invoke(url, title);
                    // end handle within the app
                }

            }
            catch (Exception exc1)
            {
                StaticHolder.ReportCrash("line 2685", exc1);
            }
        }
        /// <summary>
        /// Custom names come first, so a position in this list equals the combined index used by
        /// CurrentCommonLinkIndex and OpenLink.
        /// </summary>
        public static List<string> GetLinkList()
        {
            var resultList = new List<string>();
            var customLinkList = GetCustomLinks();
            var customItemList = customLinkList.Select(s => s.Name).ToList();
            var builtInLinkList = Link_List;
            resultList.AddRange(customItemList);
            resultList.AddRange(builtInLinkList);


            return resultList;
        }

        /// <summary>
        /// An empty stored string yields an empty list; any other value is parsed as a JSON array
        /// of CustomLink.
        /// </summary>
        public static List<CustomLink> GetCustomLinks()
        {
            var linksJson = PreferenceClass.CustomLinksData;
            if (linksJson != string.Empty)
            {
                var customLinks = JsonConvert.DeserializeObject<List<CustomLink>>(linksJson);
                return customLinks;
            }

            // default case
            return new List<CustomLink>();
        }
        /// <summary>
        /// Replaces the whole stored list, which GetCustomLinks reads back; because built-in links
        /// follow the custom ones, their combined indices shift whenever the custom count changes.
        /// </summary>
        public static void SaveCustomLinks(List<CustomLink> list, bool toRemoteServer = true)
        {
            var linksJson = JsonConvert.SerializeObject(list);
            PreferenceClass.CustomLinksData = linksJson;
        }
    }

    public class CustomLink
    {
        public string Name { get; set; }
        public string Url { get; set; }
    }

}
