/*
 * Loads an eBay search for an ASIN and reads each result row into an EbaySoldItem holding strings
 * for sold date, price and shipping. GetList finds the results list through a descendant CSS
 * selector chain and returns its item rows. HasRequiredTag is true once at least one row exists.
 * OnPageCompletelyLoaded fills one item per row and passes the whole list to SetResult.
 * EbaySoldItem.TotalPrice then adds price and shipping when both parse as numbers.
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
    public class EbaySoldParser: BaseParser<List<EbaySoldItem>>
    {
        public EbaySoldParser(Android.App.Activity act) : base(act)
        {

        }

        public async Task<List<EbaySoldItem>> GetEbaySoldItems(string asin)
        {
            // The ASIN is placed into the query string as the search keyword; the other query
            // parameters are fixed.
            string url = $"https://www.ebay.com/sch/i.html?_from=R40&_nkw={asin}&_in_kw=1&_ex_kw=&_sacat=0&LH_Sold=1&_udlo=&_udhi=&_samilow=&_samihi=&_sadis=15&_stpos=92130-4836&_sargn=-1%26saslc%3D1&_salic=1&_sop=10&_dmd=1&_ipg=60&LH_Complete=1";
            return await GetItems(url, asin);
        }

        protected override bool HasRequiredTag(string html)
        {
            var list = GetList(html);
            return list.Count() > 0;
        }


        protected override void OnPageCompletelyLoaded(WebPageLoadedEventArgs e)
        {
            var tableRows = GetList(e.Html);


            var sold = new List<EbaySoldItem>();
            // Every row adds an item, even when none of its nodes are found; missing fields keep
            // their defaults (null date, empty price and shipping).
            foreach(var node in tableRows)
            {
                var item = new EbaySoldItem();

                var dateNode = node.QuerySelector("div .s-item__title--tag");
                if(dateNode != null)
                {
                    var dateSpan = dateNode.QuerySelector("span .POSITIVE");
                    item.SoldDate = dateSpan.InnerText;
                }

                var priceNode = node.QuerySelector("span .s-item__price");
                if(priceNode != null)
                {
                    var priceSpan = priceNode.QuerySelector("span .POSITIVE");
                    item.SoldPrice = priceSpan.InnerText;
                }

                var shippingNode = node.QuerySelector("span .s-item__shipping .s-item__logisticsCost");
                if (shippingNode != null)
                {
                    var shippingRaw = shippingNode.InnerText;
                    // Drops the word "shipping" so that, for example, "+$3.99 shipping" is stored
                    // as "+$3.99", leaving it for TotalPrice to strip further.
                    item.ShippingPrice = shippingRaw.Replace("shipping", string.Empty).Trim();
                }

                sold.Add(item);
            }

            SetResult(sold);
        }

        IEnumerable<HtmlNode> GetList(string html)
        {
            try
            {
                var htmlDoc = new HtmlDocument();
                htmlDoc.LoadHtml(html);

                // The first matching list is used; when there is none, or parsing throws, an empty
                // list is returned.
                var list = htmlDoc.QuerySelector("ul .srp-results .srp-list .clearfix");
                if (list != null)
                {
                    var rows = list.QuerySelectorAll("li .s-item .s-item__pl-on-bottom").ToList();
                    return rows;
                }
            }
            catch (Exception)
            {

            }

            return new List<HtmlNode>() { };
        }


        protected override void SetEmptyResult()
        {
            // Completes the pending request with an empty list rather than null.
            completionSource.TrySetResult(new List<EbaySoldItem>() { });
        }
    }

    public class EbaySoldItem
    {
        public string SoldDate { get; set; }
        public string SoldPrice { get; set; } = string.Empty;
        public string ShippingPrice { get; set; } = string.Empty;
        public string TotalPrice
        {
            get
            {
                // Strips "$" and "+" from both parts and parses them with en-US rules and only a
                // decimal point allowed. For example, "$12.50" and "+$3.99" give "$16.49". Text
                // such as "Free" or a value with a thousands comma fails to parse, and SoldPrice
                // is returned unchanged.
                var pr = SoldPrice.Replace("$", string.Empty).Replace("+",string.Empty).Trim();
                var sh = ShippingPrice.Replace("$", string.Empty).Replace("+",string.Empty).Trim();
                if(decimal.TryParse(pr,NumberStyles.AllowDecimalPoint,new CultureInfo("en-US"),out var prd) && decimal.TryParse(sh,NumberStyles.AllowDecimalPoint,new CultureInfo("en-US"), out var shd))
                {
                    var total = prd + shd;
                    return $"${total}";
                }
                return SoldPrice;
            }
        }
    }
}
