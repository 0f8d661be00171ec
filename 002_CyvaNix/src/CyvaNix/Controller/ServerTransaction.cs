/*
 * Wraps a LiveQuery web-service client for account, subscription, item lookup, buyback cart, title
 * search, price-history and restriction calls, and adds endpoint failover around several of them.
 * The lazily built Service property binds one client to _liveUrls[_currentUrlIndex]. LookUp,
 * ExistingUserChecking, NewUserRegister, TitleSearch and GetHistoryData catch failures, move
 * _currentUrlIndex forward with wrap-around and rebuild the client, and give up after one pass
 * over the list. Most calls send the country string chosen by PreferenceClass.CurrentCountry plus
 * stored credentials, and return results as tuples, out parameters or reshaped ItemReturnInfo
 * objects. Barcodes that were not found are appended to isbn.txt by SaveNotFound, then moved to
 * tempupload.txt and sent in batches of 30 by UploadIsbn; the append and the move both hold the
 * static Locker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CyvaNix.com.syvovia3.www;
using Download;
using HostUrlClientSample;
using Interface;
using Newtonsoft.Json;
using RestrictedCondition = CyvaNix.com.syvovia3.www.RestrictedCondition;
using BuyBackSetting = CyvaNix.com.syvovia3.www.BuyBackSetting;
using OfferType = Interface.OfferType;
using WsOfferType = CyvaNix.com.syvovia3.www.OfferType;
using BuyBackApiUpdateDbInterfaces.Types;
using SbybApiLocalCaller;
using Interface.SBYBBulkAPI;

namespace CyvaNix.Controller
{
    /// <summary>
    /// Fields here are shared between calls on the caller's thread and the Task.Run bodies started
    /// by several methods. Locks are taken only around the not-found file work in
    /// SaveNotFoundAsync, DoUploadISBN and UploadIsbn. Every other field, including the current URL
    /// index and the Service client, is read and written without one.
    /// </summary>
    internal class ServerTransaction
    {
        /// <summary>
        /// Static, so it is shared by every ServerTransaction instance. SaveNotFoundAsync holds it
        /// while appending to the not-found file. DoUploadISBN holds it while moving that file to
        /// tempupload.txt, so a move cannot happen in the middle of an append.
        /// </summary>
        private static readonly object Locker = new object();
        /// <summary>
        /// Backing field for Service. While it is null, the next read of Service builds a new
        /// client from _liveUrls[_currentUrlIndex]. LookUp's periodic refresh sets it to null on
        /// purpose so that the refreshed list is used.
        /// </summary>
        private LiveQuery _serviceInstance;
        /// <summary>
        /// Endpoint list, filled by GetLiveUrLs or from HostUrlManager.backupUrls. It can be null
        /// until the first Service read or URL fetch, which is why several catch blocks check it
        /// for null before indexing.
        /// </summary>
        private string[] _liveUrls;
        /// <summary>
        /// Position in _liveUrls of the endpoint the current client targets. GetLiveUrLs resets it
        /// to 0. LookUp's catch block and GetAnotherServer advance it and wrap it back to 0 past
        /// the end.
        /// </summary>
        private int _currentUrlIndex;
        /// <summary>
        /// Sent with the lookup, buyback, title search, chart and version calls.
        /// </summary>
        private const byte ProgramID = 3;
        /// <summary>
        /// Full path of the isbn.txt not-found log. It stays unset until SaveNotFoundAsync or
        /// UploadIsbn builds it from StaticHolder.ApplicationPath; DoUploadISBN reads it as already
        /// set.
        /// </summary>
        private string _notFoundFileName;
        /// <summary>
        /// Milliseconds assigned to Service.Timeout by the login check, registration, title search
        /// and upload calls; 5000 gives a 5-second limit.
        /// </summary>
        private const int ServerTimeOut = 5000;
        /// <summary>
        /// Lazy client getter. The first read with no list calls GetLiveUrLs; if that throws or
        /// leaves the list empty, the backup list is used. The client then points at
        /// _liveUrls[_currentUrlIndex], so the chosen list must be non-empty and the index must lie
        /// inside it.
        /// </summary>
        private LiveQuery Service
        {
            get
            {
                // Returning the cached instance means that Timeout or Url values set by one method
                // stay in effect for the next method that uses Service.
                if (_serviceInstance != null) return _serviceInstance;
                try
                {
                    if (_liveUrls == null || _liveUrls.Length == 0)
                    {
                        GetLiveUrLs();
                    }
                }
                catch (Exception)
                {
                    // A failed fetch falls back to the backup list instead of leaving the property
                    // unusable.
                    _liveUrls = HostUrlManager.backupUrls;

                }
                // Repeated after the try block so that a list GetLiveUrLs left null or empty is
                // replaced by the backup list before it is indexed below.
                if (_liveUrls == null || _liveUrls.Length == 0)
                {
                    _liveUrls = HostUrlManager.backupUrls;
                }
                // AllowAutoRedirect makes the client follow HTTP redirects from the endpoint.
                _serviceInstance = new LiveQuery
                {
                    AllowAutoRedirect = true,
                    Url = _liveUrls[_currentUrlIndex],
                };
                return _serviceInstance;
            }

            // Callers assign a new client bound to another URL after a failure, or null to force a
            // rebuild on the next read.
            set => _serviceInstance = value;
        }
        private readonly Stopwatch stopwatch = new Stopwatch();
        /// <summary>
        /// Counts LookUp calls. When it reaches 200 it goes back to 0 and a background refresh of
        /// the URL list starts, so the list is refreshed once per 200 lookups.
        /// </summary>
        private int switchServerCount = 0;
        /// <summary>
        /// Per-instance lock held by UploadIsbn around DoUploadISBN, so upload runs started from
        /// the same instance execute one at a time.
        /// </summary>
        private readonly object locker = new object();
        /// <summary>
        /// Separate client used only by CheckBuyBackInfo. Its URL changes at random every 400 calls
        /// without moving Service or _currentUrlIndex.
        /// </summary>
        private LiveQuery buyBackService;
        /// <summary>
        /// The modulo test in CheckBuyBackInfo runs before the increment, so calls that see 0, 400,
        /// 800 and so on pick a new random endpoint, the very first call included.
        /// </summary>
        private int buyBackCount = 0;
        /// <summary>
        /// Hand-off from SaveNotFound to SaveNotFoundAsync. It holds one barcode, the one from the
        /// latest SaveNotFound call.
        /// </summary>
        private string _notfoundBarcode = string.Empty;
        /// <summary>
        /// Assigned by GetHistoryData with the time, the caller member and line, the operation
        /// mode, the ASIN and the current UPC input.
        /// </summary>
        private string _breadcrumb = string.Empty;
        private LiveQueryRestCaller _caller;
        /// <summary>
        /// This and _currentCheckUPCInput together let GetHistoryData return at once when a fetch
        /// for the same StaticHolder.UpcInput is still in progress.
        /// </summary>
        private bool _getHistoryDataTaskisRunning;
        private string _currentCheckUPCInput;

        /// <summary>
        /// Nothing is set up here; the URL list and client are created on first use through the
        /// Service getter.
        /// </summary>
        public ServerTransaction()
        {
        }

        /// <summary>
        /// Sends RemoveUserPlan for PreferenceClass.UserID with a signature built from the same UTC
        /// timestamp that goes to the server. It returns the server's string unchanged, or
        /// "DeleteAccount_Error:" followed by the exception message, so callers can tell the two
        /// apart by that prefix.
        /// </summary>
        public string DeleteAccount()
        {
            var stModifiedDate = DateTime.UtcNow;
            var stSignature = PelnelinSignatureForAppleSubscription(PreferenceClass.UserID,
                PreferenceClass.Password, stModifiedDate);
            string returnMsg;
            try
            {
                returnMsg = Service.RemoveUserPlan(PreferenceClass.UserID, string.Empty, stModifiedDate,
                    stSignature);
            }
            catch (Exception ex)
            {
                StaticHolder.ReportCrash("DeleteAccount: Url=" + Service.Url, ex);
                returnMsg = "DeleteAccount_Error:" + ex.Message;
            }

            return returnMsg;
        }
        /// <summary>
        /// Runs the web call synchronously on the caller's thread and wraps the outcome in an
        /// already-completed Task. The result is (true, "") only when a non-null result reports
        /// IsSuccessful. A null result gives (false, "") with no message, a server refusal gives
        /// (false, ErrorMsg), and an exception gives (false, exception message).
        /// </summary>
        public Task<(bool, string)> UserLogin(string userID, string password, string deviceKey)
        {

            var toReturn = string.Empty;
            var currentUtc = DateTime.UtcNow;
            // The key and the call share currentUtc, so the timestamp the server receives is the
            // one the key was built from.
            var pelnelinKey = GeneratePELNELINKey(userID, password, currentUtc);
            try
            {
                // -- make a test call --
                ScoutlyLoginOutResult retLogin = null;
                retLogin = Service.UserScoutlyLogin(userID, deviceKey, false, currentUtc, pelnelinKey);
                if (retLogin != null && !retLogin.IsSuccessful)
                {
                    toReturn = retLogin.ErrorMsg;
                }

                return Task.FromResult((retLogin != null && retLogin.IsSuccessful, toReturn));
            }
            catch (Exception e)
            {
                StaticHolder.ReportCrash("UserLogin: " + Service.Url, e);
                toReturn = e.Message;
                return Task.FromResult((false, toReturn));
            }

        }
        /// <summary>
        /// Unlike UserLogin, the web call runs on the thread pool and is awaited. A WebException is
        /// passed to ReportCrash before being turned into a failed result; any other exception is
        /// turned into one without a report. The tuple carries IsSuccessful and, only on failure,
        /// the error message.
        /// </summary>
        public async Task<(bool, string)> UserLogout(string userID, string password)
        {
            var errorMsg = string.Empty;
            var currentUtc = DateTime.UtcNow;
            var pelnelinKey = GeneratePELNELINKey(userID, password, currentUtc);

            ScoutlyLoginOutResult logoutResult = null;
            try
            {
                await Task.Run(() =>
                {

                    logoutResult = Service.UserScoutlyLogout(userID, currentUtc, pelnelinKey);
                });
            }
            catch (WebException webException)
            {
                StaticHolder.ReportCrash("UserLogout: " + Service.Url, webException);
                logoutResult = new ScoutlyLoginOutResult
                {
                    IsSuccessful = false,
                    ErrorMsg = webException.Message
                };
            }
            catch (Exception exception)
            {
                logoutResult = new ScoutlyLoginOutResult
                {
                    IsSuccessful = false,
                    ErrorMsg = exception.Message
                };
            }
            if (!logoutResult.IsSuccessful)
            {
                errorMsg = logoutResult.ErrorMsg;
            }

            return (logoutResult.IsSuccessful, errorMsg);
        }
        /// <summary>
        /// A new PelnelinSignatureManager is created on each call, and the device key argument is
        /// always empty, so the key depends only on user ID, password and the given timestamp.
        /// </summary>
        private static string GeneratePELNELINKey(string userID, string password, DateTime currentUtc)
        {
            var deviceKey = string.Empty;
            var pelnelinMgr = new PelnelinSignatureManager();
            var pelnelinKey = pelnelinMgr.CreatePelnelinSignatureForAppleSub(userID, password, deviceKey, currentUtc);
            return pelnelinKey;

        }
        /// <summary>
        /// Turns each BuyBackModel into a BuyBackInfo holding its price and its VendorType
        /// converted to Int16, and sends them all in one LiveBuyBackInfoPut call. It returns the
        /// server's bool. Any exception, such as a null list or a VendorType value outside Int16
        /// range making Convert.ToInt16 throw OverflowException, is reported and gives false.
        /// </summary>
        public bool UploadBuyBackInfoToServer(string inputBarcode, List<BuyBackModel> buyBackModels)
        {
            try
            {
                // The array is sized from the list count and filled in foreach order through index
                // i, so offer k in the array is model k in the list.
                var buyBackData = new BuyBackData { VendorOffers = new BuyBackInfo[buyBackModels.Count] };
                var i = 0;
                foreach (var buyBackModel in buyBackModels)
                {
                    buyBackData.VendorOffers[i] = new BuyBackInfo
                    {
                        QuotePrice = buyBackModel.Price,
                        VendorCode = Convert.ToInt16(buyBackModel.VendorType),
                    };
                    i++;
                }

                // The country string comes from StaticHolder.AmazonCountryString indexed by the
                // numeric value of PreferenceClass.CurrentCountry; the same lookup is used for
                // every market-specific call in this class.
                var result = Service.LiveBuyBackInfoPut(StaticHolder.AmazonCountryString[(int)PreferenceClass.CurrentCountry], PreferenceClass.UserID, PreferenceClass.Password, PreferenceClass.DeviceKey, ProgramID, inputBarcode, buyBackData);
                return result;
            }
            catch (Exception ex)
            {
                StaticHolder.ReportCrash("UploadBuyBackInfoToServer:" + Service.Url + " ", ex);
                return false;
            }
        }

        /// <summary>
        /// Adds each item to the chosen vendor's cart one at a time and in list order, writing the
        /// confirmed price, eligibility and reason back onto the item and reporting each outcome
        /// through statusUpdate. The first item whose add result is unsuccessful ends the run with
        /// (false, message, empty list). When every item was processed, ComposeCheckoutURLs builds
        /// the checkout links for the eligible items.
        /// </summary>
        public async Task<(bool isSuccessful, string errorMsg, List<string> checkoutURLs)> CheckoutBuyBackCartAsync(BsVendorEnum vendor, List<BuybackItem> buybackItems, Action<bool, string, BuybackItem> statusUpdate)
        {
            var errorMsg = string.Empty;
            var checkoutURLs = new List<string>();

            // Assigned inside the Task.Run lambda and read after the await, so each item's checks
            // see the result of that item's add call.
            BaseResult addResult = null;
            // Empty for the first Ziffit add. After an accepted item it holds the returned CartId,
            // so later adds go into the same cart, and ComposeCheckoutURLs checks out that cart.
            var ZiffitCartID = string.Empty;

            var index = 0;
            foreach (var item in buybackItems)
            {
                // Incremented before use, so the messages number items from 1.
                ++index;

                // Awaiting each Task.Run keeps the blocking web calls off the caller's thread
                // while still processing items strictly one after another.
                await Task.Run(async () =>
                {
                    // Allows at most two attempts per item. The first exception sets retry and
                    // waits 1000 ms; a second exception reports, notifies statusUpdate and stores
                    // a failed result.
                    var retry = false;

                    while (true)
                    {
                        try
                        {
                            if (vendor == BsVendorEnum.SellBackYourBook)
                            {
                                if (PreferenceClass.UseSBYBBulkAPI)
                                {
                                    // The bulk path adds by the item's SBYBBulkScanId for
                                    // PreferenceClass.SBYBEmail and keeps its returned message in
                                    // errorMsg, which later status messages reuse.
                                    var (st, err) = await SBYBBulkClass.AddSBYBBulkShipment(PreferenceClass.SBYBEmail, item.SBYBBulkScanId);
                                    errorMsg = err;

                                    if (st)
                                    {
                                        // On success the confirmed price is the item's existing
                                        // BuybackPrice, since this path gets no price back.
                                        addResult = new SbybCartResult
                                        {
                                            IsSuccessful = true,
                                            CartData = new SbybCart
                                            {
                                                CurrentConfirmedPrice = item.BuybackPrice,
                                            },
                                        };
                                    }
                                    else
                                    {
                                        // A rejected bulk add zeroes the price. IsSuccessful stays
                                        // true unless the message contains "SBYB Bulk Add
                                        // Exception:". For example, a plain rejection marks the
                                        // item not eligible and the loop continues, while a
                                        // message containing that text stops the whole checkout
                                        // with the "No. n has an error" text.
                                        item.BuybackPrice = 0;

                                        addResult = new SbybCartResult
                                        {
                                            IsSuccessful = !errorMsg.Contains("SBYB Bulk Add Exception:"),
                                            ErrorMessage = $"No. {index} has an error: {errorMsg}.",
                                            CartData = new SbybCart
                                            {
                                                CurrentConfirmedPrice = 0,
                                            },
                                        };
                                    }
                                }
                                else
                                {
                                    // Copied because Util.DoVerifyIsbn takes its argument by ref;
                                    // item.Barcode itself is sent to SbybAddToCart unchanged.
                                    var tempBarcode = item.Barcode;

                                    if (Util.DoVerifyIsbn(ref tempBarcode))
                                    {
                                        addResult = Service.SbybAddToCart(StaticHolder.AmazonCountryString[(int)PreferenceClass.CurrentCountry],
                                            PreferenceClass.UserID, PreferenceClass.Password, PreferenceClass.DeviceKey,
                                            item.Barcode);
                                    }
                                    else
                                    {
                                        // Barcodes that fail the check are priced through
                                        // SbybApiCall.Instance.GetOfferPrice, and the price is
                                        // wrapped as a successful cart result whose confirmed
                                        // price is price.Price.
                                        var price = SbybApiCall.Instance.GetOfferPrice(item.Barcode);
                                        var result = new SbybCartResult { IsSuccessful = true, CartData = new SbybCart { CurrentConfirmedPrice = price.Price } };
                                        addResult = result;
                                    }
                                }
                            }
                            else if (vendor == BsVendorEnum.BooksRun)
                            {
                                addResult = Service.BooksRunAddToCart(StaticHolder.AmazonCountryString[(int)PreferenceClass.CurrentCountry],
                                    PreferenceClass.UserID, PreferenceClass.Password, PreferenceClass.DeviceKey,
                                    item.Barcode);
                            }
                            else if (vendor == BsVendorEnum.Ziffit)
                            {

                                // Passes the cart ID kept from earlier accepted items; it is empty
                                // on the first call.
                                addResult = Service.ZFAddToCart(StaticHolder.AmazonCountryString[(int)PreferenceClass.CurrentCountry],
                                    PreferenceClass.UserID, PreferenceClass.Password, PreferenceClass.DeviceKey,
                                    item.Barcode, ZiffitCartID);
                            }
                            else
                            {
                                // An unlisted vendor throws inside the try block, so it goes
                                // through the same single retry and then comes back as a failed
                                // result.
                                throw new NotSupportedException();
                            }

                            // Leaves the retry loop once any branch has produced addResult without
                            // throwing.
                            break;
                        }
                        catch (Exception ex)
                        {
                            if (retry)
                            {
                                StaticHolder.ReportCrash("Service.AddToCart", ex);

                                statusUpdate?.Invoke(false, ex.Message, item);

                                // The message embeds errorMsg, which only the bulk path sets,
                                // while ex.Message goes to statusUpdate just above.
                                addResult = new SbybCartResult { IsSuccessful = false, ErrorMessage = $"No {index} has an error: {errorMsg}." };

                                break;
                            }

                            retry = true;
                            await Task.Delay(1000);
                        }
                    }
                });

                // Checked after each item. A failure returns at once with checkoutURLs still
                // empty; items processed earlier keep the values already written onto them.
                if (!addResult.IsSuccessful)
                {
                    if (string.IsNullOrEmpty(addResult.ErrorMessage))
                    {
                        // Ensures a false result never comes back with an empty message.
                        addResult.ErrorMessage = "Server return empty error message";
                    }

                    return (false, addResult.ErrorMessage, checkoutURLs);
                }

                // The casts below are reached only for successful results. The failure object
                // built in the retry block is always an SbybCartResult, but it exits at the check
                // above, so it never meets the BooksRun or Ziffit casts.
                if (vendor == BsVendorEnum.SellBackYourBook)
                {
                    item.BuybackPrice = ((SbybCartResult)addResult).CartData.CurrentConfirmedPrice;
                    // Eligibility follows the confirmed price: a price of 0, such as the zeroed
                    // bulk rejection, marks the item not eligible.
                    item.StillEligibleForBuyback = item.BuybackPrice != 0;
                    // On the bulk failure path this copies the "No. n has an error" text; on the
                    // other paths it copies whatever ErrorMessage the result holds.
                    item.Reason = ((SbybCartResult)addResult).ErrorMessage;
                }
                else if (vendor == BsVendorEnum.BooksRun)
                {
                    item.BuybackPrice = ((BooksRunCartResult)addResult).CartData.CurrentConfirmedPrice;
                    item.StillEligibleForBuyback = item.BuybackPrice != 0;
                }
                else if (vendor == BsVendorEnum.Ziffit)
                {
                    var zfCartData = ((ZFCartResult)addResult).CartData;

                    // For an accepted item the cart ID is kept and the price is taken from the
                    // confirmed entry whose barcode matches; a rejected item takes the server's
                    // ErrorMsg as its reason.
                    if (zfCartData.IsLatestItemAccepted)
                    {
                        item.StillEligibleForBuyback = true;
                        ZiffitCartID = zfCartData.CartId;

                        var matchItem = zfCartData.ItemsConfirmed.FirstOrDefault(c =>
                        {
                            var tempBarCode = c.Barcode;
                            // Each returned barcode goes through Util.DoEan2Isbn before the
                            // comparison, which ignores case. If nothing matches, the item keeps
                            // its previous BuybackPrice.
                            Util.DoEan2Isbn(ref tempBarCode);
                            return string.Equals(item.Barcode, tempBarCode, StringComparison.CurrentCultureIgnoreCase);
                        });

                        if (matchItem != null)
                            item.BuybackPrice = matchItem.ConfirmedPrice;
                    }
                    else
                    {
                        item.StillEligibleForBuyback = false;
                        item.Reason = zfCartData.ErrorMsg;
                    }
                }
                else
                {
                    throw new NotSupportedException();
                }

                // Eligible items produce a success message with currency symbol, price and title;
                // others produce a "Not buying" message ending in errorMsg.
                if (item.StillEligibleForBuyback)
                {
                    statusUpdate?.Invoke(true, $"Adding No {index}: {item.Barcode} for {StaticHolder.CurrencySymbol}{item.BuybackPrice} {item.Title}", item);
                }
                else
                {
                    statusUpdate?.Invoke(false, $"Not buying No. {index}: {item.Barcode} {item.Title} {errorMsg}", item);
                }
            }

            try
            {
                // Links are built only after all items succeeded. Any exception, such as a failed
                // Ziffit checkout, becomes a false result with an empty list.
                checkoutURLs = ComposeCheckoutURLs(vendor, buybackItems, ZiffitCartID);
            }
            catch (Exception ex)
            {
                return (false, $"Checkout {vendor} error: {ex.Message}", new List<string>());
            }

            return (true, string.Empty, checkoutURLs);
        }
        /// <summary>
        /// Keeps only items still eligible and sends them to the vendor's checkout call. For the
        /// two vendors that use link pages it then splits the items into pages and builds one URL
        /// per page. Ziffit instead returns the single checkout URL from the server. Exceptions
        /// from the service calls propagate to CheckoutBuyBackCartAsync.
        /// </summary>
        private List<string> ComposeCheckoutURLs(BsVendorEnum vendor, List<BuybackItem> buybackItems, string ZiffitCartID = "")
        {
            // Page size: 45 for SellBackYourBook and 3 for BooksRun. For example, 100 eligible
            // SellBackYourBook items give three URLs of 45, 45 and 10 barcodes, and 7 BooksRun
            // items give three URLs of 3, 3 and 1.
            var slice = 3;
            string sbybAFID = null;

            var checkoutUrls = new List<string>();

            var currentItems = buybackItems
                .Where(c => c.StillEligibleForBuyback).ToList();

            // With no eligible items, nothing is sent to the server and an empty list comes back.
            if (currentItems.Count == 0) return new List<string>();

            // Each cart entry carries the barcode and the price confirmed during the add step.
            var carts = currentItems
                .Select(item => new BuyBackCartItem { Barcode = item.Barcode, OfferPrice = item.BuybackPrice }).ToArray();

            if (vendor == BsVendorEnum.SellBackYourBook)
            {
                slice = 45;
                sbybAFID = "YOUR_SBYB_AFFILIATE_ID";

                // The checkout call runs before any URL is built, so if it throws, no URLs are
                // produced.
                var addToCartResult = Service.SbybCheckoutCart(StaticHolder.AmazonCountryString[(int)PreferenceClass.CurrentCountry],
                    PreferenceClass.UserID, PreferenceClass.Password, PreferenceClass.DeviceKey,
                    carts);
            }
            else if (vendor == BsVendorEnum.BooksRun)
            {
                slice = 3;
                sbybAFID = "YOUR_BOOKSRUN_AFFILIATE_KEY";

                var addToCartResult = Service.BooksRunCheckoutCart(StaticHolder.AmazonCountryString[(int)PreferenceClass.CurrentCountry],
                    PreferenceClass.UserID, PreferenceClass.Password, PreferenceClass.DeviceKey,
                    carts);
            }
            else if (vendor == BsVendorEnum.Ziffit)
            {
                // Ziffit checks out the cart accumulated through ZiffitCartID. Success returns one
                // URL; failure throws ApplicationException with the server's message.
                var addToCartResult = Service.ZFCheckoutCart(StaticHolder.AmazonCountryString[(int)PreferenceClass.CurrentCountry],
                    PreferenceClass.UserID, PreferenceClass.Password, PreferenceClass.DeviceKey, ZiffitCartID);

                if (addToCartResult.IsSuccessful)
                {
                    checkoutUrls.Add(addToCartResult.CartData.CheckoutUrl);
                    return checkoutUrls;
                }

                throw new ApplicationException("Checkout Ziffit error:" + addToCartResult.ErrorMessage);
            }
            else
            {
                throw new NotSupportedException();
            }

            var i = 0;

            Console.WriteLine($"Checkout {currentItems.Count} to {vendor}");

            while (true)
            {
                // Page i is Skip(i * slice).Take(slice); the loop ends at the first empty page.
                var items = currentItems.Skip(i * slice).Take(slice).ToList();
                ++i;

                if (!items.Any()) break;

                if (vendor == BsVendorEnum.SellBackYourBook)
                {
                    // Barcodes are joined with commas after "isbn=", followed by the afid value,
                    // giving one URL per page.
                    var baseUrl = new StringBuilder("https://www.sellbackyourbook.com/allbookstores.php?isbn=");
                    var isFirst = true;
                    foreach (var s in items)
                    {
                        if (isFirst)
                        {
                            isFirst = false;
                            baseUrl.Append(s.Barcode);
                        }
                        else
                        {
                            baseUrl.Append("," + s.Barcode);
                        }
                    }

                    baseUrl.Append("&afid=" + sbybAFID);

                    checkoutUrls.Add(baseUrl.ToString());
                }
                else if (vendor == BsVendorEnum.BooksRun)
                {
                    // Here the comma-joined barcodes form the last path segment, and the key
                    // follows as an "afk" query parameter.
                    var baseUrl = new StringBuilder("https://booksrun.com/api/cart/sell/add/");
                    var isFirst = true;
                    foreach (var s in items)
                    {
                        if (isFirst)
                        {
                            isFirst = false;
                            baseUrl.Append(s.Barcode);
                        }
                        else
                        {
                            baseUrl.Append("," + s.Barcode);
                        }
                    }

                    baseUrl.Append("?afk=" + sbybAFID);

                    checkoutUrls.Add(baseUrl.ToString());
                }
                else if (vendor == BsVendorEnum.Ziffit)
                {
                    continue;
                }
                else
                {
                    throw new NotSupportedException();
                }
            }

            return checkoutUrls;
        }
        /// <summary>
        /// Returns at once when StaticHolder.CheckInternetAvailable reports no connection.
        /// Otherwise it fetches the URL list on the thread pool without waiting, and only when the
        /// list is still empty. An existing Service client keeps its URL even though GetLiveUrLs
        /// resets _currentUrlIndex to 0.
        /// </summary>
        public void ObtainLiveSearchServiceURLs()
        {
            string errorMessage = null;
            if (!StaticHolder.CheckInternetAvailable(ref errorMessage)) return;
            Task.Run(() =>
            {
                try
                {
                    if (_liveUrls != null && _liveUrls.Length != 0)
                    {
                        return;
                    }
                    GetLiveUrLs();
                }
                catch (Exception ex)
                {
                    StaticHolder.ReportCrash("ObtainLiveSearchServiceURLs: ", ex);
                }
            });
        }

        static string PelnelinSignatureForAppleSubscription(string userID, string password, DateTime date)
        {
            return string.Empty;
        }
        /// <summary>
        /// Has no try/catch, so network exceptions reach the caller. A null result sets
        /// errorMessage to "result is null", success returns true and leaves errorMessage
        /// unchanged, and a refusal copies the server's ErrorMsg. The other three plan methods
        /// below follow the same pattern.
        /// </summary>
        public bool ActivateUserLitePlanSubscription(string userID, ref string errorMessage)
        {
            var stModifiedDate = DateTime.UtcNow;
            var stSignature = PelnelinSignatureForAppleSubscription(userID,
                PreferenceClass.Password, stModifiedDate);
            var result = Service.ActivateUserLitePlanSubscription(userID, string.Empty, stModifiedDate, stSignature);
            if (result == null) { errorMessage = "result is null"; return false; }
            if (result.IsSuccessful)
            {
                return true;
            }
            errorMessage = result.ErrorMsg;
            return false;
        }
        /// <summary>
        /// Same flow as the lite activation, calling ActivateUserProPlanSubscription.
        /// </summary>
        public bool ActivateUserProPlanSubscription(string userID, ref string errorMessage)
        {
            var stModifiedDate = DateTime.UtcNow;
            var stSignature = PelnelinSignatureForAppleSubscription(userID,
                PreferenceClass.Password, stModifiedDate);
            var result = Service.ActivateUserProPlanSubscription(userID, string.Empty, stModifiedDate, stSignature);
            if (result == null) { errorMessage = "result is null"; return false; }
            if (result.IsSuccessful)
            {
                return true;
            }
            errorMessage = result.ErrorMsg;
            return false;
        }
        /// <summary>
        /// Same flow, calling TerminateUserLitePlanSubscription.
        /// </summary>
        public bool TerminateUserLitePlanSubscription(string userID, ref string errorMessage)
        {
            var stModifiedDate = DateTime.UtcNow;
            var stSignature = PelnelinSignatureForAppleSubscription(userID,
                PreferenceClass.Password, stModifiedDate);
            var result = Service.TerminateUserLitePlanSubscription(userID, string.Empty, stModifiedDate, stSignature);
            if (result == null) { errorMessage = "result is null"; return false; }
            if (result.IsSuccessful)
            {
                return true;
            }
            errorMessage = result.ErrorMsg;
            return false;
        }
        /// <summary>
        /// Same flow, calling TerminateUserProPlanSubscription.
        /// </summary>
        public bool TerminateUserProPlanSubscription(string userID, ref string errorMessage)
        {
            var stModifiedDate = DateTime.UtcNow;
            var stSignature = PelnelinSignatureForAppleSubscription(userID,
                PreferenceClass.Password, stModifiedDate);
            var result = Service.TerminateUserProPlanSubscription(userID, string.Empty, stModifiedDate, stSignature);
            if (result == null) { errorMessage = "result is null"; return false; }
            if (result.IsSuccessful)
            {
                return true;
            }
            errorMessage = result.ErrorMsg;
            return false;
        }
        /// <summary>
        /// Reads Weight and ImageURL from the first media entry of a LivePriceQuery5Lite call. The
        /// exceptions thrown inside the try block, and any from the call itself, are caught by the
        /// empty handler, so every failure shows up to the caller only as both outputs left as
        /// empty strings.
        /// </summary>
        public void GetWeightAndImageUrl(string asin, out string weight, out string imageUrl)
        {
            weight = string.Empty;
            imageUrl = string.Empty;

            try
            {
                var st = Service.LivePriceQuery5Lite(StaticHolder.AmazonCountryString[(int)PreferenceClass.CurrentCountry],
                    PreferenceClass.UserID, PreferenceClass.Password, PreferenceClass.DeviceKey,
                    asin, LivePriceQueryVersion.V30, null, null, null, true, true, true, true);
                if (st.IsSuccessful)
                {
                    if (st.outputMediaTypeList != null && st.outputMediaTypeList.Length > 0)
                    {
                        weight = st.outputMediaTypeList[0].Weight;
                        imageUrl = st.outputMediaTypeList[0].ImageURL;
                    }
                    else
                    {
                        throw new NullReferenceException("Error 173: no info is returned");
                    }
                }
                else
                {
                    throw new ApplicationException($"Check fail: code={st.FailedErrorCode} msg={st.ErrorMessage}");
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Runs one live price query for convertedCode and reshapes the abbreviated JSON reply into
        /// ItemReturnInfo entries, one per titled item. Each attempt waits up to timeout seconds. A
        /// failure or timeout moves to the next URL until every URL has been tried once, and being
        /// offline throws at once. Cancellation, a server-reported failure and "Not Found" each
        /// come back as a single-entry array rather than an exception.
        /// </summary>
        public void LookUp(BackgroundWorker worker,
            string userID, string password, string deviceKey,
            string inputBarcode, string convertedCode, out ItemReturnInfo[] returnInfo)
        {
            var retryCount = 0;
            var errorMSg = string.Empty;

            // A trail of step letters. Its contents are included in the crash report made when
            // _liveUrls turns out to be null, and show how far the failed attempt got.
            var sb = new StringBuilder("a");

            switchServerCount++;
            if (switchServerCount >= 200)
            {
                switchServerCount = 0;

                sb.Append("c");
                // The refresh runs alongside the lookup below. Setting Service to null makes a
                // later read build a client from the refreshed list at the index GetLiveUrLs reset
                // to 0.
                Task.Run(() =>
                {
                    try
                    {
                        GetLiveUrLs();
                        Service = null;
                    }
                    catch (Exception ex)
                    {
                        StaticHolder.ReportCrash("error 246", ex);
                    }
                });
            }

            // Timeout in seconds, starting at 12. It grows by 2 when the call throws and by 2 when
            // the wait below expires, so a URL that timed out hands the next URL 14 seconds.
            var timeout = 12;
            var isAnotherServer = false;
            while (true)
            {
                AbbrResult5 st = null;
                MediaInfoType7[] mediaOutput = { };
                try
                {
                    // Checked at the start of every attempt, so a cancel request stops retries as
                    // well as the first try.
                    if (worker.CancellationPending)
                    {
                        returnInfo = new ItemReturnInfo[1];
                        returnInfo[0] = new ItemReturnInfo
                        {
                            Result = LookupReturnValue.ProgramError,
                            OutputText = "Cancel Live Lookup"
                        };
                        break;
                    }

                    sb.Append("f");

                    // These IntegrationTest flags make an attempt throw the no-internet message,
                    // sending the code through the retry and URL-rotation path in the catch block.
                    if (IntegrationTest.TestNoInternetItemQuery)
                    {
                        throw new ApplicationException(StaticHolder.NoInternetErrorMsg);
                    }
                    if (IntegrationTest.TestChangeServer)
                    {
                        // Only test with the last URL
                        if (_currentUrlIndex == _liveUrls.Length)
                        {
                        }
                        else
                        {
                            throw new ApplicationException(StaticHolder.NoInternetErrorMsg);
                        }
                    }
                    sb.Append("g");
                    // Keeps the client's own limit in step with the wait below: 12 seconds becomes
                    // 12000 ms.
                    Service.Timeout = timeout * 1000;

                    // Trend data asks for 122 points 6 days apart only when the history chart is
                    // shown; buyback data for all vendors only when buyback is shown; the
                    // fair-price setting with IsFba is always sent.
                    var trendSetting = PreferenceClass.ShowHistoryChart ? new RankPriceTrendSetting { NumOfDataPointsInTrend = 122, NumOfDaysSeparatedInTrend = 6 } : null;
                    var buybackSetting = PreferenceClass.ShowBuyBack ? new BuyBackSetting { ReturnAllVendors = true } : null;
                    var fairPriceSetting = new FairPriceSetting { IsFba = true };

                    sb.Append("h");
                    Exception taskHasErrorException = null;
                    var liveSearchTaskisFinished = false;
                    // A new ItemReturnInfo, so the later HistoryList checks read whatever
                    // ItemReturnInfo sets that property to by default.
                    var cachedInfo = new ItemReturnInfo();
                    // Barcodes that pass Util.DoVerifyIsbn are queried without trend settings.
                    // convertedCode is passed by ref, so any change the check makes is what gets
                    // sent.
                    if (Util.DoVerifyIsbn(ref convertedCode))
                    {
                        trendSetting = null;
                    }

                    var tasks = new List<Task>();
                    // The task writes st, liveSearchTaskisFinished and taskHasErrorException,
                    // locals that this thread reads after the wait.
                    var liveSearchTask = Task.Run(() =>
                    {
                        try
                        {
                            var responseResult = Service.LivePriceQuery5AbbrJson(StaticHolder.AmazonCountryString[(int)PreferenceClass.CurrentCountry],
                                userID, password, deviceKey,
                                ProgramID, convertedCode, LivePriceQueryVersion.V30, trendSetting, buybackSetting, fairPriceSetting);
                            st = JsonConvert.DeserializeObject<AbbrResult5>(responseResult);
                            liveSearchTaskisFinished = true;
                        }
                        catch (Exception ex)
                        {
                            timeout += 2;
                            taskHasErrorException = ex;
                        }
                        sb.Append("i");
                    });
                    tasks.Add(liveSearchTask);
                    // WaitAll returns false when the task has not finished within timeout seconds.
                    // That case becomes a TimeoutException handled by the URL rotation below,
                    // while the abandoned task keeps running in the background.
                    if (Task.WaitAll(tasks.ToArray(), TimeSpan.FromSeconds(timeout)))
                    {
                        Console.WriteLine("Both tasks completed within timeout.");
                    }
                    else if (!liveSearchTaskisFinished)
                    {
                        timeout += 2;
                        throw new TimeoutException($"{Service.Url} times out at {timeout} seconds");
                    }

                    // Rethrows the call's exception on this thread, so it is handled like a
                    // timeout by the catch block.
                    if (taskHasErrorException != null)
                    {
                        throw taskHasErrorException;
                    }

                    sb.Append("j");
                    // A successful reply records that a live search happened and stores the
                    // server's NumberOfRequestsAllowed in StaticHolder.CheckCount. A failed or
                    // null reply ends the loop with a ProgramError entry and no URL rotation.
                    if (st != null && st.IsSuccessful)
                    {
                        StaticHolder.JustDidLiveSearch = true;
                        StaticHolder.CheckCount = st.NumberOfRequestsAllowed;
                    }
                    else
                    {
                        returnInfo = new ItemReturnInfo[1];
                        returnInfo[0] = new ItemReturnInfo { InputBarcode = inputBarcode, Result = LookupReturnValue.ProgramError };
                        if (st == null)
                        {
                            returnInfo[0].OutputText = "Failed Code: result(st) is null";
                        }
                        else
                        {
                            returnInfo[0].OutputText = "Failed Code: " + st.FailedErrorCode + "\r\nMessage: " + st.ErrorMessage;
                        }
                        break;
                    }
                    sb.Append("k");
                    var items = st.Items;
                    // Copies each abbreviated item field by field into MediaInfoType7. The weight
                    // and Amazon price are also stored as text formatted with the current culture.
                    mediaOutput = new MediaInfoType7[items.Length];
                    for (var i = 0; i < items.Length; i++)
                    {
                        var item = items[i];
                        mediaOutput[i] = new MediaInfoType7
                        {
                            InputBarCode = item.BC,
                            ASIN = item.ASIN,
                            Title = item.Tt,
                            TotalUsed = item.TotalUsed,
                            TotalNew = item.TotalNew,
                            SalesRank = item.Rank,
                            ImageURL = item.Img,
                            Weight = item.IWeight.ToString(CultureInfo.CurrentCulture),
                            Category = item.CT,
                            FBACost = item.FbaFee,
                            AmazonPrice = item.AZ.ToString(CultureInfo.CurrentCulture),
                            AmazonPriceValue = item.AZ,
                            ReferralFeePercentage = item.RefPer,
                            OrderHandling = item.OrdHand,
                            PickPack = item.PPack,
                            WeightHandling = item.WeightHandling,
                            OneMonthStorage = item.OneMonthStorage,
                            VariableClosingFee = item.VLC,
                            ProductSizeTier = item.STier,
                            ItemWeight = item.IWeight,
                            OutboundShippingWeight = item.ShipWeight,
                            RankPercentile = item.RPC,
                            AvgSalesRank = item.AvgRank,
                            AmznMwsProductGroup = item.AmznPGroup,
                            TotalUsedFbaOffers = item.UFbaCount,
                            TotalNewFbaOffers = item.NFbaCount,
                            TotalUsedMerchantOffers = item.UMFCount,
                            TotalNewMerchantOffers = item.NMFCount,
                            BuyBoxUsedListPrice = item.BBUsedP,
                            BuyBoxNewListPrice = item.BBNewP,
                            LowestUsedFbaListPrice = item.LUsedFbaP,
                            LowestNewFbaListPrice = item.LNewFbaP,
                            LTSF6to12Months = item.LTSF6to12M,
                            LTSFOver12Months = item.LTSFOver12M,
                            ConsolidatedPerUnitFbaFee = item.FbaFee,
                            DailySalesCount = item.DailySalesCount,
                            RankPriceTrendData = item.RankPriceTrendData,
                            BuyBackResult = item.BuyBackResult,
                            BuyBoxUsedSubCond = item.BBUsedCond,
                        };
                        // A missing current rank borrows the average when it lies between 1 and
                        // 3,999,999. For example, SalesRank 0 with AvgRank 250000 becomes 250000,
                        // while AvgRank 4500000 leaves it at 0.
                        if (mediaOutput[i].AvgSalesRank > 0 && mediaOutput[i].AvgSalesRank < 4000000 && mediaOutput[i].SalesRank == 0)
                        {
                            mediaOutput[i].SalesRank = mediaOutput[i].AvgSalesRank;
                        }
                        // Used and new offer arrays are converted without a null check; the two
                        // rank-history arrays below are skipped when null.
                        mediaOutput[i].UsedPrice = new WsOfferType[items[i].UsedOT.Length];
                        for (var j = 0; j < items[i].UsedOT.Length; j++)
                        {
                            var offerType = items[i].UsedOT[j];
                            mediaOutput[i].UsedPrice[j] = new WsOfferType
                            {
                                IsFBA = offerType.F,
                                Condition = offerType.C,
                                LandedPrice = offerType.P,
                                IsBuyBox = offerType.B,
                                IsAmazon = offerType.A,
                            };
                        }
                        mediaOutput[i].NewPrice = new WsOfferType[items[i].NewOT.Length];
                        for (var j = 0; j < items[i].NewOT.Length; j++)
                        {
                            var offerType = items[i].NewOT[j];
                            mediaOutput[i].NewPrice[j] = new WsOfferType
                            {
                                IsFBA = offerType.F,
                                Condition = offerType.C,
                                LandedPrice = offerType.P,
                                IsBuyBox = offerType.B,
                                IsAmazon = offerType.A,
                            };
                        }
                        var rankHist = items[i].RHist;
                        if (rankHist != null)
                        {
                            mediaOutput[i].RankHistory = new ulong[rankHist.Length];
                            for (var j = 0; j < rankHist.Length; j++)
                            {
                                mediaOutput[i].RankHistory[j] = rankHist[j];
                            }
                        }
                        var dailyRankHist = items[i].DailyRankHistory;
                        if (dailyRankHist != null)
                        {
                            mediaOutput[i].DailyRankHistory = new RankHistByDate[dailyRankHist.Length];
                            for (var j = 0; j < dailyRankHist.Length; j++)
                            {
                                var rank = dailyRankHist[j];
                                mediaOutput[i].DailyRankHistory[j] = new RankHistByDate
                                {
                                    RecordedDate = rank.RecordedDate,
                                    RankValue = rank.RankValue
                                };
                            }
                        }
                    }

                    if (mediaOutput != null && mediaOutput.Length > 0)
                    {
                        // Entries without a title are dropped; if none remain, the lookup reports
                        // Not Found.
                        mediaOutput = mediaOutput.Where(c => !string.IsNullOrEmpty(c.Title)).ToArray();
                    }

                    sb.Append("L");
                    // A single NotFound entry keeps the caller's input barcode so the caller can
                    // show what was searched.
                    if (mediaOutput == null || mediaOutput.Length == 0)
                    {
                        returnInfo = new ItemReturnInfo[1];
                        returnInfo[0] = new ItemReturnInfo
                        {
                            InputBarcode = inputBarcode,
                            Result = LookupReturnValue.NotFound,
                            Found = false,
                            OutputText = "Not Found"
                        };
                    }
                    else
                    {
                        returnInfo = new ItemReturnInfo[mediaOutput.Length];
                        for (var i = 0; i < returnInfo.Length; i++)
                        {
                            var usedFbaOffers = mediaOutput[i].TotalUsedFbaOffers;
                            var newFbaOffers = mediaOutput[i].TotalNewFbaOffers;

                            returnInfo[i] = new ItemReturnInfo();
                            returnInfo[i].LiveOrLocalSearch = OperateModeType.Live;
                            returnInfo[i].InputBarcode = inputBarcode;
                            returnInfo[i].Found = true;
                            returnInfo[i].Title = mediaOutput[i].Title;
                            // Buy-box prices are list price plus shipping; the shipping fields are
                            // not assigned in the mapping above, so they hold whatever
                            // MediaInfoType7 starts with.
                            returnInfo[i].NewBuyBoxPrice = mediaOutput[i].BuyBoxNewListPrice + mediaOutput[i].
                                BuyBoxNewShippingCost;
                            returnInfo[i].UsedBuyBoxPrice = mediaOutput[i].BuyBoxUsedListPrice + mediaOutput[i].
                                BuyBoxUsedShippingCost;
                            returnInfo[i].AmazonPriceNumber = mediaOutput[i].AmazonPriceValue;
                            returnInfo[i].Category = mediaOutput[i].Category;
                            // A category of "CD", in any letter case, becomes the product group
                            // "Music"; other categories pass through unchanged.
                            returnInfo[i].AmznMwsProductGroup = mediaOutput[i].Category.ToUpper() == "CD"
                                ? "Music"
                                : mediaOutput[i].Category;
                            returnInfo[i].SalesRank = mediaOutput[i].SalesRank;
                            returnInfo[i].TotalNew = mediaOutput[i].TotalNew;
                            returnInfo[i].TotalUsed = mediaOutput[i].TotalUsed;
                            returnInfo[i].TotalUsedFBA = usedFbaOffers;
                            returnInfo[i].TotalNewFBA = newFbaOffers;
                            returnInfo[i].UsedOffers = new List<OfferType>();
                            returnInfo[i].NewOffers = new List<OfferType>();
                            returnInfo[i].FBAOffers = new List<OfferType>();
                            returnInfo[i].ImageUrl = mediaOutput[i].ImageURL;
                            returnInfo[i].ASIN = mediaOutput[i].ASIN;
                            returnInfo[i].ItemResult.RestrictedItem = mediaOutput[i].IsRestricted;
                            sb.Append("m");
                            returnInfo[i].ReferralFeePercentage = mediaOutput[i].ReferralFeePercentage;
                            returnInfo[i].OneMonthStorage = (decimal)mediaOutput[i].OneMonthStorage;
                            returnInfo[i].VariableClosingFee = (decimal)mediaOutput[i].VariableClosingFee;
                            returnInfo[i].ProductSizeTier = mediaOutput[i].ProductSizeTier;
                            returnInfo[i].FBAFullFillFee = (decimal)mediaOutput[i].ConsolidatedPerUnitFbaFee;
                            returnInfo[i].SixMonthsStroage = (decimal)mediaOutput[i].LTSF6to12Months;
                            returnInfo[i].TwleveMonthsStroage = (decimal)mediaOutput[i].LTSFOver12Months;
                            returnInfo[i].ItemWeight = (decimal)mediaOutput[i].ItemWeight;
                            returnInfo[i].OutBoundShippingWeight = (decimal)mediaOutput[i].OutboundShippingWeight;
                            returnInfo[i].ItemSize = mediaOutput[i].ProductSizeTier;
                            returnInfo[i].AvgSalesRank = mediaOutput[i].AvgSalesRank;

                            returnInfo[i].LowestUsedFbaListPrice = mediaOutput[i].LowestUsedFbaListPrice;
                            returnInfo[i].LowestNewFbaListPrice = mediaOutput[i].LowestNewFbaListPrice;
                            returnInfo[i].LowestRefFbaListPrice = mediaOutput[i].LowestRefFbaListPrice;
                            returnInfo[i].LowestColFbaListPrice = mediaOutput[i].LowestColFbaListPrice;

                            // A rank below 1,000,000, current or average, with a sales count of 0
                            // marks the count as unknown (-1). For example, rank 50000 with count
                            // 0 gives -1 and IsSalesCountCompleted false, while rank 2000000 with
                            // count 0 stays 0 and counts as complete.
                            returnInfo[i].SaleCount = mediaOutput[i].DailySalesCount;
                            if ((returnInfo[i].AvgSalesRank > 0 && returnInfo[i].AvgSalesRank < 1000000) ||
                                (returnInfo[i].SalesRank > 0 && returnInfo[i].SalesRank < 1000000))
                            {
                                if (returnInfo[i].SaleCount == 0)
                                {
                                    returnInfo[i].SaleCount = -1;
                                }
                            }
                            returnInfo[i].IsSalesCountCompleted = returnInfo[i].SaleCount >= 0;
                            // The server sends the fair price times ten; it is cast to decimal
                            // before dividing, so 125 becomes 12.5 rather than an integer result.
                            returnInfo[i].FairValue = mediaOutput[i].RankPriceTrendData == null ? 0 : (decimal)mediaOutput[i].RankPriceTrendData.FairPriceDiv10 / 10;

                            var alreadyCheckedBuyback = false;

                            // Built from the barcode returned for this item; AlreadyCheckedBuyback
                            // is true whenever buyback data came back and that barcode passes
                            // Util.DoVerifyIsbn.
                            returnInfo[i].BuyBackVendorList = GetBuyBackVendorsList(mediaOutput[i].InputBarCode, mediaOutput[i].BuyBackResult, out alreadyCheckedBuyback);
                            returnInfo[i].AlreadyCheckedBuyback = alreadyCheckedBuyback;
                            sb.Append("n");
                            // A zero referral fee on a media item is replaced by 15 and also
                            // reported, with the server URL and the live-search flag, through
                            // StaticHolder.ReportCrash.
                            if (returnInfo[i].ReferralFeePercentage == 0 && ItemReturnInfo.IsMedia(returnInfo[i].MediaType))
                            {
                                returnInfo[i].ReferralFeePercentage = 15;
                                StaticHolder.ReportCrash($"{Service.Url}:{StaticHolder.JustDidLiveSearch}", new ArgumentException($"mediaOutput[i].ReferralFeePercentage={mediaOutput[i].ReferralFeePercentage}"));
                            }

                            try
                            {
                                // A title containing "(Paperback)" or "(Hardcover)" keeps only the
                                // text before that marker, passes it through
                                // StaticHolder.TruncateAtLetters with 50, and gets " (PB)" or "
                                // (HC)" appended. A null or empty title is reported instead.
                                if (!string.IsNullOrEmpty(returnInfo[i].Title))
                                {
                                    if (returnInfo[i].Title.Contains("(Paperback)"))
                                    {
                                        returnInfo[i].Title = returnInfo[i].Title.Substring(0, returnInfo[i].Title.IndexOf("(Paperback)", StringComparison.Ordinal));
                                        returnInfo[i].Title = StaticHolder.TruncateAtLetters(returnInfo[i].Title, 50);
                                        returnInfo[i].Title += " (PB)";
                                    }
                                    else if (returnInfo[i].Title.Contains("(Hardcover)"))
                                    {
                                        returnInfo[i].Title = returnInfo[i].Title.Substring(0, returnInfo[i].Title.IndexOf("(Hardcover)", StringComparison.Ordinal));
                                        returnInfo[i].Title = StaticHolder.TruncateAtLetters(returnInfo[i].Title, 50);
                                        returnInfo[i].Title += " (HC)";
                                    }
                                }
                                else
                                {
                                    StaticHolder.ReportCrash($"ASIN={returnInfo[i].ASIN} UPC={StaticHolder.UpcInput}", new NullReferenceException("Title is null."));
                                }
                            }
                            catch (Exception ex)
                            {
                                StaticHolder.ReportCrash($"UPC={returnInfo[i].ASIN} Title={returnInfo[i].Title}", ex);
                            }
                            sb.Append("o");

                            // Set once per item, so with several items the last one's HistSize
                            // remains.
                            StaticHolder.TotalSampleNumber = mediaOutput[i].HistSize;

                            // History comes from cachedInfo when that holds entries; otherwise it
                            // is built from the trend arrays when the chart is on. Point j is
                            // dated j times 6 days back, rank is multiplied by 1000 and prices
                            // divided by 10. For example, j = 2 with values 35.2, 199 and 250
                            // gives a date 12 days ago, rank 35200, lowest price 19.9 and buy box
                            // 25.0.
                            if (cachedInfo.HistoryList != null || (cachedInfo != null && mediaOutput[i].RankPriceTrendData?.RankMultiply1000Desc != null && PreferenceClass.ShowHistoryChart))
                            {
                                if (cachedInfo.HistoryList != null && cachedInfo.HistoryList.Count > 0)
                                {
                                    returnInfo[i].HistoryList = cachedInfo.HistoryList;
                                }
                                else if (mediaOutput[i].RankPriceTrendData != null && mediaOutput[i].RankPriceTrendData.RankMultiply1000Desc != null)
                                {
                                    for (var j = 0; j < mediaOutput[i].RankPriceTrendData.RankMultiply1000Desc.Length; ++j)
                                    {
                                        if (returnInfo[i].HistoryList == null)
                                        {
                                            returnInfo[i].HistoryList = new List<ItemHistoryType>();
                                        }
                                        // Stops at the length of the shorter price arrays and
                                        // reports the three lengths, so later indexing cannot run
                                        // past them.
                                        if (j >= mediaOutput[i].RankPriceTrendData.LowestUsedDiv10Desc.Length ||
                                            j >= mediaOutput[i].RankPriceTrendData.UsedBBDiv10Desc.Length)
                                        {
                                            StaticHolder.ReportCrash(
                                                $"{mediaOutput[i].RankPriceTrendData.RankMultiply1000Desc.Length} {mediaOutput[i].RankPriceTrendData.LowestUsedDiv10Desc.Length} {mediaOutput[i].RankPriceTrendData.UsedBBDiv10Desc.Length}",
                                                new ArgumentOutOfRangeException(
                                                    "serverTransaction"));
                                            break;
                                        }

                                        var hist = new ItemHistoryType
                                        {
                                            Date = DateTime.Now.AddDays(-j * trendSetting.NumOfDaysSeparatedInTrend),
                                            Rank = (ulong)(mediaOutput[i].RankPriceTrendData.RankMultiply1000Desc[j] * 1000),
                                            LowestPrice = (decimal)mediaOutput[i].RankPriceTrendData.LowestUsedDiv10Desc[j] / 10,
                                            UsedBB = (decimal)mediaOutput[i].RankPriceTrendData.UsedBBDiv10Desc[j] / 10
                                        };
                                        returnInfo[i].HistoryList.Add(hist);
                                    }
                                }
                            }
                            sb.Append("p");
                            try
                            {
                                // When AmazonPrice text is present it replaces the numeric value
                                // copied earlier, parsed with the current culture. A parse failure
                                // is reported and the earlier number kept.
                                if (!string.IsNullOrEmpty(returnInfo[i].AmazonPrice))
                                {
                                    returnInfo[i].AmazonPriceNumber =
                                        Convert.ToDecimal(returnInfo[i].AmazonPrice,
                                            CultureInfo.CurrentCulture);
                                }
                                sb.Append("q");
                            }
                            catch (Exception ex)
                            {
                                StaticHolder.ReportCrash("Convert.ToSingle(returnInfo[i].AmazonPrice, CultureInfo.GetCultureInfo", ex);
                            }
                            sb.Append("r");
                            if (mediaOutput[i].UsedPrice != null)
                            {

                                for (var offerIndex = 0;
                                    offerIndex < mediaOutput[i].UsedPrice.Length;
                                    offerIndex++)
                                {
                                    // Null offer slots are skipped, which leaves their index
                                    // positions empty in the ItemResult arrays.
                                    if (mediaOutput[i].UsedPrice[offerIndex] == null)
                                    {
                                        continue;
                                    }
                                    // A null condition becomes "U". Every "C" in the condition is
                                    // then removed and sets isCol, and every "R" is removed and
                                    // sets isRef; for example "CX" becomes "X" with isCol true.
                                    var theOffer = new OfferType
                                    {
                                        Condition = mediaOutput[i].UsedPrice[offerIndex].Condition == null
                                            ? "U"
                                            : mediaOutput[i].UsedPrice[offerIndex].Condition,
                                        FBA = mediaOutput[i].UsedPrice[offerIndex].IsFBA,
                                        IsBuyBox = mediaOutput[i].UsedPrice[offerIndex].IsBuyBox,
                                        IsAmazonOffer = mediaOutput[i].UsedPrice[offerIndex].IsAmazon,
                                        MultipleOffersAtThisPrice =
                                            false,
                                        NumberOfOffersConsidered =
                                            1,
                                        LandedPrice =
                                            mediaOutput[i].UsedPrice[offerIndex].LandedPrice,
                                        ShippingCost =
                                            mediaOutput[i].UsedPrice[offerIndex].ShippingCost
                                    };
                                    if (theOffer.Condition != null && theOffer.Condition.Contains("C"))
                                    {
                                        theOffer.Condition = theOffer.Condition.Replace("C", string.Empty);
                                        theOffer.isCol = true;
                                    }
                                    if (theOffer.Condition != null && theOffer.Condition.Contains("R"))
                                    {
                                        theOffer.Condition = theOffer.Condition.Replace("R", string.Empty);
                                        theOffer.isRef = true;
                                    }
                                    sb.Append("s");
                                    // FBA offers go into both FBAOffers and UsedOffers.
                                    if (theOffer.FBA)
                                    {
                                        returnInfo[i].FBAOffers.Add(theOffer);
                                    }
                                    returnInfo[i].UsedOffers.Add(theOffer);
                                    // Only the first 25 offers are mirrored into the fixed
                                    // ItemResult arrays, and each write also checks that array's
                                    // length.
                                    if (offerIndex < 25)
                                    {
                                        if (returnInfo[i].ItemResult.UsedCondition.Length > offerIndex) returnInfo[i].ItemResult.UsedCondition[offerIndex] = theOffer.Condition;
                                        if (returnInfo[i].ItemResult.FBAIndicationForUsedOffers.Length > offerIndex) returnInfo[i].ItemResult.FBAIndicationForUsedOffers[offerIndex] = theOffer.FBA;
                                        if (returnInfo[i].ItemResult.UsedIsMultipleAtLowest.Length > offerIndex) returnInfo[i].ItemResult.UsedIsMultipleAtLowest[offerIndex] = theOffer.MultipleOffersAtThisPrice;
                                        if (returnInfo[i].ItemResult.UsedBucketSize.Length > offerIndex) returnInfo[i].ItemResult.UsedBucketSize[offerIndex] = theOffer.NumberOfOffersConsidered;
                                        if (returnInfo[i].ItemResult.UsedOfferPrices.Length > offerIndex) returnInfo[i].ItemResult.UsedOfferPrices[offerIndex] = theOffer.LandedPrice;
                                        if (returnInfo[i].ItemResult.UsedShipping.Length > offerIndex) returnInfo[i].ItemResult.UsedShipping[offerIndex] = theOffer.ShippingCost;
                                    }
                                    sb.Append("t");
                                }
                                // When a used buy-box price exists but no offer carries the
                                // buy-box flag, a synthetic buy-box offer is added. It counts as
                                // FBA when there are no used offers or it costs more than the last
                                // used offer. For example, offers of 10 and 12 with a buy box of
                                // 15 give an FBA entry added only to FBAOffers.
                                var tempLowest = returnInfo[i].UsedBuyBoxPrice;
                                if (tempLowest != 0)
                                {
                                    var ubbIsFound = returnInfo[i].UsedOffers.Any(c => c.IsBuyBox);
                                    var isFbaAvailable = returnInfo[i].FBAOffers.Any(c => c.IsBuyBox);

                                    if (!isFbaAvailable && !ubbIsFound)
                                    {
                                        var bFirst = false;
                                        if (returnInfo[i].UsedOffers.Count == 0 || tempLowest >
                                            returnInfo[i].UsedOffers.Last().LandedPrice)
                                        {
                                            bFirst = true;
                                        }

                                        var item = new OfferType
                                        {
                                            Condition = returnInfo[i].UsedBuyBoxCondition,
                                            FBA = bFirst,
                                            IsBuyBox = true,
                                            IsAmazonOffer = false,
                                            MultipleOffersAtThisPrice = false,
                                            NumberOfOffersConsidered = 1,
                                            LandedPrice = returnInfo[i].UsedBuyBoxPrice,
                                            ShippingCost = 0,
                                        };
                                        if (item.FBA)
                                        {
                                            returnInfo[i].FBAOffers.Add(item);
                                        }
                                        else
                                        {
                                            returnInfo[i].UsedOffers.Add(item);
                                        }
                                        sb.Append("u");

                                        // The synthetic offer's slot is the one just after the
                                        // server's offers, and is written only if that index is
                                        // below 25.
                                        var offerIndex = mediaOutput[i].UsedPrice.Length;
                                        if (offerIndex < 25)
                                        {
                                            if (returnInfo[i].ItemResult.UsedBucketSize.Length > offerIndex) returnInfo[i].ItemResult.UsedBucketSize[offerIndex] = 1;
                                            if (returnInfo[i].ItemResult.UsedOfferPrices.Length > offerIndex) returnInfo[i].ItemResult.UsedOfferPrices[offerIndex] = item.LandedPrice;
                                            if (returnInfo[i].ItemResult.UsedShipping.Length > offerIndex) returnInfo[i].ItemResult.UsedShipping[offerIndex] = 0;
                                        }
                                        sb.Append("v");
                                    }
                                }
                                try
                                {
                                    // Sorted by landed price ascending, so index 0 is the cheapest
                                    // offer.
                                    returnInfo[i].UsedOffers = returnInfo[i].UsedOffers.OrderBy(c => c.LandedPrice).ToList();
                                    returnInfo[i].FBAOffers = returnInfo[i].FBAOffers.OrderBy(c => c.LandedPrice).ToList();
                                }
                                catch (Exception ex)
                                {
                                    StaticHolder.ReportCrash(
                        $"LookUp:  returnInfo[i].UsedOffers = returnInfo[i].UsedOffers.OrderBy(c => Decimal.Parse(c.Price)).ToList();",
                                        ex);
                                }

                                sb.Append("w");
                            }
                            if (mediaOutput[i].NewPrice != null)
                            {
                                var newBuyBoxFound = false;
                                var amazonOfferFound = false;
                                for (var offerIndex = 0;
                                    offerIndex < mediaOutput[i].NewPrice.Length;
                                    offerIndex++)
                                {
                                    // An empty or null condition becomes "N". The first 25 offers
                                    // are mirrored into the new-offer ItemResult arrays, which are
                                    // indexed directly without the length checks used for used
                                    // offers.
                                    var theOffer = new OfferType
                                    {
                                        Condition = string.IsNullOrEmpty(mediaOutput[i].NewPrice[offerIndex].Condition) ? "N" : mediaOutput[i].NewPrice[offerIndex].Condition,
                                        FBA = mediaOutput[i].NewPrice[offerIndex].IsFBA,
                                        IsBuyBox = mediaOutput[i].NewPrice[offerIndex].IsBuyBox,
                                        IsAmazonOffer = mediaOutput[i].NewPrice[offerIndex].IsAmazon,
                                        MultipleOffersAtThisPrice =
                                            false,
                                        NumberOfOffersConsidered =
                                            1,
                                        LandedPrice =
                                            mediaOutput[i].NewPrice[offerIndex].LandedPrice,
                                        ShippingCost =
                                            mediaOutput[i].NewPrice[offerIndex].ShippingCost
                                    };

                                    if (theOffer.IsBuyBox)
                                    {
                                        newBuyBoxFound = true;
                                    }

                                    if (theOffer.IsAmazonOffer)
                                    {
                                        amazonOfferFound = true;
                                    }

                                    if (theOffer.FBA)
                                    {
                                        returnInfo[i].FBAOffers.Add(theOffer);
                                    }
                                    returnInfo[i].NewOffers.Add(theOffer);
                                    if (offerIndex < 25)
                                    {
                                        returnInfo[i].ItemResult.FBAIndicationForNewOffers[offerIndex] = theOffer.FBA;
                                        returnInfo[i].ItemResult.NewIsMultipleAtLowest[offerIndex] = theOffer.MultipleOffersAtThisPrice;
                                        returnInfo[i].ItemResult.NewBucketSize[offerIndex] = theOffer.NumberOfOffersConsidered;
                                        returnInfo[i].ItemResult.NewOfferPrices[offerIndex] = theOffer.LandedPrice;
                                        returnInfo[i].ItemResult.NewShipping[offerIndex] = theOffer.ShippingCost;
                                    }
                                }
                                sb.Append("x");
                                // With a new buy-box price but no offer flagged as buy box, a
                                // non-FBA "N" offer at that price is added to NewOffers only.
                                if (returnInfo[i].NewBuyBoxPrice != 0 && !newBuyBoxFound)
                                {
                                    var offerItem = new OfferType
                                    {
                                        Condition = "N",
                                        FBA = false,
                                        IsBuyBox = true,
                                        IsAmazonOffer = false,
                                        MultipleOffersAtThisPrice = false,
                                        NumberOfOffersConsidered = 1,
                                        LandedPrice = returnInfo[i].NewBuyBoxPrice,
                                        ShippingCost = 0,
                                    };
                                    returnInfo[i].NewOffers.Add(offerItem);
                                    var offerIndex = mediaOutput[i].NewPrice.Length;
                                    if (offerIndex < 25)
                                    {
                                        if (returnInfo[i].ItemResult.NewBucketSize.Length > offerIndex) returnInfo[i].ItemResult.NewBucketSize[offerIndex] = 1;
                                        if (returnInfo[i].ItemResult.NewOfferPrices.Length > offerIndex) returnInfo[i].ItemResult.NewOfferPrices[offerIndex] = offerItem.LandedPrice;
                                        if (returnInfo[i].ItemResult.NewShipping.Length > offerIndex) returnInfo[i].ItemResult.NewShipping[offerIndex] = 0;
                                    }
                                }
                                sb.Append("y");
                                // With an Amazon price but no offer flagged as Amazon, an FBA "N"
                                // offer at that price is added to FBAOffers only.
                                if (returnInfo[i].AmazonPriceNumber != 0 && !amazonOfferFound)
                                {
                                    var offerItem = new OfferType
                                    {
                                        Condition = "N",
                                        FBA = true,
                                        IsBuyBox = false,
                                        IsAmazonOffer = true,
                                        MultipleOffersAtThisPrice = false,
                                        NumberOfOffersConsidered = 1,
                                        LandedPrice = returnInfo[i].AmazonPriceNumber,
                                        ShippingCost = 0,
                                    };
                                    returnInfo[i].FBAOffers.Add(offerItem);
                                }
                                sb.Append("z");
                                try
                                {
                                    returnInfo[i].NewOffers = returnInfo[i].NewOffers.OrderBy(c => c.LandedPrice).ToList();
                                }
                                catch (Exception ex)
                                {
                                    StaticHolder.ReportCrash(
                        $"LookUp:  returnInfo[i].NewOffers = returnInfo[i].NewOffers.OrderBy(c => Decimal.Parse(c.Price)).ToList();",
                                        ex);
                                }
                                sb.Append("1");
                            }

                            // Adds a used FBA entry at LowestUsedFbaListPrice when FBAOffers is
                            // empty, has no offer that is non-collectible with a condition other
                            // than "n", or its first such offer costs more. For example, a first
                            // qualifying offer of 18.00 against a lowest of 15.00 adds a 15.00
                            // entry.
                            if (!returnInfo[i].LowestUsedFbaListPrice.Equals(0))
                            {
                                var fbaIsFound = false;
                                if (returnInfo[i].FBAOffers.Count == 0)
                                {
                                    fbaIsFound = true;
                                }
                                else
                                {
                                    var firstFbaOffer =
                                        returnInfo[i].FBAOffers.FirstOrDefault(
                                            c => (!c.isCol && c.Condition.ToLower() != "n"));
                                    if (firstFbaOffer == null)
                                    {
                                        fbaIsFound = true;
                                    }
                                    else
                                    {
                                        var firstFbaPrice = firstFbaOffer.LandedPrice;
                                        if (firstFbaPrice > returnInfo[i].LowestUsedFbaListPrice)
                                        {
                                            fbaIsFound = true;
                                        }
                                    }
                                }
                                if (fbaIsFound)
                                {
                                    var item = new OfferType
                                    {
                                        Condition = returnInfo[i].UsedBuyBoxCondition,
                                        FBA = true,
                                        LandedPrice = returnInfo[i].LowestUsedFbaListPrice
                                    };
                                    returnInfo[i].FBAOffers.Add(item);
                                    var offerIndex = mediaOutput[i].UsedPrice.Length;
                                    if (offerIndex < 25)
                                    {
                                        returnInfo[i].ItemResult.UsedCondition[offerIndex] = item.Condition;
                                        returnInfo[i].ItemResult.FBAIndicationForUsedOffers[offerIndex] = item.FBA;
                                        returnInfo[i].ItemResult.UsedIsMultipleAtLowest[offerIndex] = false;
                                        returnInfo[i].ItemResult.UsedBucketSize[offerIndex] = 1;
                                        returnInfo[i].ItemResult.UsedOfferPrices[offerIndex] = item.LandedPrice;
                                        returnInfo[i].ItemResult.UsedShipping[offerIndex] = 0;
                                    }
                                }
                            }
                            sb.Append("2");

                            // Same rule for new: an "N" FBA entry at LowestNewFbaListPrice is
                            // added when no FBA offer has condition exactly "N" or the first one
                            // in list order costs more.
                            if (!returnInfo[i].LowestNewFbaListPrice.Equals(0))
                            {
                                var fbaIsFound = false;
                                if (returnInfo[i].FBAOffers.Count(c => c.Condition == "N") == 0)
                                {
                                    fbaIsFound = true;
                                }
                                else
                                {
                                    if (returnInfo[i].FBAOffers.Count(c => c.Condition == "N") > 0)
                                    {
                                        var firstFbaPrice = returnInfo[i].FBAOffers.First(c => c.Condition == "N").LandedPrice;
                                        if (firstFbaPrice > returnInfo[i].LowestNewFbaListPrice)
                                        {
                                            fbaIsFound = true;
                                        }
                                    }
                                }
                                if (fbaIsFound)
                                {
                                    var item = new OfferType
                                    {
                                        Condition = "N",
                                        LandedPrice = returnInfo[i].LowestNewFbaListPrice,
                                        FBA = true,
                                    };
                                    returnInfo[i].FBAOffers.Add(item);
                                    var offerIndex = mediaOutput[i].NewPrice.Length;
                                    if (offerIndex < 25)
                                    {
                                        returnInfo[i].ItemResult.FBAIndicationForNewOffers[offerIndex] = item.FBA;
                                        returnInfo[i].ItemResult.NewIsMultipleAtLowest[offerIndex] = false;
                                        returnInfo[i].ItemResult.NewBucketSize[offerIndex] = 1;
                                        returnInfo[i].ItemResult.NewOfferPrices[offerIndex] = item.LandedPrice;
                                        returnInfo[i].ItemResult.NewShipping[offerIndex] = 0;
                                    }
                                }
                            }
                            sb.Append("3");

                            // Final sort, so the entries added above sit in price order with the
                            // rest.
                            returnInfo[i].FBAOffers =
                                returnInfo[i].FBAOffers.OrderBy(c => c.LandedPrice).ToList();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An offline device throws ApplicationException with the "1713:" prefix and no
                    // URL rotation, since trying other endpoints could not help.
                    if (!StaticHolder.CheckInternetAvailable(ref errorMSg))
                    {
                        errorMSg = string.IsNullOrEmpty(errorMSg)
                            ? StaticHolder.NoInternetErrorMsg
                            : StaticHolder.NoInternetErrorMsg + ":" + errorMSg;
                        throw new ApplicationException("1713:" + errorMSg);
                    }
                    // Moves to the next URL, wrapping to 0, and counts the attempt. For example,
                    // with 3 URLs starting at index 1, failures move to 2, then 0, and the third
                    // failure throws with "retry:3:Total:3" and every collected message.
                    _currentUrlIndex++;
                    retryCount++;
                    if (_liveUrls == null)
                    {
                        StaticHolder.ReportCrash($"_liveUrls == null {sb}", ex);
                        _liveUrls = HostUrlManager.backupUrls;
                    }

                    if (_currentUrlIndex >= _liveUrls.Length)
                    {
                        _currentUrlIndex = 0;
                    }
                    if (Service != null)
                    {
                        // Messages from each failed attempt accumulate, separated by spaces, so
                        // the final exception lists every endpoint's error.
                        errorMSg = errorMSg + ex.Message + " ";
                    }
                    if (retryCount >= _liveUrls.Length)
                    {
                        var exMsg = string.Format("retry:{0}:Total:{1}:Country:{2}:Code:{3}:Message:{4}",
                            retryCount, _liveUrls.Length, StaticHolder.AmazonCountryString[(int)PreferenceClass.CurrentCountry], convertedCode, errorMSg);
                        throw new ApplicationException(exMsg);
                    }
                    // A new client at the next URL replaces Service, so later calls of any method
                    // also use this endpoint.
                    Service = new LiveQuery
                    {
                        AllowAutoRedirect = true,
                        Url = _liveUrls[_currentUrlIndex],
                    };
                    isAnotherServer = true;
                    continue;
                }
                // Reached after a successful mapping or a Not Found result; both leave returnInfo
                // set.
                break;
            }
        }

        /// <summary>
        /// Checks on the caller's thread that an application path exists, that tempupload.txt or
        /// the not-found file exists, and that the device is online. Only then does DoUploadISBN
        /// run on the thread pool under the instance lock.
        /// </summary>
        public async void UploadIsbn()
        {
            try
            {
                if (string.IsNullOrEmpty(_notFoundFileName))
                {
                    if (string.IsNullOrEmpty(StaticHolder.ApplicationPath))
                    {
                        return;
                    }
                    // This assignment is what gives DoUploadISBN a file name when SaveNotFound has
                    // not yet been used.
                    _notFoundFileName = Path.Combine(StaticHolder.ApplicationPath, "isbn.txt");
                }
                var tempFile = Path.Combine(StaticHolder.ApplicationPath, "tempupload.txt");
                // A leftover tempupload.txt from an interrupted run is enough to start an upload.
                if (!File.Exists(tempFile) && !File.Exists(_notFoundFileName))
                {
                    return;
                }
                string errorMessage = null;
                if (!StaticHolder.CheckInternetAvailable(ref errorMessage))
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                StaticHolder.ReportCrash("UploadIsbn", ex);
                return;
            }
            await Task.Run(() =>
            {
                lock (locker)
                {
                    DoUploadISBN();
                }
            });
        }
        /// <summary>
        /// Barcodes that fail Util.DoVerifyIsbn are priced through SbybApiCall and come back as a
        /// one-entry list with the fixed VendorId 25, or null on failure. Others go to
        /// LiveBuyBackInfo on buyBackService and come back as a vendor list sorted by price. Each
        /// failure returns null; isThisIsbnProcessed changes only when the server returns buyback
        /// data.
        /// </summary>
        public List<VendorBuyBackType> CheckBuyBackInfo(string inputBarcode, ref bool isThisIsbnProcessed)
        {
            if (!Util.DoVerifyIsbn(ref inputBarcode))
            {
                var price = SbybApiCall.Instance.GetOfferPrice(inputBarcode);

                if (price.IsSuccessful)
                {
                    var item = new VendorBuyBackType
                    {
                        ASIN = inputBarcode,
                        BuyBackPrice = price.Price,
                        VendorId = 25
                    };

                    var list = new List<VendorBuyBackType>();
                    list.Add(item);

                    return list;
                }

                // API-limit and exception failures are each reported with the SBYB message; a
                // plain unsuccessful price is not reported.
                if (price.IsApiLimitExceeded) { StaticHolder.ReportCrash($"CheckBuyBackInfo:IsApiLimitExceeded={price.IsApiLimitExceeded} " + $"Msg={price.ExceptionMsg}", new ApplicationException("SBYB Exception")); }
                if (price.IsFailedWithException) { StaticHolder.ReportCrash($"CheckBuyBackInfo:IsFailedWithException={price.IsFailedWithException} " + $"Msg={price.ExceptionMsg} {price}", new ApplicationException("SBYB Exception")); }

                return null;
            }
            
            if (_liveUrls == null || _liveUrls.Length == 0)
            {
                GetLiveUrLs();
            }
            if (buyBackService == null)
            {
                // Starts on the first URL; the null-conditional leaves Url null if the list is
                // still null.
                buyBackService = new LiveQuery { Url = _liveUrls?[0] };
            }
            if (buyBackCount % 400 == 0)
            {
                try
                {
                    var rnd = new Random();
                    // rnd.Next() is non-negative, so the remainder always falls between 0 and the
                    // list length minus 1. Any failure, such as a null list, keeps the current
                    // URL.
                    buyBackService.Url = _liveUrls[rnd.Next() % _liveUrls.Length];
                }
                catch (Exception)
                {
                }

            }
            buyBackCount++;


            var setting = new BuyBackSetting
            {
                ReturnAllVendors = true
            };

            try
            {
                var buyBackResult = buyBackService.LiveBuyBackInfo(StaticHolder.AmazonCountryString[(int)PreferenceClass.CurrentCountry],
                    PreferenceClass.UserID, PreferenceClass.Password, PreferenceClass.DeviceKey, ProgramID,
                    inputBarcode, setting);

                if (buyBackResult == null)
                {
                    StaticHolder.ReportCrash("CheckBuyBackInfo: ", new NullReferenceException("buyBackResult is null"));
                    return null;
                }

                if (buyBackResult.IsSuccessful)
                {
                    if (buyBackResult.BuyBackResult != null)
                    {
                        isThisIsbnProcessed = buyBackResult.BuyBackResult.IsThisIsbnProcessed;
                        var alreadyCheckedBuybackinLiveSearch = false;
                        var buyBackInfoList = GetBuyBackVendorsList(inputBarcode, buyBackResult.BuyBackResult, out alreadyCheckedBuybackinLiveSearch);
                        return buyBackInfoList;
                    }
                    StaticHolder.ReportCrash($"LiveBuyBackInfo: code ={buyBackResult.FailedErrorCode} msg ={buyBackResult.ErrorMessage}", new NullReferenceException("buyBackResult.BuyBackResult is null"));
                    return null;
                }
                // Expected outcomes such as not found, not completed, invalid account or expired
                // subscription return null quietly; any other code is reported.
                if (buyBackResult.FailedErrorCode != ErrorType.BuybackInfoNotFound
                    && buyBackResult.FailedErrorCode != ErrorType.BuybackInfoNotCompleted
                    && buyBackResult.FailedErrorCode != ErrorType.BuybackInfoNotCompletedTitleSearch
                    && buyBackResult.FailedErrorCode != ErrorType.InvalidAccount
                    && buyBackResult.FailedErrorCode != ErrorType.SubscriptionExpiration
                    && buyBackResult.FailedErrorCode != ErrorType.NoError)
                {
                    StaticHolder.ReportCrash($"code={buyBackResult.FailedErrorCode} msg={buyBackResult.ErrorMessage}", new ApplicationException("BuyBack WS Fail"));
                }
            }

            catch (WebException)
            {
            }
            catch (Exception ex)
            {
                StaticHolder.ReportCrash("LiveBuyBackInfo", ex);
            }


            return null;
        }
        /// <summary>
        /// Returns null with the out flag false when there is no data or the barcode fails
        /// Util.DoVerifyIsbn. Otherwise the flag is true and the result is null for an unprocessed
        /// barcode, an empty list when there are no offers, or the offers sorted by price
        /// descending. For example, quotes 3.5, 7.25 and 1.0 come back as 7.25, 3.5, 1.0.
        /// </summary>
        private List<VendorBuyBackType> GetBuyBackVendorsList(string asin,
    BuyBackData buyBackData, out bool alreadyCheckedBuybackinLiveSearch)
        {
            if (buyBackData == null || !Util.DoVerifyIsbn(ref asin))
            {
                alreadyCheckedBuybackinLiveSearch = false;
                return null;
            }

            alreadyCheckedBuybackinLiveSearch = true;
            if (buyBackData.IsThisIsbnProcessed)
            {
                if (buyBackData.VendorOffers.Length == 0)
                {
                    return new List<VendorBuyBackType>();
                }
                var buyBackVendorsList = buyBackData.VendorOffers.Select(vendorOffer => new VendorBuyBackType
                {
                    ASIN = asin,
                    BuyBackPrice = vendorOffer.QuotePrice,
                    VendorId = vendorOffer.VendorCode
                }).ToList();
                return buyBackVendorsList.OrderByDescending(c => c.BuyBackPrice).ToList();
            }
            return null;
        }
        /// <summary>
        /// Moves the not-found log to tempupload.txt under Locker, so new SaveNotFound writes start
        /// a fresh file. It keeps lines beginning with 0, 1, 978 or 979 and sends them through
        /// InsertNotFound in batches of 30, trying each URL once per batch. Barcodes not sent are
        /// written to the not-found file, and the temp file is deleted.
        /// </summary>
        private void DoUploadISBN()
        {
            var count = 0;
            var tempFile = string.Empty;
            try
            {
                tempFile = Path.Combine(StaticHolder.ApplicationPath, "tempupload.txt");
                if (!File.Exists(tempFile))
                {
                    if (!File.Exists(_notFoundFileName))
                    {
                        return;
                    }
                    try
                    {
                        lock (Locker)
                        {
                            // Checked again inside the lock, because the file can be moved by
                            // another upload between the first check and taking the lock.
                            if (!File.Exists(_notFoundFileName))
                            {
                                return;
                            }
                            File.Move(_notFoundFileName, tempFile);
                        }
                    }
                    catch (Exception ex)
                    {
                        StaticHolder.ReportCrash("DoUploadISBN", ex);
                    }
                }
                if (!File.Exists(tempFile))
                {
                    return;
                }

                // A process-wide ServicePointManager setting: later HTTP requests stop sending the
                // "Expect: 100-continue" header.
                ServicePointManager.Expect100Continue = false;
                var index = 0;
                // The Service getter is evaluated before the right-hand side, so it fills
                // _liveUrls before the index is read. The assignment repoints the shared client
                // that other methods use as well.
                Service.Url = _liveUrls[index];
                var barcodeList = new List<string>();
                ServicePointManager.Expect100Continue = false;

                var fileContent = File.ReadAllLines(tempFile);
                var barCode = new List<string>(fileContent);
                // Only lines starting with these prefixes are uploaded; other lines are also left
                // out of the write-back below, so they are dropped.
                barCode = barCode.Where(c => c.StartsWith("0") || c.StartsWith("1") || c.StartsWith("978") || c.StartsWith("979")).ToList();
                var uploadCount = 0;
                var stopUpload = false;

                while (barCode.Count > 0)
                {
                    var uploadingCount = 30;
                    if (barCode.Count < 30)
                    {
                        uploadingCount = barCode.Count;
                    }

                    // Takes up to 30 barcodes from the front; the batch is removed only after its
                    // upload succeeds.
                    barcodeList = barCode.GetRange(0, uploadingCount);

                    var retry = 0;
                    while (true)
                    {
                        var breadcrumb = new StringBuilder();
                        try
                        {
                            breadcrumb.Append("1");
                            // retry doubles as the URL index. With 3 URLs, failures at indexes 0,
                            // 1 and 2 make retry 3, which ends the run with a report.
                            Service.Url = _liveUrls[retry];
                            breadcrumb.Append("2");
                            Service.Timeout = ServerTimeOut;
                            breadcrumb.Append("3");
                            Service.InsertNotFound(barcodeList.ToArray());
                            breadcrumb.Append("4");
                            count++;
                            // count includes every successful call, so the 31st success stops the
                            // run before its batch is removed. That batch stays in the list and is
                            // written back with the rest.
                            if (count > 30)
                            {
                                stopUpload = true;
                                break;
                            }
                            breadcrumb.Append("5");
                            barCode.RemoveRange(0, uploadingCount);
                            breadcrumb.Append("6");
                            uploadCount++;
                            // Waits 3 seconds between batches and between failed attempts.
                            Thread.Sleep(3000);
                            break;
                        }
                        catch (Exception ex)
                        {
                            retry++;
                            Thread.Sleep(3000);
                            if (retry < _liveUrls.Length)
                            {
                                continue;
                            }
                            StaticHolder.ReportCrash($"DoUploadISBN: {breadcrumb} retry = {retry} count={barCode.Count} uploadCount={uploadCount}", ex);
                            stopUpload = true;
                            break;
                        }
                    }

                    if (stopUpload)
                    {
                        break;
                    }
                }

                // Write back to the original file
                try
                {
                    if (barCode.Count > 0)
                    {
                        // A StreamWriter given only a path creates or overwrites the file, so the
                        // not-found file ends up holding exactly the barcodes still in the list.
                        using (TextWriter w = new StreamWriter(_notFoundFileName))
                        {
                            foreach (var item in barCode)
                                w.WriteLine(item);
                        }
                    }
                }
                catch (Exception ex)
                {
                    StaticHolder.ReportCrash("DoUploadISBN: write back fail", ex);
                }
                try
                {
                    if (File.Exists(tempFile))
                    {
                        File.Delete(tempFile);
                    }
                }
                catch (Exception ex)
                {
                    StaticHolder.ReportCrash("DoUploadISBN: File.Delete(tempFile)", ex);
                }
            }
            catch (Exception ex)
            {
                string errorMessage = null;
                // After more than 5 successful uploads, a failure deletes the temp file, so its
                // unsent barcodes are not retried. The failure is reported only when the device is
                // online.
                if (count > 5)
                {
                    try
                    {
                        if (File.Exists(tempFile))
                        {
                            File.Delete(tempFile);
                        }
                    }
                    catch (Exception tempException)
                    {
                        StaticHolder.ReportCrash("DoUploadISBN: File.Delete(tempFile)", tempException);
                    }
                }
                if (StaticHolder.CheckInternetAvailable(ref errorMessage))
                {
                    StaticHolder.ReportCrash($"InsertNotFound: upload count = {count}", ex);
                }
            }
        }
        /// <summary>
        /// Resets the index to 0 before anything else, since a new list may be shorter. Offline
        /// devices get the backup list without a network call and without a report. An empty or
        /// null fetched list, or an exception from the fetch, also gives the backup list and is
        /// reported.
        /// </summary>
        private void GetLiveUrLs()
        {
            var errorMesssage = string.Empty;

            _currentUrlIndex = 0;

            if (!StaticHolder.CheckInternetAvailable(ref errorMesssage))
            {
                _liveUrls = HostUrlManager.backupUrls;
                return;
            }

            try
            {
                _liveUrls = HostUrlManager.GetAllLiveUrls();
                
                if (_liveUrls != null && _liveUrls.Length > 0)
                {
                    return;
                }

                _liveUrls = HostUrlManager.backupUrls;

                StaticHolder.ReportCrash("GetLiveUrLs: use HostUrlManager.backupUrls", new NullReferenceException(_liveUrls == null ? "_liveUrls == null " : "_liveUrls.Length == 0"));

            }
            catch (Exception ex)
            {
                StaticHolder.ReportCrash("GetLiveUrLs exception:", ex);
                _liveUrls = HostUrlManager.backupUrls;
            }
        }

        /// <summary>
        /// Tries the login check on each URL once, starting at the current index, and treats a null
        /// result as a failure. On success it fills the plan flags and returns IsAuthen.
        /// currentDBUser and isActiveProPlan use the same test, a DB-download subscription or days
        /// left on it. When every URL fails, it reports, sets hasException and returns false with
        /// the last message.
        /// </summary>
        public bool ExistingUserChecking(string userId, string password, string deviceCode, out string message, out bool currentDBUser, out bool hasException, out bool isActiveProPlan, out bool isActiveLitePlan)
        {
            hasException = false;
            isActiveLitePlan = isActiveProPlan = false;
            var originalUrl = _currentUrlIndex;
            currentDBUser = false;
            ExistingFbaScanLoginResult existingFbaScanLoginResult;
            var breadcrumb = new StringBuilder();
            while (true)
            {
                try
                {
                    Service.Timeout = ServerTimeOut;
                    existingFbaScanLoginResult = Service.ExistingFbaScanLogin(userId, password, deviceCode);
                    if (existingFbaScanLoginResult == null)
                    {
                        throw new NullReferenceException("existingFbaScanLoginResult is null when calling " + Service.Url);
                    }
                    message = existingFbaScanLoginResult.Msg;
                    currentDBUser = (existingFbaScanLoginResult.IsDbDownloadSubscribed || existingFbaScanLoginResult.DaysLeftOnDbDownload > 0);
                    isActiveProPlan = existingFbaScanLoginResult.IsDbDownloadSubscribed || existingFbaScanLoginResult.DaysLeftOnDbDownload > 0;
                    isActiveLitePlan = existingFbaScanLoginResult.IsLiveLookupSubscribed || existingFbaScanLoginResult.ScanLeftForLiveLookup > 0;
                    return existingFbaScanLoginResult.IsAuthen;
                }
                catch (Exception ex)
                {
                    // Ensures the list exists before it is indexed for the breadcrumb.
                    if (_liveUrls == null) _liveUrls = HostUrlManager.backupUrls;
                    breadcrumb.Append(_liveUrls[_currentUrlIndex] + ":" + ex.Message + "  ");
                    // With 3 URLs and originalUrl 1, failures move to 2, then 0, and at 1
                    // GetAnotherServer returns false, so each URL is tried once.
                    if (GetAnotherServer(_liveUrls, originalUrl, ref _currentUrlIndex))
                    {
                        Service = new LiveQuery
                        {
                            AllowAutoRedirect = true,
                            Url = _liveUrls[_currentUrlIndex],
                        };
                        continue;
                    }
                    StaticHolder.ReportCrash($"ExistingUserChecking: {breadcrumb}", ex);
                    hasException = true;
                    message = ex.Message;
                    return false;
                }
            }
        }

        /// <summary>
        /// Advances the index, falling back to the backup list (and storing it in _liveUrls) when
        /// the given list is null or empty, and wraps past the end to 0. The result is true while
        /// the new index differs from oldUrl. With a single URL, 0 becomes 1, wraps to 0 and
        /// returns false, so no second attempt happens.
        /// </summary>
        private bool GetAnotherServer(string[] liveUrls, int oldUrl, ref int newUrlIndex)
        {
            ++newUrlIndex;

            if (liveUrls == null || liveUrls.Length == 0)
            {
                liveUrls = _liveUrls = HostUrlManager.backupUrls;
            }

            if (newUrlIndex >= liveUrls.Length)
            {
                newUrlIndex = 0;
            }

            return newUrlIndex != oldUrl;
        }

        /// <summary>
        /// Repoints Service at the current URL; the getter runs first and loads the list. It then
        /// tries registration on each URL once. A null result throws inside the try block and
        /// counts as a server failure. On success the new password and message come from the
        /// server; after the last failure, password is empty and the exception message is returned.
        /// </summary>
        public bool NewUserRegister(string userId, string email, string deviceCode, out string password, out string message)
        {
            password = string.Empty;
            var originalUrl = _currentUrlIndex;
            Service.Url = _liveUrls[_currentUrlIndex];
            RegisterFbaScanAccountResult registerFbaScanAccountResult;
            while (true)
            {
                try
                {
                    Service.Timeout = ServerTimeOut;
                    registerFbaScanAccountResult = Service.RegisterFbaScanAccount(userId, email, deviceCode);

                    message = registerFbaScanAccountResult.Msg;
                    password = registerFbaScanAccountResult.NewPassword;
                    return registerFbaScanAccountResult.IsRegistered;
                }
                catch (Exception ex)
                {
                    if (GetAnotherServer(_liveUrls, originalUrl, ref _currentUrlIndex))
                    {
                        Service = new LiveQuery
                        {
                            AllowAutoRedirect = true,
                            Url = _liveUrls[_currentUrlIndex],
                        };
                        continue;
                    }
                    message = ex.Message;
                    password = string.Empty;
                    return false;
                }
            }

        }
        /// <summary>
        /// Throws when offline. A server-reported failure throws a message containing "Code:",
        /// which the catch block turns into false without trying other URLs. Network errors move to
        /// the next URL until one pass is done, and a final error that is not a WebException is
        /// reported.
        /// </summary>
        public bool TitleSearch(string title, MediaType2 mediaType2, out List<TitleSearchType> resultList, out string errorMessage)
        {
            resultList = null;
            errorMessage = string.Empty;
            if (!StaticHolder.CheckInternetAvailable(ref errorMessage))
            {
                throw new ApplicationException(StaticHolder.NoInternetErrorMsg + " " + errorMessage);
            }

            var retry = 0;
            var originalUrl = _currentUrlIndex;
            while (true)
            {
                try
                {
                    Service.Timeout = ServerTimeOut;

                    var mediaTypeString = StaticHolder.DescriptionAttr(mediaType2);
                    // A DVD search whose title mentions neither "dvd" nor "blu-ray" in any case
                    // gets " DVD" appended; for example "Alien" becomes "Alien DVD", and "Alien
                    // Blu-ray" is left alone.
                    if (mediaType2 == MediaType2.DVD && (!title.ToLower().Contains("dvd") && !title.ToLower().Contains("blu-ray")))
                    {
                        title += " DVD";
                    }

                    var titleSearchResult = Service.TitleSearch(StaticHolder.AmazonCountryString[(int)PreferenceClass.CurrentCountry],
                        PreferenceClass.UserID, PreferenceClass.Password, PreferenceClass.DeviceKey,
                        ProgramID, (mediaType2 == MediaType2.Paperback ? title + " Paperback" : title),
                         mediaTypeString);
                    if (titleSearchResult.IsSuccessful)
                    {
                        var searchResults = titleSearchResult.MatchedItems;
                        resultList = searchResults.Select(item => new TitleSearchType
                        {
                            ASIN = item.ASIN,
                            Category = item.Category,
                            FullTitle = item.Title,
                            ImageUrl = item.ImageURL,
                            SalesRank = item.SalesRank.ToString(CultureInfo.CurrentCulture),
                        }).ToList();

                        // Paperback searches run a second search with " Hardcover" appended to the
                        // unsuffixed title and add its matches after the first results. A failure
                        // of this second search is ignored.
                        if (mediaType2 == MediaType2.Paperback)
                        {
                            var titleSearchResult2 = Service.TitleSearch(StaticHolder.AmazonCountryString[(int)PreferenceClass.CurrentCountry],
                        PreferenceClass.UserID, PreferenceClass.Password, PreferenceClass.DeviceKey,
                        ProgramID, title + " Hardcover", mediaTypeString);
                            if (titleSearchResult2.IsSuccessful)
                            {
                                var searchResults2 = titleSearchResult2.MatchedItems;
                                var moreItems = searchResults2.Select(item => new TitleSearchType
                                {
                                    ASIN = item.ASIN,
                                    Category = item.Category,
                                    FullTitle = item.Title,
                                    ImageUrl = item.ImageURL,
                                    SalesRank = item.SalesRank.ToString(CultureInfo.CurrentCulture),
                                }).ToList();

                                resultList.AddRange(moreItems);
                            }
                        }
                    }
                    else
                    {
                        errorMessage =
                            $"Code: {titleSearchResult.FailedErrorCode} Message: {titleSearchResult.ErrorMessage} R: {Service.Url}";
                        throw new ApplicationException(errorMessage);
                    }
                    return titleSearchResult.IsSuccessful;
                }
                catch (Exception ex)
                {
                    // Any exception whose message contains "Code:" ends the search with false, not
                    // just the one thrown above.
                    if (ex.Message.Contains("Code:")) return false;

                    if (GetAnotherServer(_liveUrls, originalUrl, ref _currentUrlIndex))
                    {
                        Service = new LiveQuery
                        {
                            AllowAutoRedirect = true,
                            Url = _liveUrls[_currentUrlIndex],
                        };
                        continue;
                    }

                    if (!(ex is WebException))
                    {
                        StaticHolder.ReportCrash($"Title search Title={title} retry={retry} Message={errorMessage}; Country={StaticHolder.AmazonCountryString[(int)PreferenceClass.CurrentCountry]}; Msg: {ex.Message}", ex);
                    }
                    return false;
                }
            }

        }
        /// <summary>
        /// Stores the barcode and appends it on the thread pool without waiting; the caller learns
        /// nothing about write failures, which are only reported.
        /// </summary>
        public void SaveNotFound(string input)
        {
        _notfoundBarcode = input;
        Task.Run(SaveNotFoundAsync);
        }
        /// <summary>
        /// The first lock resolves the file name, returning quietly when there is no application
        /// path; the second appends the barcode followed by CRLF. The StreamWriter opened with
        /// append true creates the file when missing.
        /// </summary>
        private void SaveNotFoundAsync()
        {
        try
        {
            lock (Locker)
            {

                if (string.IsNullOrEmpty(_notFoundFileName))
                {
                    if (string.IsNullOrEmpty(StaticHolder.ApplicationPath))
                    {
                        return;
                    }
                    _notFoundFileName = Path.Combine(StaticHolder.ApplicationPath, "isbn.txt");
                }
            }
            lock (Locker)
            {
                using (var sw = new StreamWriter(_notFoundFileName, true))
                {
                    sw.Write(_notfoundBarcode);
                    sw.Write("\r\n");
                    sw.Flush();
                }
            }
        }
        catch (Exception ex)
        {
            StaticHolder.ReportCrash("SaveNotFound", ex);
        }
        }
        /// <summary>
        /// Fetches up to 244 chart points for the item on the thread pool and turns them into
        /// ItemHistoryType entries dated 3 days apart. Failures rotate to the next URL, and the
        /// result is applied only if the item's barcode is still the current UPC input. lineNumber
        /// and callerMemberName are filled in by the compiler's caller-info attributes and only go
        /// into _breadcrumb.
        /// </summary>
        public async Task GetHistoryData(ItemReturnInfo itemReturnInfo, bool onlyFromCache, [CallerLineNumber] int lineNumber = 0, [CallerMemberName] string callerMemberName = "")
        {
            var barcode = itemReturnInfo.InputBarcode;

            // 244 points taken 3 days apart span 729 days, from today back to point 243.
            var trendSetting = new RankPriceTrendSetting { NumOfDataPointsInTrend = 244, NumOfDaysSeparatedInTrend = 3 };

            var currentTime = DateTime.Now;
            var formattedTime = currentTime.ToString("mm:ss:fff");

            // Returns when a fetch for the same UPC input is already running; a different input
            // starts a new fetch alongside it.
            if (_getHistoryDataTaskisRunning && _currentCheckUPCInput == StaticHolder.UpcInput)
            {
                return;
            }

            _getHistoryDataTaskisRunning = true;

            _breadcrumb = $"{formattedTime}: {callerMemberName}; {lineNumber}; {PreferenceClass.OperationMode}; {itemReturnInfo.ASIN};{StaticHolder.UpcInput}; ";

            _currentCheckUPCInput = StaticHolder.UpcInput;
            var historyList = new List<ItemHistoryType>();

            await Task.Run(() =>
            {
                var originalIndex = _currentUrlIndex;

                while (true)
                {
                    var breadcrumb = new StringBuilder();
                    try
                    {
                        breadcrumb.Append("1");
                        LiveChartResult st;
                        var asin = string.IsNullOrEmpty(itemReturnInfo.ASIN)
                            ? itemReturnInfo.InputBarcode.Trim()
                            : itemReturnInfo.ASIN;

                        // Book items query by the trimmed input barcode rather than the ASIN: 13
                        // characters go through Util.ConvertTo10, 9 characters get "X" appended,
                        // and other lengths are used unchanged.
                        if (itemReturnInfo.MediaType == MediaType.Book)
                        {
                            var temp = itemReturnInfo.InputBarcode.Trim();
                            if (temp.Length == 13)
                            {
                                asin = Util.ConvertTo10(temp);
                            }
                            else if (temp.Length == 9)
                            {
                                asin = temp + "X";
                            }
                            else
                            {
                                asin = temp;
                            }
                        }

                        // The cache duration from GetCacheDurationInMinutes is sent with this
                        // call. An empty reply falls back to LiveChartInfo, which returns a typed
                        // result instead of JSON text.
                        var response = Service.LiveChartInfoRed(StaticHolder.AmazonCountryString[(int)PreferenceClass.CurrentCountry],
                            PreferenceClass.UserID, PreferenceClass.Password, PreferenceClass.DeviceKey,
                            ProgramID, asin, trendSetting, GetCacheDurationInMinutes(itemReturnInfo));

                        if (!string.IsNullOrEmpty(response))
                        {
                            st = JsonConvert.DeserializeObject<LiveChartResult>(response);
                        }
                        else
                        {
                            st = Service.LiveChartInfo(StaticHolder.AmazonCountryString[(int)PreferenceClass.CurrentCountry],
                            PreferenceClass.UserID, PreferenceClass.Password, PreferenceClass.DeviceKey,
                            ProgramID, asin, trendSetting);
                        }

                        // A null result or missing trend data ends the loop without trying another
                        // URL, since it is not an exception.
                        if (st == null)
                        {
                            StaticHolder.ReportCrash("GetHistoryData: " + Service.Url, new NullReferenceException("st is null"));
                            break;
                        }
                        breadcrumb.Append("2");
                        if (st.IsSuccessful)
                        {
                            if (st.RankPriceTrendData == null)
                            {
                                StaticHolder.ReportCrash("GetHistoryData2: " + Service.Url, new NullReferenceException("st.RankPriceTrendData is null"));
                                break;
                            }
                            if (st.RankPriceTrendData != null)
                            {
                                // The fair price is set on the item as soon as data arrives, even
                                // if the history list is later not applied. HistoryList is
                                // replaced here by an empty list until the end of the method.
                                itemReturnInfo.FairValue = (decimal)st.RankPriceTrendData.FairPriceDiv10 / 10;
                                breadcrumb.Append($"L={st.RankPriceTrendData.RankMultiply1000Desc.Length}");
                                itemReturnInfo.HistoryList = new List<ItemHistoryType>();
                                if (st.RankPriceTrendData.RankMultiply1000Desc != null)
                                {
                                    itemReturnInfo.HistoryList.Clear();
                                    // An oversized reply is only reported; all of its points are
                                    // still processed.
                                    if (st.RankPriceTrendData.RankMultiply1000Desc.Length > trendSetting.NumOfDataPointsInTrend)
                                    {
                                        StaticHolder.ReportCrash($"History data overflow: {trendSetting.NumOfDataPointsInTrend} ::   ${st.RankPriceTrendData.RankMultiply1000Desc.Length}", new ApplicationException("History data overflow"));
                                    }
                                    for (var i = 0;
                                        i < st.RankPriceTrendData.RankMultiply1000Desc.Length;
                                        ++i)
                                    {
                                        // Stops at the length of the shorter price array. If
                                        // either price array is null, every point is skipped and
                                        // the list stays empty.
                                        if (st.RankPriceTrendData.UsedBBDiv10Desc != null &&
                                            st.RankPriceTrendData.LowestUsedDiv10Desc != null &&
                                            (i >= st.RankPriceTrendData.LowestUsedDiv10Desc.Length ||
                                             i >= st.RankPriceTrendData.UsedBBDiv10Desc.Length))
                                        {
                                            StaticHolder.ReportCrash(
                                                $"{st.RankPriceTrendData.RankMultiply1000Desc.Length} {st.RankPriceTrendData.LowestUsedDiv10Desc.Length} {st.RankPriceTrendData.UsedBBDiv10Desc.Length}",
                                                new ArgumentOutOfRangeException(
                                                    "GetHistoryDataAsync"));
                                            break;
                                        }
                                        if (st.RankPriceTrendData.UsedBBDiv10Desc == null ||
                                            st.RankPriceTrendData.LowestUsedDiv10Desc == null)
                                        {
                                            continue;
                                        }

                                        // Point i is dated i times 3 days back, with rank
                                        // multiplied by 1000 and prices divided by 10; for example
                                        // i = 10 with values 2.5, 150 and 180 gives 30 days ago,
                                        // rank 2500, lowest 15.0 and buy box 18.0.
                                        var hist = new ItemHistoryType
                                        {
                                            Date = DateTime.Now.AddDays(-i * trendSetting.NumOfDaysSeparatedInTrend),
                                            Rank = (ulong)(st.RankPriceTrendData.RankMultiply1000Desc[i] * 1000),
                                            LowestPrice = (decimal)st.RankPriceTrendData.LowestUsedDiv10Desc[i] / 10,
                                            UsedBB = (decimal)st.RankPriceTrendData.UsedBBDiv10Desc[i] / 10
                                        };
                                        // A zero rank takes the average rank when that is 1000 or
                                        // lower; AvgSalesRank 800 with rank 0 gives 800, while an
                                        // average of 5000 keeps 0.
                                        if (itemReturnInfo.AvgSalesRank <= 1000ul && hist.Rank == 0)
                                        {
                                            hist.Rank = itemReturnInfo.AvgSalesRank;
                                        }
                                        historyList.Add(hist);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions move to the next URL until one pass is done; the last failure
                        // is reported and leaves historyList as filled so far.
                        if (GetAnotherServer(_liveUrls, originalIndex, ref _currentUrlIndex))
                        {
                            Service = new LiveQuery
                            {
                                AllowAutoRedirect = true,
                                Url = _liveUrls[_currentUrlIndex],
                            };
                            continue;
                        }
                        StaticHolder.ReportCrash($"GetHistoryData: {breadcrumb}", ex);
                    }
                    break;
                }
            });

            // Compared ordinally and ignoring case, so a fetch that finishes after
            // StaticHolder.UpcInput has moved to another barcode leaves HistoryList as set inside
            // the task.
            var areEqual = String.Equals(itemReturnInfo.InputBarcode, StaticHolder.UpcInput, StringComparison.OrdinalIgnoreCase);
            if (areEqual)
            {
                // Trims trailing points where price, buy box and rank are all zero. For example,
                // 244 points whose last 40 are empty keep 204. If no point has data, nothing is
                // removed and the whole list is kept.
                for (var index = historyList.Count - 1; index >= 0; index--)
                {
                    if (historyList[index].LowestPrice != decimal.Zero ||
                        historyList[index].UsedBB != decimal.Zero ||
                        historyList[index].Rank > 0)
                    {
                        if (index == historyList.Count - 1)
                        {
                            break;
                        }

                        historyList.RemoveRange(index + 1, historyList.Count - index - 1);
                        break;
                    }
                }
                itemReturnInfo.HistoryList = historyList;
            }

            // Cleared after the task is awaited; exceptions inside the task are caught there, so
            // the flag is reset even when the fetch failed.
            _getHistoryDataTaskisRunning = false;
        }
        /// <summary>
        /// Picks the cache duration in minutes from the sales count, or from rank when the count is
        /// unknown (-1). The values are 4320, 10080, 20160, 30240 and 40320, that is 3, 7, 14, 21
        /// and 28 days. Cases are tested top to bottom: a count of 31 or more gives 3 days, 16 to
        /// 30 gives 7, 6 to 15 gives 14, 0 gives 28 and 1 to 5 gives 21.
        /// </summary>
        private int GetCacheDurationInMinutes(ItemReturnInfo itemReturnInfo)
        {
            switch (itemReturnInfo.SaleCount)
            {
                case < 0:
                    // The average rank is preferred when set. For example, a count of -1 with
                    // average 0 and rank 350000 falls into the over-100000 case and returns 10080.
                    var rank = itemReturnInfo.AvgSalesRank > 0 ? itemReturnInfo.AvgSalesRank : itemReturnInfo.SalesRank;
                    switch (rank)
                    {
                        case > 2000000:
                            return 30240;
                        case > 500000:
                            return 20160;
                        case > 100000:
                            return 10080;
                        case > 0:
                            return 4320;
                        default:
                            return 40320;
                    }
                case > 30:
                    return 4320;
                case > 15:
                    return 10080;
                case > 5:
                    return 20160;
                case 0:
                    return 40320;
                default:
                    return 30240;
            }
        }
        /// <summary>
        /// Always checks used conditions, and new conditions only for non-media items. The result
        /// starts as unknown, so a call that throws leaves RestrictedItem as Unknown. The tuple is
        /// false, carrying the server's code and message, when the merchant ID is missing, auth has
        /// expired or an error message came back.
        /// </summary>
        public async Task<(bool success, string errorCode, string errorMessage)> CheckRestriction(ItemReturnInfo returnInfo, string marketCode, string userId, string password, string deviceId)
        {
            var checkUsed = true;
            var checkNew = !ItemReturnInfo.IsMedia(returnInfo.MediaType);
            RestrictionResult result = new RestrictionResult { IsUnknown = true };
            try
            {
                result = await Task.Run(() => Service.LiveCheckRestriction(marketCode, userId, password, deviceId,returnInfo.ASIN, checkUsed, checkNew,false));
            }
            catch (WebException)
            {
            }
            catch (Exception ex)
            {
                try
                {
                    // Only the host of the service URL is reported; a URL that cannot be parsed
                    // skips the report.
                    var serviceUri = new Uri(Service.Url);
                    StaticHolder.ReportCrash("LiveCheckRestriction:" + serviceUri.Host, ex);
                }
                catch (Exception)
                {
                }
            }
            if (result.IsAllowed)
            {
                returnInfo.RestrictedItem = RestrictionType.Allow;
            }
            else if (result.IsRetricted)
            {

                var restrictedOnAcceptable = false;
                var restrictedOnGood = false;
                var restrictedOnVeryGood = false;
                var restrictedOnLikeNew = false;
                var restrictedOnNew = false;
                // Each restricted detail sets the flag for its sub-condition; codes other than
                // these five are ignored.
                foreach (var restrictedCondition in result.RestrictedDetails)
                {
                    if (restrictedCondition.SCondId == AmazonSubConditionCode.Acceptable)
                    {
                        restrictedOnAcceptable = true;
                    }
                    else if (restrictedCondition.SCondId == AmazonSubConditionCode.Good)
                    {
                        restrictedOnGood = true;
                    }
                    else if (restrictedCondition.SCondId == AmazonSubConditionCode.VeryGood)
                    {
                        restrictedOnVeryGood = true;
                    }
                    else if (restrictedCondition.SCondId == AmazonSubConditionCode.LikeNew)
                    {
                        restrictedOnLikeNew = true;
                    }
                    else if (restrictedCondition.SCondId == AmazonSubConditionCode.New)
                    {
                        restrictedOnNew = true;
                    }
                }

                // Check for Item Restriction
                var isRestriction = true;
                if (checkUsed)
                {
                    // An item counts as restricted only when all four used sub-conditions are
                    // restricted and, for non-media items, new as well. For example, a media item
                    // restricted only on Good and VeryGood is marked Allow.
                    isRestriction = isRestriction && restrictedOnAcceptable && restrictedOnGood && restrictedOnVeryGood && restrictedOnLikeNew;
                }
                if (checkNew)
                {
                    isRestriction = isRestriction && restrictedOnNew;
                }
                returnInfo.RestrictedItem = isRestriction ? RestrictionType.Restricted : RestrictionType.Allow;
            }
            else if (result.IsUnknown || result.IsMerchantIdNotFound || result.IsMwsAuthExpired)
            {
                returnInfo.RestrictedItem = RestrictionType.Unknown;
            }

            if (result.IsMerchantIdNotFound || result.IsMwsAuthExpired || !string.IsNullOrEmpty(result.ErrorMessage))
            {
                var errorCode = result.FailedErrorCode.ToString();
                var errorMessage = result.ErrorMessage;
                return (false, errorCode, errorMessage);
            }
            return (true, string.Empty, string.Empty);
        }
        /// <summary>
        /// Returns the server's version string for ProgramID, or an empty string after reporting
        /// any exception.
        /// </summary>
        public string GetLatestVersion()
        {
            try
            {
                return Service.GetLatestAppVersion(ProgramID);
            }
            catch (Exception ex)
            {
                StaticHolder.ReportCrash("GetLatestVersion: " + Service.Url, ex);
                return string.Empty;
            }
        }
        /// <summary>
        /// Returns the server's reply on success and the exception message on failure, so both come
        /// back as plain strings.
        /// </summary>
        public string EmailManual(string email)
        {
            try
            {
                return Service.EmailManual(PreferenceClass.UserID, PreferenceClass.Password, email);
            }
            catch (Exception ex)
            {
                StaticHolder.ReportCrash("EmailManual: " + Service.Url, ex);
                return ex.Message;
            }
        }
        /// <summary>
        /// Writes the URL, user and answer to the console and returns the server's flag. Any
        /// exception is swallowed and gives false.
        /// </summary>
        public bool isActiveiOSSubscriber(string userID)
        {
            try
            {
                var st = Service.HasAcitveIosSubscription(userID);

                Console.WriteLine($"service URL={Service.Url} user ID={userID} st ={st}");
                return st;
            }
            catch (Exception)
            {
            }
            return false;
        }

    }
}
