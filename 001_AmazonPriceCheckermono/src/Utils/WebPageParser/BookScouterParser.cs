/*
 * Loads a BookScouter sell page for an ISBN and turns up to three vendor rows into BuyBackModel
 * items. Rows are found by class-name substrings: the first section whose class contains
 * VendorsListSection_, then its divs with a class containing ListRow_. HasRequiredTag reports
 * whether any such row is present yet. When the page is loaded, each row that has a link with a
 * VendorLink_ class gives a vendor name, a price, a link and a numeric vendor code.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using HtmlAgilityPack;
using HtmlAgilityPack.CssSelectors.NetCore;
using Interface;

namespace AmazonPriceChecker_mono.Utils.WebPageParser
{
    public class BookScouterParser : BaseParser<List<BuyBackModel>>
    {
        public BookScouterParser(Android.App.Activity act) : base(act)
        {
        }

        /// <summary>
        /// Overrides the base class attempt count with 85.
        /// </summary>
        protected override int AttemptsToWaitLoading { get => 85; }

        public async Task<List<BuyBackModel>> CheckBookScouter(string isbn)
        {
            // The page address is passed through PreferenceClass.WithServerUrl before loading, and
            // the ISBN is also handed to GetItems.
            return await GetItems(PreferenceClass.WithServerUrl($"https://bookscouter.com/book/{isbn}?type=sell"), isbn);
        }

        protected override bool HasRequiredTag(string html)
        {
            var tableRows = GetRowList(html);
            // True as soon as the HTML holds at least one vendor row; a parse failure counts as
            // none.
            return tableRows.Count() != 0;
        }


        protected override void OnPageCompletelyLoaded(WebPageLoadedEventArgs e)
        {
            var tableRows = GetRowList(e.Html);

            Func<HtmlAgilityPack.HtmlNode, string, bool> nodeContainsClass = (node, className) =>
            {
                IList<string> class_names = node.GetClassList();
                var ret = class_names.Any(s => s.Contains(className));
                return ret;
            };


            var bookScouter = new List<BuyBackModel>();

            Func<HtmlAgilityPack.HtmlNode, bool> hasLink = node =>
            {
                var selectedNode = node.QuerySelector("a");
                return selectedNode != null;
            };

            Func<HtmlAgilityPack.HtmlNode, bool> isVendorLink = node =>
            {
                return nodeContainsClass(node.QuerySelector("a"), "VendorLink_");
            };


            // Only rows that have an anchor with a VendorLink_ class are kept; other ListRow_ divs
            // are skipped.
            var vendorLinks = tableRows.Where(s => hasLink(s) && isVendorLink(s)).ToList();
            foreach (var row in vendorLinks)
            {
                var bbItem = new BuyBackModel();

                // Every item gets its ASIN from the first entry of the shared
                // StaticHolder.ReturnInfos, not from the ISBN passed in.
                bbItem.ASIN = StaticHolder.ReturnInfos[0].ASIN;

                var spanElements = row.QuerySelectorAll("span");
                var nameNode = spanElements.FirstOrDefault(s => nodeContainsClass(s, "CellText_"));


                // Keeps only the first whitespace-separated word of the name cell, so a name cell
                // reading "Alpha Books" gives "Alpha".
                bbItem.VendorName = nameNode.InnerText.Split()[0];

                var divElements = row.QuerySelectorAll("div");
                var priceNode = divElements.FirstOrDefault(s => nodeContainsClass(s, "VendorPriceContainer_"));


                decimal price = default(decimal);
                // Takes the first child node whose text parses as an invariant-culture number. For
                // example, children "$" and "12.34": the "$" fails to parse and "12.34" becomes
                // PriceRaw. If no child parses, PriceRaw is left unset.
                foreach (var price2 in priceNode.ChildNodes)
                {

                    if (decimal.TryParse(price2.InnerText, NumberStyles.Number, CultureInfo.InvariantCulture, out price))
                    {
                        bbItem.PriceRaw = price.ToString();
                        break;
                    }
                }

                var linkNode = row.QuerySelector("a");
                var link = linkNode.Attributes["href"].Value;
                bbItem.Link = link; //link
                // The vendor code is the text between the fixed exit-link prefix and the next
                // slash; for example, a remainder of "42/abc" gives VendorCode 42. A non-numeric
                // segment is reported, and the item is still added.
                var remainString = link.Substring("https://api.bookscouter.com/exits/sell/".Length);
                var indexOfSlash = remainString.IndexOf("/", StringComparison.Ordinal);
                if (!int.TryParse(remainString.Substring(0, indexOfSlash), out bbItem.VendorCode))
                {
                    StaticHolder.ReportCrash(link ?? "", new ApplicationException(remainString ?? ""), 76, "OnPageCompletelyLoaded");
                }

                bookScouter.Add(bbItem);
                // Collection stops at the third vendor, so the result holds at most three items in
                // page order.
                if (bookScouter.Count >= 3)
                {
                    SetResult(bookScouter);
                    return;
                }

            }

            SetResult(bookScouter);
        }

        IEnumerable<HtmlNode> GetRowList(string html)
        {
            try
            {
                var htmlDoc = new HtmlDocument();
                htmlDoc.LoadHtml(html);

                // Unlike the matcher in OnPageCompletelyLoaded, this one returns false for a null
                // node, a null class list or a null class name.
                Func<HtmlAgilityPack.HtmlNode, string, bool> nodeContainsClass = (node, className) =>
                {
                    if (node == null)
                    {
                        return false;
                    }
                    IList<string> class_names = node.GetClassList();
                    var ret = class_names != null && class_names.Any(s => className != null && s.Contains(className));
                    return ret;
                };

                var sections = htmlDoc.QuerySelectorAll("section");
                var vendorList = sections.FirstOrDefault(s => nodeContainsClass(s, "VendorsListSection_"));
                if (vendorList != null)
                {
                    var divElements = vendorList.QuerySelectorAll("div").Where(s => nodeContainsClass(s, "ListRow_")).ToList();
                    return divElements;
                }
            }
            catch (Exception)
            {

            }

            // A missing vendor section and any exception during parsing both end up here as an
            // empty list.
            return new List<HtmlNode>() { };
        }

        protected override void SetEmptyResult()
        {
            // Completes the pending request with an empty list rather than null.
            completionSource.TrySetResult(new List<BuyBackModel>());
        }
    }


}
