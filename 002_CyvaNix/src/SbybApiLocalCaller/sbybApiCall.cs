/*
 * Requests a buyback quote for one book identifier over HTTP and turns the XML reply into a
 * PriceQuote. GetOfferPrice builds the URL from a template, the identifier, the affiliate id and
 * the key. It fetches the raw body through CallWebApiGeneric, then reads quote/price and
 * quote/link from it. Any exception in fetching or parsing is caught and reported on the returned
 * PriceQuote rather than thrown. Callers share one object through Instance.
 */
using System;
using System.Xml;
using System.Globalization;
using RestSharp;
using BuyBackApiUpdateDbInterfaces.Types;


namespace SbybApiLocalCaller
{
    public class SbybApiCall
    {
        /// <summary>
        /// Evaluated on every access, so WithServerUrl runs each time a URL is built. Placeholders
        /// {0}, {1} and {2} take the identifier, the affiliate id and the key, in that order.
        /// </summary>
        private static string QuoteUrlTemplate =>
                      Interface.PreferenceClass.WithServerUrl("https://www.sellbackyourbook.com/API/getQuote.php?isbn={0}&afid={1}&key={2}");
        
        private const string ApiKey = "YOUR_API_KEY";
        private const string AffiliateID = "YOUR_AFFILIATE_ID";

        private static SbybApiCall sbybApiInstance;

        /// <summary>
        /// Created lazily on the first read and reused afterwards.
        /// </summary>
        public static SbybApiCall Instance
        {
            get
            {
                if (sbybApiInstance == null)
                    sbybApiInstance = new SbybApiCall();
                return sbybApiInstance;
            }
        }
       
        private RestClient WebApiClient { get; set; }

        public PriceQuote GetOfferPrice(string asin)
        {
            PriceQuote resultPriceQuote = new PriceQuote();
            resultPriceQuote.Price = 0.0m;

            // The asin argument is placed in the isbn slot of the query string unchanged.
            var webApiUrl = GetQuoteApiUrl(asin);
            string quoteResultContent = string.Empty;
            try
            {
                 quoteResultContent = CallWebApiGeneric<string>(webApiUrl);

                var xml_doc = new XmlDocument();
                // A null resolver stops LoadXml from fetching external DTDs or entities that the
                // reply refers to.
                xml_doc.XmlResolver = null;
                xml_doc.LoadXml(quoteResultContent);
                var priceNode = xml_doc.SelectSingleNode("quote/price");
                if (priceNode != null)
                {
                    decimal priceDouble = 0.0m;
                    // Invariant culture keeps '.' as the decimal point whatever the machine
                    // locale. An unparsable value leaves Price at 0, yet the quote below is still
                    // marked successful.
                    if (Decimal.TryParse(priceNode.InnerText, NumberStyles.Number, CultureInfo.InvariantCulture, out priceDouble))
                        resultPriceQuote.Price = priceDouble;

                    var linkNode = xml_doc.SelectSingleNode("quote/link");
                    if (linkNode != null)
                        resultPriceQuote.ItemUrl = linkNode.InnerText;

                    resultPriceQuote.IsSuccessful = true;
                }
                else
                {
                    // A well-formed reply without quote/price counts as a failed quote, not as an
                    // exception.
                    resultPriceQuote.IsSuccessful = false;
                }
            }
            catch (Exception ex)
            {
                resultPriceQuote.IsFailedWithException = true;
                // The raw response body is appended so the message shows what failed to parse. It
                // is empty when the request itself threw, because quoteResultContent is assigned
                // only after the call returns.
                resultPriceQuote.ExceptionMsg = ex.Message+ " "+quoteResultContent;
                resultPriceQuote.IsSuccessful = false;
            }

            return resultPriceQuote;
        }

        private string GetQuoteApiUrl(string isbn)
        {
            var apiUrl = string.Format(QuoteUrlTemplate, isbn, AffiliateID, ApiKey);
            return apiUrl;
        }
        private string CallWebApiGeneric<TResponse>(string webApiFullUrl)
        {
            // A new RestClient is built on every call and stored in WebApiClient. Only the
            // response Content is returned, so TResponse does not change what the caller gets.
            WebApiClient = new RestClient();

            var restRequest = new RestRequest(webApiFullUrl);

            IRestResponse<TResponse> restResponse = WebApiClient.Execute<TResponse>(restRequest);

           
            var content = restResponse.Content;
            return content;
            
        }
    }
}
