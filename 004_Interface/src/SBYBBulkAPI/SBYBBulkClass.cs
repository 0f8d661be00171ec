/*
 * Sends plain HTTP GET requests to a book buyback bulk API: one call prices an ISBN for an email
 * account, and another adds a scan id to that account's shipment. Each call builds its own
 * HttpClient, races the request against a 15-second delay and reads the XML body with
 * XmlSerializer into the small XmlRoot-mapped classes below. Outcomes come back as tuples holding
 * a success flag and a message, plus a Quote for pricing, instead of as exceptions.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Xml;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Microsoft.AppCenter.Analytics;
using System.Threading.Tasks;
using System.Threading;

namespace Interface.SBYBBulkAPI
{
	public class SBYBBulkClass
	{
		/// <summary>
		/// The property is re-evaluated on every read, so each request uses whatever
		/// PreferenceClass.WithServerUrl returns at that moment. Query parameters are appended
		/// straight after it with no separator added.
		/// </summary>
		private static string baseUrl => PreferenceClass.WithServerUrl("https://www.sellbackyourbook.com/API/bulkAPI.php?");
		/// <summary>
		/// Serves as the split delimiter for bodies that hold several XML documents back to back.
		/// It only matches a declaration written with exactly these double quotes and spacing.
		/// </summary>
		private const string xmlString = "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>";
		public static async Task<(bool, string, Quote)> SBYBBulkCheckAsync(string isbn, string email)
		{
            using (HttpClient httpClient = new HttpClient())
            {
                httpClient.Timeout = TimeSpan.FromSeconds(15);
                ConfigHttpClient(httpClient, baseUrl);
                // Only the email is escaped, and a null email is sent as an empty value. The isbn
                // is appended as given, so it must not contain characters such as & or spaces.
                string url = baseUrl + "isbn=" + isbn + "&emailAddress=" + Uri.EscapeDataString(email ?? string.Empty) + "&method=priceItem&autoAdd=false&displayScanId=true&version=Scoutly";
                try
                {
                    // The race caps the wait at 15 seconds whatever GetAsync does. When the delay
                    // finishes first, a TaskCanceledException is thrown so the catch below returns
                    // the timeout message.
                    var timeoutTask = Task.Delay(TimeSpan.FromSeconds(15));
                    var getTask = httpClient.GetAsync(url);
                    if (await Task.WhenAny(getTask, timeoutTask) == timeoutTask)
                    {
                        throw new TaskCanceledException();
                    }

                    // getTask is already complete here, so Result does not wait. If the request
                    // faulted or was canceled by the client Timeout, Result throws an
                    // AggregateException, which the general catch reports with its message.
                    HttpResponseMessage response = getTask.Result;
                    string errorStr = string.Empty;
                    if (response.IsSuccessStatusCode)
                    {
                        var responseContent = response.Content.ReadAsStringAsync().Result;

                        // For a body D<result>…</result>D<quote>…</quote>, where D is the
                        // declaration, Split yields two pieces. The loop then puts D back on each
                        // piece so every piece parses as its own document.
                        string[] xmls = responseContent.Split(xmlString, StringSplitOptions.RemoveEmptyEntries);
                        for (int i = 0; i < xmls.Length; ++i)
                        {
                            xmls[i] = xmlString + xmls[i];
                        }

                        // Pieces are checked in order, and the first one holding a result or quote
                        // tag decides the outcome. An error result ahead of a quote therefore
                        // returns the error, and the quote is ignored.
                        foreach (var xml in xmls)
                        {
                            if (xml.Contains("<result>"))
                            {
                                XmlSerializer serializer = new XmlSerializer(typeof(ErrorResult));
                                using (StringReader reader = new StringReader(xml))
                                {
                                    ErrorResult val = (ErrorResult)serializer.Deserialize(reader);
                                    errorStr = val.Error;
                                    return (false, errorStr, null);
                                }
                            }
                            else if (xml.Contains("<quote>"))
                            {
                                XmlSerializer serializer = new XmlSerializer(typeof(Quote));
                                using (StringReader reader = new StringReader(xml))
                                {
                                    // A price element that is not a decimal, including an empty
                                    // one, makes Deserialize throw InvalidOperationException,
                                    // which ends in the general catch.
                                    Quote quote = (Quote)serializer.Deserialize(reader);
                                    return (true, errorStr, quote);
                                }
                            }
                        }

                        errorStr = "Wrong XML format: " + responseContent;
                        return (false, errorStr, null);
                    }
                    else
                    {
                        // Handle error
                        errorStr = "SBYB_Bulk_Check_Error: " + response.StatusCode.ToString();
                        return (false, errorStr, null);
                    }
                }
                catch (TaskCanceledException)
                {
                    return (false, "SBYB Bulk Check Request timed out.", null);
                }   
                catch(Exception e)
                {
                    return (false, "SBYB Bulk Check Exception: " + e.Message, null);
                }
            }
        }

        /// <summary>
        /// No client Timeout is set here, so HttpClient's default applies and the 15-second race is
        /// what bounds the wait. scanId is appended without escaping.
        /// </summary>
        public static async Task<(bool, string)> AddSBYBBulkShipment(string email, string scanId)
		{
			using (HttpClient httpClient = new HttpClient())
			{
                ConfigHttpClient(httpClient, baseUrl);
				try
				{
                    string res;
                    string url = baseUrl + "emailAddress=" + Uri.EscapeDataString(email ?? string.Empty) + "&method=addScanIdToShipment&scanId=" + scanId;
                    var timeoutTask = Task.Delay(TimeSpan.FromSeconds(15));
                    var getTask = httpClient.GetAsync(url);
                    if (await Task.WhenAny(getTask, timeoutTask) == timeoutTask)
                    {
                        throw new TaskCanceledException();
                    }

                    HttpResponseMessage response = getTask.Result;
                    if (response.IsSuccessStatusCode)
					{
						var responseContent = response.Content.ReadAsStringAsync().Result;
						// Both result classes map the root element result, so either serializer
						// accepts any result document and the element that is filled in decides
						// the outcome. A reply with only an error element gives Success null and
						// falls through to the error attempt.
						XmlSerializer successSerializer = new XmlSerializer(typeof(SBYBBulkAddShipmentResultSuccess));
						XmlSerializer errorSerializer = new XmlSerializer(typeof(SBYBBulkAddShipmentResultError));

						// First, try to deserialize as success
						try
						{
							// Deserialize throws InvalidOperationException when the body is not
							// well-formed XML or its root is not result. That exception is
							// swallowed so the error attempt still runs.
							using (StringReader reader = new StringReader(responseContent))
							{
								var successResult = (SBYBBulkAddShipmentResultSuccess)successSerializer.Deserialize(reader);
								if (successResult.Success != null)
								{
									res = successResult.Success;
									return (true, res);
								}
							}
						}
						catch (InvalidOperationException)
						{
							// Not a success response, ignore and proceed to check for error response
						}

						// If not a success, try to deserialize as error
						try
						{
							using (StringReader reader = new StringReader(responseContent))
							{
								var errorResult = (SBYBBulkAddShipmentResultError)errorSerializer.Deserialize(reader);
								// If the result element has neither child, Error is null and the
								// method returns false with a null message.
								res = errorResult.Error;
								return (false, res);
							}
						}
						catch (InvalidOperationException)
						{
                            res = "SBYB Bulk Add Exception: The XML response is not a valid ResultSuccess or ResultError." + responseContent;
                            return (false, res);
						}
					}

					else
					{
						res = "SBYB_Bulk_Shipment_Error: " + response.StatusCode.ToString();
						return (false, res);
					}
				}
				catch (TaskCanceledException)
				{
					return (false, "SBYB Bulk Add Exception: timed out.");
				}
				catch (Exception e)
				{
					return (false, "SBYB Bulk Add Exception: " + e.Message);
				}
			}
		}

        /// <summary>
        /// Both callers run this before their try block, so an invalid base URL throws
        /// UriFormatException to the caller instead of becoming a failure tuple. Requests pass
        /// absolute URLs, so BaseAddress does not change where they go.
        /// </summary>
        private static void ConfigHttpClient(HttpClient client, string baseUrl)
        {
            client.BaseAddress = new Uri(baseUrl);
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(
                new MediaTypeWithQualityHeaderValue("application/json"));
        }

        private static String errorXml = "<?xml version='1.0' encoding='UTF-8' ?>\r\n" +
						   "                               <result>\r\n" +
						   "                                 <error>your account has not been approved for our bulk sales channel - please email bulk-desk@buyback.example</error>\r\n" +
						   "                               </result>\r\n" +
						   "                               <?xml version='1.0' encoding='UTF-8' ?>\r\n" +
						   "                               <quote>\r\n" +
						   "                                 <isbn>1070527718</isbn>\r\n" +
						   "                                 <price>0.00</price>\r\n" +
						   "                                 <link>https://www.sellbackyourbook.com/allbookstores.php?isbn=1070527718</link>\r\n" +
						   "                                 <displayprice></displayprice>\r\n" +
						   "                               </quote>";

	private static String successXml = "<?xml version=\"1.0\" encoding=\"UTF-8\" ?>\r\n" +
                                       "<quote>\r\n" +
                                       "<isbn>1070527718</isbn>\r\n" +
                                       "<price>0.12</price>\r\n" +
                                       "<link>https://www.sellbackyourbook.com/allbookstores.php?isbn=1070527718</link>\r\n" +
                                       "<displayprice>1</displayprice>\r\n" +
                                       "<scanId>HgN1GKTDsUiV%3A%3A839f5aed98bbbe9fc42f5b7b763dc656</scanId></quote>";
	}

    [XmlRoot("result")]
    public class ErrorResult
    {
        [XmlElement("error")]
        public string Error { get; set; }
    }

    [XmlRoot("quote")]
    public class Quote
    {
        [XmlElement("isbn")]
        public string ISBN { get; set; }

        /// <summary>
        /// XmlSerializer reads this as a decimal in XML number format, for example 0.12. Unlike
        /// DisplayPrice, an empty element cannot be read into it.
        /// </summary>
        [XmlElement("price")]
        public decimal Price { get; set; }  

        [XmlElement("link")]
        public string Link { get; set; }

        [XmlElement("displayprice")]
        public string DisplayPrice { get; set; }

        [XmlElement("scanId")]
        public string ScanId { get; set; }
    }

    [XmlRoot("result")]
    public class SBYBBulkAddShipmentResultSuccess
    {
        [XmlElement("success")]
        public string Success { get; set; }
    }

    [XmlRoot("result")]
    public class SBYBBulkAddShipmentResultError
    {
        [XmlElement("error")]
        public string Error { get; set; }
    }

}
