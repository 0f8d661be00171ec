/*
 * Holds app-wide static state and helpers: the current result array and selected index,
 * per-country tables of site addresses and culture names, storage paths, input classification,
 * connectivity and storage checks, profit lookup, rating metrics and crash reporting. Most country
 * data is read by casting PreferenceClass.CurrentCountry to int and indexing parallel eight-entry
 * arrays, so those arrays must keep one country order. Paths are layered: ApplicationStorePath
 * feeds ApplicationPath and DownloadPath, which feed DataPath, UnZipPath, TmpDownloadPath and the
 * fixed file names, and several of these create folders or change a setting when read. CheckInput
 * stores the normalized input in UpcInput, which ReportCrash adds to each report it sends.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

using Android.App;
using Android.OS;
using Android.Speech.Tts;

using ICSharpCode.SharpZipLib.Zip;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Xml;
using System.Globalization;
using Java.Security;
using Android.Provider;
using Android.Net;
using Android.Content;
using Interface.Models;
using System.Text;
using Android.Telephony;
using Microsoft.AppCenter.Crashes;

namespace Interface
{
    public static class StaticHolder
    {
        public static int CheckCount = 0;
        /// <summary>
        /// Read by FormatPriceValue: while true, prices of 100 or more keep two decimals instead of
        /// being cut to a whole number.
        /// </summary>
        public static bool JustDidLiveSearch = false;
        /// <summary>
        /// Holds 1024 × 1024 (2^20), not 10^6, so anything divided by it is scaled by 2^20 rather
        /// than by a decimal million.
        /// </summary>
        public static double OneMillion = 1048576;
        public static int MAX_WIDTH = 200;
        public static int MAX_HEIGHT = 266;
        public static int MAX_TITLE_LENGTH = 80;
        public static string NoInternetErrorMsg = "No Internet connection. ";
        /// <summary>
        /// Shared results of the current lookup. SelectedWhichResultToDisplay is clamped against
        /// its length, UnitOfMass looks at element 0, and GetProfit reads the selected element;
        /// null and empty both count as no results.
        /// </summary>
        public static ItemReturnInfo[] ReturnInfos;
        public static TextToSpeech Mts;
        public static string oldDatabaseFolder;
        public static bool IsWatchNotifiedAboutBackground;
        public static string DatabaseTime;

        private static NumberFormatInfo _numberFormatInfo;
        private static bool? _convertPoundToKg;
        private static bool _builtInStorageWarning = false;

        public static string LastUpdate
        {
            // Returns its own name as a fixed string; no time or stored state is read.
            get { return "LastUpdate"; }
        }
        public static bool DatabaseReady = true;
        #region xml tags and attributes
        /// <summary>
        /// Bare file names; TriggerFile, ProfitTriggerFile and TriggerSetFile join them onto
        /// ApplicationPath.
        /// </summary>
        public static string TriggerFileName = "triggers.xml";
        public static string ProfitTriggerFileName = "profittrigger.xml";
        public static string TriggerSetFileName = "profitTriggerSet.xml";
        /// <summary>
        /// Product-page prefixes, one per country index. Like every eight-entry array in this
        /// region, position k must describe the same country as AmazonCountryString[k], because all
        /// of them are read with the same country int.
        /// </summary>
        public static readonly string[] Keepa = new string[] { "https://keepa.com/#!product/1-",
                                                               "https://keepa.com/#!product/6-",
                                                               "https://keepa.com/#!product/2-",
                                                               "https://keepa.com/#!product/4-",
                                                               "https://keepa.com/#!product/3-",
                                                               "https://keepa.com/#!product/8-",
                                                               "https://keepa.com/#!product/9-",
                                                               "https://keepa.com/#!product/5-"};
        /// <summary>
        /// Mobile site roots in the shared country order, each ending in a slash so a path can be
        /// appended directly.
        /// </summary>
        public static readonly string[] EBaySites = new string[] { "https://m.ebay.com/",
                                                                   "https://m.ebay.ca/",
                                                                   "https://m.ebay.co.uk/",
                                                                   "https://m.ebay.fr/",
                                                                   "https://m.ebay.de/",
                                                                   "https://m.ebay.it/",
                                                                   "https://m.ebay.es/",
                                                                   "https://m.ebay.co.jp/" };

        /// <summary>
        /// {0} is the string.Format slot for the ISBN; entries after the first add the destination
        /// and currency for the country at that index.
        /// </summary>
        public static readonly string[] BookFinderSites = new string[] {
            "https://www.bookfinder.com/search/?isbn={0}&new_used=*&mode=basic&st=sr&ac=qr",
            "https://www.bookfinder.com/search/?isbn={0}&new_used=*&destination=ca&currency=CAD&mode=basic&st=sr&ac=qr",
            "https://www.bookfinder.com/search/?isbn={0}&new_used=*&destination=gb&currency=GBP&mode=basic&st=sr&ac=qr",
            "https://www.bookfinder.com/search/?isbn={0}&new_used=*&destination=fr&currency=EUR&mode=basic&st=sr&ac=qr",
            "https://www.bookfinder.com/search/?isbn={0}&new_used=*&destination=de&currency=EUR&mode=basic&st=sr&ac=qr",
            "https://www.bookfinder.com/search/?isbn={0}&new_used=*&destination=it&currency=EUR&mode=basic&st=sr&ac=qr",
            "https://www.bookfinder.com/search/?isbn={0}&new_used=*&destination=es&currency=EUR&mode=basic&st=sr&ac=qr",
            "https://www.bookfinder.com/search/?isbn={0}&new_used=*&destination=jp&currency=YEN&mode=basic&st=sr&ac=qr", };

        /// <summary>
        /// {0} is the string.Format slot for the query text; same country order as the arrays
        /// above.
        /// </summary>
        public static readonly string[] GoogleSites = new string[] { "https://www.google.com/search?q={0}",
                                                               "https://www.google.ca/search?q={0}",
                                                               "https://www.google.co.uk/search?q={0}",
                                                               "https://www.google.fr/search?q={0}",
                                                               "https://www.google.de/search?q={0}",
                                                               "https://www.google.it/search?q={0}",
                                                               "https://www.google.es/search?q={0}",
                                                               "https://www.google.co.jp/search?q={0}" };

        /// <summary>
        /// Culture names per country index, read by CurrencySymbol and CurrentCultureInfo; index 3,
        /// for example, yields "fr-FR".
        /// </summary>
        public static readonly string[] CultureInfos = new string[] { "en-US", "en-CA", "en-GB", "fr-FR", "de-DE", "it-IT", "es-ES", "ja-JP" };
        /// <summary>
        /// Declaration order sets the int values: UnitedStates through Spain are 0–6, None is 7 and
        /// GoLocal is 8. The Description texts are what DescriptionAttr and GetEnumAsArrayItem
        /// return, for example "Deutschland" for Germany.
        /// </summary>
        public enum SupportedCountry
        {
            [Description("US")]
            UnitedStates,
            [Description("Canada")]
            Canada,
            [Description("UK")]
            UnitedKingdom,
            [Description("France")]
            France,
            [Description("Deutschland")]
            Germany,
            [Description("Italia")]
            Italy,
            [Description("Spain")]
            Spain,
            [Description("None")]
            None,
            // A regional marketplace served like the US one.
            [Description("GoLocal")]
            GoLocal,
        }

        /// <summary>
        /// Eight entries, so the valid indexes are 0–7; an int of 8 is outside this array and every
        /// other array of the same shape.
        /// </summary>
        public static readonly string[] AmazonCountryString = new string[] { "US", "CA", "GB", "FR", "DE", "IT", "ES", "JP" };
        /// <summary>
        /// Base addresses without a trailing slash; the GetAmazon...Page helpers append a path that
        /// begins with '/'.
        /// </summary>
        private static readonly string[] AmazonCountrySites = new string[]{"https://www.amazon.com",
                                                                           "https://www.amazon.ca",
                                                                           "https://www.amazon.co.uk",
                                                                           "https://www.amazon.fr",
                                                                           "https://www.amazon.de",
                                                                           "https://www.amazon.it",
                                                                           "https://www.amazon.es",
                                                                           "https://www.amazon.jp"};
        public static readonly string[] KeepaCountrySites = new string[]{"com", // US
                                                                         "ca",  // Canada
                                                                         "uk",  // UK
                                                                         "fr",  // France
                                                                         "de",  // Germany
                                                                         "it",  // Italy
                                                                         "es",  // Spain
                                                                         "jp"}; // Japan
        /// <summary>
        /// Catalog hosts in the shared country order; the last entry uses the co.jp domain while
        /// AmazonCountrySites ends in .jp.
        /// </summary>
        public static readonly string[] ListOnAmazonCountrySites = new string[]{"https://catalog-retail.amazon.com",
                                                                             "https://catalog-retail.amazon.ca",
                                                                             "https://catalog-retail.amazon.co.uk",
                                                                             "https://catalog-retail.amazon.fr",
                                                                             "https://catalog-retail.amazon.de",
                                                                             "https://catalog-retail.amazon.it",
                                                                             "https://catalog-retail.amazon.es",
                                                                             "https://catalog-retail.amazon.co.jp"};
        /// <summary>
        /// Each entry ends with "?asin=" so an ASIN appended by the caller becomes the query value.
        /// </summary>
        public static readonly string[] AmazonApprovalSites = new string[]{"https://sellercentral.amazon.com/hz/approvalrequest/restrictions/approve?asin=",
                                                                             "https://sellercentral.amazon.ca/hz/approvalrequest/restrictions/approve?asin=",
                                                                             "https://sellercentral.amazon.co.uk/hz/approvalrequest/restrictions/approve?asin=",
                                                                             "https://sellercentral.amazon.fr/hz/approvalrequest/restrictions/approve?asin=",
                                                                             "https://sellercentral.amazon.de/hz/approvalrequest/restrictions/approve?asin=",
                                                                             "https://sellercentral.amazon.it/hz/approvalrequest/restrictions/approve?asin=",
                                                                             "https://sellercentral.amazon.es/hz/approvalrequest/restrictions/approve?asin=",
                                                                             "https://sellercentral.amazon.co.jp/hz/approvalrequest/restrictions/approve?asin="};
        /// <summary>
        /// Each entry ends with '?' so query parameters can follow directly.
        /// </summary>
        public static readonly string[] AmazonSigninSites = new string[]{"https://sellercentral.amazon.com/home?",
                                                                         "https://sellercentral.amazon.ca/home?",
                                                                         "https://sellercentral.amazon.co.uk/home?",
                                                                         "https://sellercentral.amazon.fr/home?",
                                                                         "https://sellercentral.amazon.de/home?",
                                                                         "https://sellercentral.amazon.it/home?",
                                                                         "https://sellercentral.amazon.es/home?",
                                                                         "https://sellercentral.amazon.co.jp/home?"};
        /// <summary>
        /// Seller hosts ending in '/', one per country index.
        /// </summary>
        public static readonly string[] AmazonSellerCentralSites = new string[]{"https://sellercentral.amazon.com/",
                                                                                "https://sellercentral.amazon.ca/",
                                                                                "https://sellercentral.amazon.co.uk/",
                                                                                "https://sellercentral.amazon.fr/",
                                                                                "https://sellercentral.amazon.de/",
                                                                                "https://sellercentral.amazon.it/",
                                                                                "https://sellercentral.amazon.es/",
                                                                                "https://sellercentral.amazon.co.jp/"};

        #endregion
        /// <summary>
        /// Filled from the HistSize node by ReadConfigFile and returned from it; the public
        /// TotalSampleNumber does not read this field.
        /// </summary>
        private static int _totalSampleNumber;
        public static ISoundEngine SoundEngine;
        public static string ConfigFilePath;
        /// <summary>
        /// Backing store for the selected result index; only the property setter clamps it, so
        /// writes must go through SelectedWhichResultToDisplay.
        /// </summary>
        private static int _selectedWhichResultToDisplay = 0;
        /// <summary>
        /// The setter stores first and then corrects. A negative value becomes 0, and a value at or
        /// past the end of a non-empty ReturnInfos becomes its last index; each correction is
        /// reported with the caller and input. With ReturnInfos null or empty, any non-negative
        /// value is kept. Example: 3 results and value 5 give 2.
        /// </summary>
        public static int SelectedWhichResultToDisplay
        {
            get { return _selectedWhichResultToDisplay; }
            set
            {
                _selectedWhichResultToDisplay = value;
                // Walks the stack on every assignment to get the immediate caller's method name,
                // which only goes into the report text.
                var method = new StackTrace().GetFrame(1).GetMethod();
                string callingMethod = method.Name;

                if (_selectedWhichResultToDisplay < 0)
                {
                    StaticHolder.ReportCrash($"SelectedWhichResultToDisplay = {_selectedWhichResultToDisplay} {callingMethod} {UpcInput}",
                        new IndexOutOfRangeException(), callingMethod: nameof(SelectedWhichResultToDisplay));
                    _selectedWhichResultToDisplay = 0; // Can not use negative index
                }
                else if (ReturnInfos != null && ReturnInfos.Length > 0)
                {
                    if (_selectedWhichResultToDisplay >= ReturnInfos.Length)
                    {
                        StaticHolder.ReportCrash($"SelectedWhichResultToDisplay 188: Selected={_selectedWhichResultToDisplay} : {ReturnInfos.Length} {callingMethod}:{UpcInput}:{ReturnInfos[0].ASIN} {ReturnInfos[0].InputBarcode}",
                            new IndexOutOfRangeException(ReturnInfos[0].ASIN ?? ""), callingMethod: nameof(SelectedWhichResultToDisplay));
                        _selectedWhichResultToDisplay = ReturnInfos.Length - 1;
                    }
                }
            }
        }
        /// <summary>
        /// Last normalized input, set by CheckInput and added to every crash report as the "UPC"
        /// property.
        /// </summary>
        public static string UpcInput { get; set; }
        /// <summary>
        /// Subtracting the Unix epoch from the UTC time gives the milliseconds java.util.Date
        /// expects; the long cast drops fractional milliseconds. The epoch value has Unspecified
        /// kind, and DateTime subtraction ignores Kind, so it behaves as UTC here. Example: one
        /// second after the epoch gives 1000.
        /// </summary>
        public static Java.Util.Date ConvertDateTimeToJavaorNSDate(DateTime dateTime)
        {
            TimeSpan javaSpan = dateTime.ToUniversalTime() - new DateTime(1970, 1, 1);
            return new Java.Util.Date((long)javaSpan.TotalMilliseconds);
        }
        /// <summary>
        /// Removes every character that \d does not match, so "978-0-13" becomes "978013". \d also
        /// matches non-ASCII Unicode digits, which are kept, and a null argument makes
        /// Regex.Replace throw ArgumentNullException.
        /// </summary>
        public static string RemoveNonDigitFromString(string stringContainNonNumber)
        {
            Regex rgx = new Regex("[^\\d]");
            return rgx.Replace(stringContainNonNumber, "");
        }
        /// <summary>
        /// Only 1, 2 and 3 get "st", "nd" and "rd"; every other value, including 0 and 11–13, gets
        /// "th". So 2 gives "2nd" and 12 gives "12th".
        /// </summary>
        public static string Index2NumberSuffix(int index)
        {
            string suffix = index switch
            {
                1 => "st",
                2 => "nd",
                3 => "rd",
                _ => "th",
            };
            return $"{index}{suffix}";
        }

        /// <summary>
        /// Extension that cuts a string to at most length characters. Null and shorter strings come
        /// back unchanged, and a string exactly length long passes through Substring whole. A
        /// negative length makes Substring throw ArgumentOutOfRangeException.
        /// </summary>
        public static string TruncateAtLetters(this string value, int length)
        {
            if (value == null || value.Length < length)
            {
                return value;
            }

            return value.Substring(0, length);
        }

        /// <summary>
        /// Never cuts inside a word. It finds the first space at or after position length and cuts
        /// there, so the result can be longer than length. Example: "red big dog" with 5 finds the
        /// space at 7 and returns "red big". When no space follows, the whole string is returned.
        /// </summary>
        public static string TruncateAtWord(this string value, int length)
        {
            if (value == null || value.Length < length || value.IndexOf(" ", length) == -1)
            {
                return value;
            }

            return value.Substring(0, value.IndexOf(" ", length));
        }
        public static IEngine Engine { get; set; }
        #region History
        /// <summary>
        /// The getter always returns 0 and the setter discards its value; the count read from the
        /// config file stays in _totalSampleNumber.
        /// </summary>
        public static int TotalSampleNumber
        {
            get
            {
                return 0;
            }
            set { }
        }

        /// <summary>
        /// Loaded lazily: while no value has been set or loaded, it asks FBAFee.ReadConfigFile to
        /// load settings. GetValueOrDefault then turns a value that is still missing into false, so
        /// callers never get null despite the nullable type.
        /// </summary>
        public static bool? ConvertPoundToKg
        {
            get
            {
                if (!_convertPoundToKg.HasValue)
                {
                    FBAFee.ReadConfigFile();
                }
                
                return _convertPoundToKg.GetValueOrDefault();
            }
            set { _convertPoundToKg = value; }
        }
        /// <summary>
        /// Reads Config.xml from DataPath: HistSize goes into _totalSampleNumber, and
        /// ConvertPoundToKg is true only for the integer 1 and false when its node is absent. A
        /// missing file returns 0 and leaves the conversion flag unset. Any failure, including
        /// DataPath throwing when there is no download path or a node holding non-numeric text, is
        /// reported, and the stored count is returned.
        /// </summary>
        private static int ReadConfigFile()
        {
            try
            {
                string filePath = Path.Combine(DataPath, "Config.xml");
                if (!File.Exists(filePath))
                {
                    return 0;
                }
                XmlDocument xmlDoc = new XmlDocument();
                // With a null resolver, external DTDs and entities referenced by the file are not
                // fetched during Load.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(filePath);
                // Read history size
                XmlNode NodeSampleNumber = xmlDoc.DocumentElement.SelectSingleNode("HistSize");
                if (NodeSampleNumber != null)
                {
                    _totalSampleNumber = Convert.ToInt32(NodeSampleNumber.InnerText);
                }

                NodeSampleNumber = xmlDoc.DocumentElement.SelectSingleNode("ConvertPoundToKg");
                if (NodeSampleNumber != null)
                {
                    // Example: "1" gives true, and "0" or "2" give false. Text such as "yes" makes
                    // Convert.ToInt32 throw into the catch, which leaves the flag as it was.
                    _convertPoundToKg = Convert.ToInt32(NodeSampleNumber.InnerText) == 1;
                }
                else
                {
                    _convertPoundToKg = false;
                }
            }
            catch (Exception x)
            {
                  ReportCrash(nameof(TotalSampleNumber), x);
            }

            return _totalSampleNumber;
        }
        #endregion

        /// <summary>
        /// The getter rebuilds _numberFormatInfo as a writable copy of the current country's
        /// culture number format and returns an empty string. The setter acts only on null or empty
        /// input, clearing the cached format; any other value is ignored.
        /// </summary>
        public static string CurrencySymbol
        {
            get
            {
                _numberFormatInfo = (NumberFormatInfo)new CultureInfo(CultureInfos[(int)PreferenceClass.CurrentCountry]).NumberFormat.Clone();
                return string.Empty;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    _numberFormatInfo = null;
                }
            }
        }

        /// <summary>
        /// Metric only for live results: when the first result came from a live search and the
        /// country index is non-zero, it returns "kg". Local results, no results, or index 0 give
        /// "pound".
        /// </summary>
        public static string UnitOfMass
        {
            get
            {
                if (ReturnInfos != null && ReturnInfos.Length > 0 && ReturnInfos[0].LiveOrLocalSearch == OperateModeType.Live)
                {
                    return ((int)PreferenceClass.CurrentCountry != 0) ? "kg" : "pound";
                }

                return "pound";
            }
        }

        /// <summary>
        /// Gets unit of mass short. The suggestion is not to use it in LIVE search
        /// </summary>
        /// <value>The unit of mass short.</value>
        public static string UnitOfMassShort
        {
            // Unlike UnitOfMass, this ignores where the results came from: any non-zero country
            // index gives "kg" and index 0 gives "lb".
            get
            {
                return ((int)PreferenceClass.CurrentCountry != 0) ? "kg" : "lb";
            }
        }

        /// <summary>
        /// Culture name for the current country, taken from CultureInfos; a country int outside 0–7
        /// throws IndexOutOfRangeException.
        /// </summary>
        public static string CurrentCultureInfo()
        {
            return CultureInfos[(int)PreferenceClass.CurrentCountry];
        }

        /// <summary>
        /// Casts the int straight to SupportedCountry. Values 0–6 map to a per-country product base
        /// address; any other value, including None (7) and GoLocal (8), throws
        /// ApplicationException with the value's name in the message.
        /// </summary>
        public static string CamelSite(int input)
        {
            SupportedCountry index = (SupportedCountry)input;
            return index switch
            {
                SupportedCountry.UnitedStates => "https://camelcamelcamel.com/product/",
                SupportedCountry.Canada => "https://ca.camelcamelcamel.com/product/",
                SupportedCountry.UnitedKingdom => "https://uk.camelcamelcamel.com/product/",
                SupportedCountry.France => "https://fr.camelcamelcamel.com/product/",
                SupportedCountry.Germany => "https://de.camelcamelcamel.com/product/",
                SupportedCountry.Italy => "https://it.camelcamelcamel.com/product/",
                SupportedCountry.Spain => "https://es.camelcamelcamel.com/product/",
                _ => throw new ApplicationException(index.ToString() + " is not supported"),
            };
        }
        public static bool IsSdPresent()
        {
            return ExternalSdStorageHelper.HasExternalPath();
        }

        /// <summary>
        /// On API level 28 or lower it asks the SD helper for the removable card path; newer levels
        /// return ApplicationStorePath instead.
        /// </summary>
        public static string SdCardPath()
        {
            return (int)Build.VERSION.SdkInt <= 28 ? ExternalSdStorageHelper.GetExternalSdCardPath() : ApplicationStorePath;
        }

        /// <summary>
        /// Builds a device key from three parts joined in order: the telephony device ID, a
        /// 13-digit string of build-property lengths, and the Android ID. Each part falls back to
        /// empty on its own failure, so a key still forms from whichever parts succeed. The joined
        /// text is MD5-hashed and hex-encoded and then prefixed with "android", which gives 39
        /// characters, or just "android" if hashing fails.
        /// </summary>
        public static string GetDeviceKey_Combined()
        {
            TelephonyManager tm = null;
            try
            {
                // A failure here is reported and leaves tm null, so the device-ID part stays
                // empty.
                tm = (TelephonyManager)PreferenceClass.ApplicationContext.GetSystemService(Context.TelephonyService);
            }
            catch (Exception px)
            {
                ReportCrash("TelephonyMgr: activity.GetSystemService", px);
            }

            string m_szDevIDShort = string.Empty;
            try
            {
                if (tm != null)
                {
                    m_szDevIDShort = tm.DeviceId;
                }
            }
            catch (Exception)
            {
                m_szDevIDShort = string.Empty;
            }

            string m_szDevIDShort2;
            try
            {
                // 13 digits
                m_szDevIDShort2 = string.Empty +
                    (Build.Board.Length % 10).ToString() +
                    (Build.Brand.Length % 10).ToString() +
                    (Build.CpuAbi.Length % 10).ToString() +
                    (Build.Device.Length % 10).ToString() +
                    (Build.Display.Length % 10).ToString() +
                    (Build.Host.Length % 10).ToString() +
                    (Build.Id.Length % 10).ToString() +
                    (Build.Manufacturer.Length % 10).ToString() +
                    (Build.Model.Length % 10).ToString() +
                    (Build.Product.Length % 10).ToString() +
                    (Build.Tags.Length % 10).ToString() +
                    (Build.Type.Length % 10).ToString() +
                    (Build.User.Length % 10).ToString();
            }
            catch (Exception ax)
            {
                ReportCrash("TelephonyMgr: Build has issue", ax);
                m_szDevIDShort2 = string.Empty;
            }

            string m_szAndroidID;
            try
            {
                // Reads Settings.Secure.AndroidId through the application context's content
                // resolver; a failure leaves this part empty.
                m_szAndroidID = Android.Provider.Settings.Secure.GetString(PreferenceClass.ApplicationContext.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
            }
            catch (Exception bx)
            {
                ReportCrash("TelephonyMgr: m_szAndroidID", bx);
                m_szAndroidID = string.Empty;
            }

            // compute md5
            string m_szAllID = m_szDevIDShort + m_szDevIDShort2 + m_szAndroidID;
            string m_szUniqueID = string.Empty;

            try
            {
                MessageDigest m = MessageDigest.GetInstance("MD5");
                System.Text.ASCIIEncoding enc = new System.Text.ASCIIEncoding();
                // ASCII encoding yields one byte per character, so the string length equals the
                // byte count passed to Update; characters outside ASCII are encoded as '?' bytes.
                m.Update(enc.GetBytes(m_szAllID), 0, m_szAllID.Length);
                byte[] p_md5Data = m.Digest();

                for (int i = 0; i < p_md5Data.Length; i++)
                {
                    // The mask keeps b in 0–255, and values up to 0xF get a leading '0' so each
                    // byte yields exactly two hex digits. Example: 0x0A becomes "0A" and 0xB4
                    // becomes "B4", so 16 digest bytes make 32 characters.
                    int b = (0xFF & p_md5Data[i]);

                    if (b <= 0xF)
                    {
                        m_szUniqueID += "0";
                    }

                    m_szUniqueID += b.ToString("X");
                }

                m_szUniqueID = m_szUniqueID.ToUpper();
            }
            catch (Exception nsae)
            {
                ReportCrash("TelephonyMgr: No such algorithm like ", nsae);
                m_szUniqueID = string.Empty;
            }

            string uuid = "android" + m_szUniqueID;

            if (uuid.Length > 50)
            {
                uuid = uuid.Substring(0, 50);
            }

            return uuid;
        }

        /// <summary>
        /// Builds a new array of release-note lines on each call, so a caller can change its copy
        /// without affecting later calls.
        /// </summary>
        public static string[] WhatisNew()
        {
            return new string[]{"Add Ziffit Buyback cart",
                                "Support custom action on 2nd and 3rd scanning of the same barcode",
                                "Add option to display profit for FBA vs MF",
                                "Fix profit for highlight offer based on Profit Calculation screen selection",
                                "Improve startup time",
                                "Fix duplicate accept count in the Summary screen",
                                "Update to the 2022/07 USPS Media Mail rate"};
        }

        #region Background Menthods
        /// <summary>
        /// Storage root: public external storage on API 28 or lower, otherwise the folder .NET
        /// returns for SpecialFolder.MyDocuments. SdCardPath, ApplicationPath and DownloadPath all
        /// build on it.
        /// </summary>
        private static string ApplicationStorePath
        {
            get
            {
                string result = string.Empty;
                if ((int)Build.VERSION.SdkInt <= 28)
                {
                    result = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
                }
                else
                {
                    result = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
                }

                return result;
            }
        }

        /// <summary>
        /// True only when ApplicationPath resolves; reading it may create the app folder.
        /// </summary>
        public static bool HasAppPath => !string.IsNullOrEmpty(ApplicationPath);

        /// <summary>
        /// Returns the cached folder only while it still exists on disk. Otherwise it rebuilds
        /// &lt;root&gt;/syvovia and creates it, so a deleted folder is recreated on the next read.
        /// On failure it reports the error, unless the error is UnauthorizedAccessException, and
        /// returns an empty string, which HasAppPath and the file-path properties below treat as
        /// having no folder.
        /// </summary>
        public static string ApplicationPath
        {
            get
            {
                if (!string.IsNullOrEmpty(_applicationPath) && Directory.Exists(_applicationPath))
                {
                    return _applicationPath;
                }

                _applicationPath = Path.Combine(ApplicationStorePath, "syvovia");

                try
                {
                    if (!Directory.Exists(_applicationPath))
                    {
                        Directory.CreateDirectory(_applicationPath);
                    }

                    return _applicationPath;
                }
                catch (Exception x)
                {
                    if (!(x is UnauthorizedAccessException))
                    {
                        StaticHolder.ReportCrash("ApplicationPath: " + _applicationPath, x);
                    }

                    if (string.IsNullOrEmpty(_applicationPath) && !_builtInStorageWarning)
                    {
                        StaticHolder.ReportCrash("Can not create ApplicationPath", x);
                        _builtInStorageWarning = true;
                        var dlg = new AlertDialog.Builder(MainUI);
                        dlg.SetTitle(x.Message);
                        dlg.SetMessage("Disconnect phone from computer or turn off USB mass storage and restart app");
                        dlg.SetPositiveButton("OK", (s, args) => { ((Dialog)s).Dismiss(); });
                        dlg.Create().Show();
                    }

                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Cache for ApplicationPath; it is set before the create attempt, so it holds the path
        /// even when creation failed, and the Directory.Exists check decides whether it is reused.
        /// </summary>
        private static string _applicationPath = null;

        /// <summary>
        /// Two routes. With background download on and SD writing off, it returns a datatemp folder
        /// under the app's external Downloads directory without creating it, and throws if Android
        /// gives no such directory. Otherwise it uses DownloadPath/datatemp and creates that folder
        /// when it is missing.
        /// </summary>
        public static string TmpDownloadPath
        {
            get
            {
                if (PreferenceClass.BackgroundDownload && !PreferenceClass.WriteToExternalSD)
                {
                    var path = MainUI.GetExternalFilesDir(Android.OS.Environment.DirectoryDownloads);

                    if (path != null)
                    {
                        return Path.Combine(path.AbsolutePath, "datatemp");
                    }
                    else
                    {
                        throw new ApplicationException("Can not get external download directory");
                    }
                }

                var tmpDownloadPath = string.IsNullOrEmpty(DownloadPath) ? null : Path.Combine(DownloadPath, "datatemp");

                var deleted = false;
                if (tmpDownloadPath != null && Directory.Exists(tmpDownloadPath))
                {
                    return tmpDownloadPath;
                }

                // Runs at most twice. A first create failure switches to a datatemp2 path, deletes
                // what is there and retries; a second failure is reported and returns an empty
                // string. Example: with no DownloadPath, the first pass throws on purpose and the
                // retry path is the empty string, which Directory.CreateDirectory rejects, so the
                // result is empty.
                while (true)
                {
                    try
                    {
                        if (tmpDownloadPath == null)
                        {
                            tmpDownloadPath = string.Empty;
                            throw new ApplicationException("Download temp path is invalid");
                        }

                        Directory.CreateDirectory(tmpDownloadPath);
                    }
                    catch (Exception x)
                    {
                        if (deleted)
                        {
                            StaticHolder.ReportCrash($"CreateDirectory: path = {tmpDownloadPath}", x);
                            return string.Empty;
                        }
                        else
                        {
                            deleted = true;
                            tmpDownloadPath = string.IsNullOrEmpty(DownloadPath) ? string.Empty : Path.Combine(DownloadPath, "datatemp2");
                            Util.DeleteDirectory(tmpDownloadPath);
                            continue;
                        }
                    }
                    // Reached only after CreateDirectory succeeds, leaving the loop with the
                    // folder that was just created.
                    break;
                }

                return tmpDownloadPath;
            }
        }

        /// <summary>
        /// Extension for any struct; types that are not enums yield "Other". For an enum value it
        /// returns the first DescriptionAttribute on the field of the same name, for example "UK"
        /// for SupportedCountry.UnitedKingdom. Values without the attribute, or combined or
        /// undefined values that have no field of that name, return ToString().
        /// </summary>
        public static string DescriptionAttr<T>(this T enumerationValue) where T : struct
        {
            System.Type type = enumerationValue.GetType();
            if (!type.IsEnum)
            {
                return "Other";
            }

            MemberInfo[] memInfo = type.GetMember(enumerationValue.ToString());
            if (memInfo != null && memInfo.Length > 0)
            {
                object[] attrs = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attrs != null && attrs.Length > 0)
                {
                    return ((DescriptionAttribute)attrs[0]).Description;
                }
            }

            return enumerationValue.ToString();
        }

        /// <summary>
        /// DownloadPath plus "unzip", or null when there is no download path; this getter creates
        /// no unzip folder itself.
        /// </summary>
        public static string UnZipPath
        {
            get
            {
                if (!string.IsNullOrEmpty(DownloadPath))
                {
                    return Path.Combine(DownloadPath, "unzip");
                }

                return null;
            }
        }

        /// <summary>
        /// Returns &lt;storage&gt;/syvovia/&lt;CurrentCountry&gt;, creating it if needed, so each
        /// country keeps its own data. It returns null when no storage root is found.
        /// </summary>
        public static string DownloadPath
        {
            // Reading this can change a setting: if external SD writing is on but no SD path
            // exists, WriteToExternalSD is turned off first. The SD card is used only on API 28 or
            // lower; otherwise the root is ApplicationStorePath. The folder path is returned even
            // when CreateDirectory failed: access denials are only written to the console, and
            // other failures are reported.
            get
            {
                if (PreferenceClass.WriteToExternalSD && string.IsNullOrEmpty(SdCardPath()))
                {
                    PreferenceClass.WriteToExternalSD = false;
                }

                var result = string.Empty;
                if ((int)Build.VERSION.SdkInt <= 28 && PreferenceClass.WriteToExternalSD)
                {
                    result = SdCardPath();
                }
                else
                {
                    result = ApplicationStorePath;
                }

                if (!string.IsNullOrEmpty(result))
                {
                    result = Path.Combine(result, "syvovia");
                    result = Path.Combine(result, PreferenceClass.CurrentCountry.ToString());
                    if (!Directory.Exists(result))
                    {
                        try
                        {
                            Directory.CreateDirectory(result);
                        }
                        catch (UnauthorizedAccessException ux)
                        {
                            Console.WriteLine(ux.Message);
                        }
                        catch (Exception x)
                        {
                            StaticHolder.ReportCrash($"908: {PreferenceClass.WriteToExternalSD} {result}", x);
                        }
                    }
                    return result;
                }
                else
                {
                    // With no storage root at all, a report is attempted on each read, listing the
                    // external storage path and the SD settings, and null is returned.
                    StaticHolder.ReportCrash(string.Format($"AbsolutePath={Android.OS.Environment.ExternalStorageDirectory.AbsolutePath} SD={PreferenceClass.WriteToExternalSD} SDPath={SdCardPath()}"), new NullReferenceException("DownloadPath is null"));
                    return null;
                }
            }
        }

        /// <summary>
        /// Throws ApplicationException instead of returning null. On success DownloadPath is read
        /// twice, so its setting check and folder creation run twice.
        /// </summary>
        public static string DataPath
        {
            get
            {
                if (!string.IsNullOrEmpty(DownloadPath))
                {
                    return Path.Combine(DownloadPath, "data");
                }
                else
                {
                    throw new ApplicationException("No download path!");
                }
            }
        }

        /// <summary>
        /// True when any .zip file exists in the folder or in any subfolder. DirectoryInfo.GetFiles
        /// throws DirectoryNotFoundException for a missing folder, so the path must exist before
        /// this is called.
        /// </summary>
        public static bool IsDirectoryContainingDataFiles(string path)
        {
            var dir = new DirectoryInfo(path);
            var filesInDirectory = dir.GetFiles("*.zip", SearchOption.AllDirectories);
            return filesInDirectory.Length > 0;
        }

        /// <summary>
        /// This property and the file-path properties after it follow one pattern: join a fixed
        /// name onto ApplicationPath, or return an empty string when there is no app folder. Each
        /// read goes through ApplicationPath, which may create the folder.
        /// </summary>
        public static string TriggerFile
        {
            get
            {
                var appPath = ApplicationPath;

                if (!string.IsNullOrEmpty(appPath))
                {
                    return Path.Combine(appPath, TriggerFileName);
                }

                return string.Empty;
            }
        }

        public static string ProfitTriggerFile
        {
            get
            {
                var appPath = ApplicationPath;

                if (!string.IsNullOrEmpty(appPath))
                {
                    return Path.Combine(appPath, ProfitTriggerFileName);
                }

                return string.Empty;
            }
        }

        public static string TriggerSetFile
        {
            get
            {
                var appPath = ApplicationPath;

                if (!string.IsNullOrEmpty(appPath))
                {
                    return Path.Combine(appPath, TriggerSetFileName);
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// File.Exists returns false for an empty path, so a missing app folder reads as no
        /// trigger-set file rather than throwing.
        /// </summary>
        public static bool IsProfitTriggerSetFileExist
        {
            get { return File.Exists(TriggerSetFile); }
        }

        public static string BuyFile
        {
            get
            {
                if (!string.IsNullOrEmpty(ApplicationPath))
                {
                    return Path.Combine(ApplicationPath, "buy.txt");
                }

                return string.Empty;
            }
        }

        public static string SharedFolder
        {
            get
            {
                if (!string.IsNullOrEmpty(ApplicationPath))
                {
                    return Path.Combine(ApplicationPath, "shared");
                }

                return string.Empty;
            }
        }

        public static string BuyFilePDF
        {
            get
            {
                var appPath = ApplicationPath;
                if (!string.IsNullOrEmpty(appPath))
                {
                    return Path.Combine(appPath, "buyReport.pdf");
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Grades six signals of one result into BirdViewMetricsRating values with display text,
        /// using fixed thresholds. Sales rank, sold count and total offers are compared as counts.
        /// The three price grades compare raw decimals, so the same cutoffs apply whatever the
        /// country's currency. A zero price or a sold count of -1 means the value is not set and
        /// gives Unknown.
        /// </summary>
        public static BirdViewMetrics GetBirdViewMetrics(ItemReturnInfo item)
        {
            BirdViewMetrics metrics = new BirdViewMetrics();

            // Sales Rank
            var salesRank = item.AvgSalesRank == 0 ? item.SalesRank : item.AvgSalesRank;

            // A lower rank is better: up to 150,000 is Excellent, 150,001–500,000 Good, up to
            // 1,500,000 Neutral, up to 3,000,000 Bad, and anything higher VeryBad. Example:
            // 600,000 gives Neutral. A rank of 0 counts as unranked and also gives VeryBad.
            if (salesRank > 3000000 || salesRank == 0)
            {
                metrics.AvgSalesRank = BirdViewMetricsRating.VeryBad;
            }
            else if (salesRank > 1500000)
            {
                metrics.AvgSalesRank = BirdViewMetricsRating.Bad;
            }
            else if (salesRank > 500000)
            {
                metrics.AvgSalesRank = BirdViewMetricsRating.Neutral;
            }
            else if (salesRank > 150000)
            {
                metrics.AvgSalesRank = BirdViewMetricsRating.Good;
            }
            else
            {
                metrics.AvgSalesRank = BirdViewMetricsRating.Excellent;
            }

            if (salesRank != 0)
            {
                // Non-zero ranks are shortened by ItemReturnInfo.KiloFormat; a rank of 0 is shown
                // as "NR".
                metrics.AvgSalesRankValue = ItemReturnInfo.KiloFormat(salesRank);
            }
            else
            {
                metrics.AvgSalesRankValue = "NR";
            }

            // Sold-count bands: -1 is Unknown, up to 3 VeryBad, 4–15 Bad, 16–45 Neutral, 46–115
            // Good, above 115 Excellent; 16, for example, is Neutral. Values below -1 also land in
            // VeryBad, and SoldNumberValue stays unset for -1.
            var saleCount = item.SaleCount;

            // Sales Count
            if (saleCount == -1 /*NOT_SET*/)
            {
                metrics.SoldNumber = BirdViewMetricsRating.Unknown;
            }
            else if (saleCount <= 3)
            {
                metrics.SoldNumber = BirdViewMetricsRating.VeryBad;
            }
            else if (saleCount <= 15)
            {
                metrics.SoldNumber = BirdViewMetricsRating.Bad;
            }
            else if (saleCount <= 45)
            {
                metrics.SoldNumber = BirdViewMetricsRating.Neutral;
            }
            else if (saleCount <= 115)
            {
                metrics.SoldNumber = BirdViewMetricsRating.Good;
            }
            else
            {
                metrics.SoldNumber = BirdViewMetricsRating.Excellent;
            }

            if (saleCount != -1 /*NOT_SET*/)
            {
                metrics.SoldNumberValue = $"{saleCount}";
            }

            // FBA Offers
            if (item.LowestOfferPrice == decimal.Zero) // NOT_SET
            {
                // Lowest-offer bands use inclusive upper limits of 7, 10, 13 and 21, while UsedBB
                // and Amazon below use strict ones: a price of exactly 10.00 is Bad here but
                // Neutral for UsedBB. Negative prices fall into VeryBad.
                metrics.LowestOfferPrice = BirdViewMetricsRating.Unknown;
            }
            else if (item.LowestOfferPrice <= 7)
            {
                metrics.LowestOfferPrice = BirdViewMetricsRating.VeryBad;
            }
            else if (item.LowestOfferPrice <= 10)
            {
                metrics.LowestOfferPrice = BirdViewMetricsRating.Bad;
            }
            else if (item.LowestOfferPrice <= 13)
            {
                metrics.LowestOfferPrice = BirdViewMetricsRating.Neutral;
            }
            else if (item.LowestOfferPrice <= 21)
            {
                metrics.LowestOfferPrice = BirdViewMetricsRating.Good;
            }
            else
            {
                metrics.LowestOfferPrice = BirdViewMetricsRating.Excellent;
            }

            if (item.LowestOfferPrice == decimal.Zero)
            {
                metrics.LowestOfferPriceValue = string.Empty;
            }
            else
            {
                // "N2" gives two decimals with group separators in the current culture; 1234.5
                // becomes "1,234.50" under en-US.
                metrics.LowestOfferPriceValue = item.LowestOfferPrice.ToString("N2");
            }

            // Used BB
            if (item.UsedBuyBoxPrice == decimal.Zero) // NOT_SET
            {
                // Strict bands: below 8 is VeryBad, 8 to under 10 Bad, 10 to under 13 Neutral, 13
                // to under 21 Good, and 21 or more Excellent. UsedBBValue is left unset when the
                // price is zero.
                metrics.UsedBB = BirdViewMetricsRating.Unknown;
            }
            else if (item.UsedBuyBoxPrice < 8)
            {
                metrics.UsedBB = BirdViewMetricsRating.VeryBad;
            }
            else if (item.UsedBuyBoxPrice < 10)
            {
                metrics.UsedBB = BirdViewMetricsRating.Bad;
            }
            else if (item.UsedBuyBoxPrice < 13)
            {
                metrics.UsedBB = BirdViewMetricsRating.Neutral;
            }
            else if (item.UsedBuyBoxPrice < 21)
            {
                metrics.UsedBB = BirdViewMetricsRating.Good;
            }
            else
            {
                metrics.UsedBB = BirdViewMetricsRating.Excellent;
            }

            if (item.UsedBuyBoxPrice != decimal.Zero)
            {
                metrics.UsedBBValue = item.UsedBuyBoxPrice.ToString("N2");
            }

            // Amazon
            decimal amazonPrice = decimal.Zero;
            // The Amazon grade uses AmazonPriceNumber and falls back to NewBuyBoxPrice when it is
            // zero. With both zero the grade is Unknown and AmazonValue is not set.
            if (item.AmazonPriceNumber != decimal.Zero)
            {
                amazonPrice = item.AmazonPriceNumber;
            }
            else if (item.NewBuyBoxPrice != decimal.Zero)
            {
                amazonPrice = item.NewBuyBoxPrice;
            }

            if (amazonPrice == decimal.Zero) // NOT_SET
            {
                metrics.Amazon = BirdViewMetricsRating.Unknown;
            }
            else if (amazonPrice < 9)
            {
                metrics.Amazon = BirdViewMetricsRating.VeryBad;
            }
            else if (amazonPrice < 11)
            {
                metrics.Amazon = BirdViewMetricsRating.Bad;
            }
            else if (amazonPrice < 13)
            {
                metrics.Amazon = BirdViewMetricsRating.Neutral;
            }
            else if (amazonPrice < 21)
            {
                metrics.Amazon = BirdViewMetricsRating.Good;
            }
            else
            {
                metrics.Amazon = BirdViewMetricsRating.Excellent;
            }

            if (item.AmazonPriceNumber != decimal.Zero)
            {
                // The display text comes from the AmazonPrice string, parsed by decimal.Parse in
                // the current culture, not from AmazonPriceNumber. That string must therefore
                // parse, or the exception leaves this method.
                metrics.AmazonValue = decimal.Parse(item.AmazonPrice).ToString("N2");
            }
            else if (item.NewBuyBoxPrice != decimal.Zero)
            {
                metrics.AmazonValue = item.NewBuyBoxPrice.ToString("N2");
            }

            // Total Offer Count
            if (item.TotalOffer == 0)
            {
                // Zero offers grade Excellent, the same as 1–49. From 50 offers the grade drops
                // one step per 50, down to VeryBad at 200 or more; 120 offers gives Neutral.
                // Negative counts also grade Excellent.
                metrics.TotalOffers = BirdViewMetricsRating.Excellent;
            }
            else if (item.TotalOffer >= 200)
            {
                metrics.TotalOffers = BirdViewMetricsRating.VeryBad;
            }
            else if (item.TotalOffer >= 150)
            {
                metrics.TotalOffers = BirdViewMetricsRating.Bad;
            }
            else if (item.TotalOffer >= 100)
            {
                metrics.TotalOffers = BirdViewMetricsRating.Neutral;
            }
            else if (item.TotalOffer >= 50)
            {
                metrics.TotalOffers = BirdViewMetricsRating.Good;
            }
            else
            {
                metrics.TotalOffers = BirdViewMetricsRating.Excellent;
            }

            metrics.OffersCount = item.TotalOffer;

            return metrics;
        }

        public static string BuySecondFile
        {
            get
            {
                if (!string.IsNullOrEmpty(ApplicationPath))
                {
                    return Path.Combine(ApplicationPath, "buy.xml");
                }

                return string.Empty;
            }
        }

        public static string BuyBackCartFile
        {
            get
            {
                if (!string.IsNullOrEmpty(ApplicationPath))
                {
                    return Path.Combine(ApplicationPath, "BuyBackCartFile.json");
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Cache for HistoryFile. Only a non-empty path is stored, so a missing app folder is
        /// looked up again on the next read.
        /// </summary>
        private static string _historyFile = string.Empty;
        public static string HistoryFile
        {
            get
            {
                if (!string.IsNullOrEmpty(_historyFile))
                {
                    return _historyFile;
                }

                try
                {
                    var appPath = ApplicationPath;
                    _historyFile = string.IsNullOrEmpty(appPath) ? string.Empty : Path.Combine(appPath, "history.xml");
                }
                catch (Exception)
                {
                    // Any exception while resolving the path returns an empty string, with nothing
                    // cached and nothing reported.
                    return string.Empty;
                }

                return _historyFile;
            }
        }

        private static string _watchFile = string.Empty;
        /// <summary>
        /// Cached the same way as HistoryFile but with no try block, so an exception from resolving
        /// ApplicationPath reaches the caller.
        /// </summary>
        public static string WatchFile
        {
            get
            {
                if (!string.IsNullOrEmpty(_watchFile))
                {
                    return _watchFile;
                }

                var appPath = ApplicationPath;
                _watchFile = string.IsNullOrEmpty(appPath) ? string.Empty : Path.Combine(appPath, "watch.xml");

                return _watchFile;
            }
        }

        public static string PerformanceLog = "PELNELINPerformance";
        public static string PerformanceLog2 = "PELNELINPerformance2";
        public static string TitleScanTag = "TitleScanTag";

        public static int UnZipTime
        {
            get { return 120; }
        }

        public static int UnSevenZipTime
        {
            get { return 180; }
        }

        /// <summary>
        /// Activity that TmpDownloadPath uses for GetExternalFilesDir and that ApplicationPath uses
        /// as the dialog owner; it must be set before those branches run.
        /// </summary>
        public static Activity MainUI { get; set; }
        #endregion
        public static string AppStoreURL
        {
            get { return "market://details?id=com.example.fbascan"; }
        }

        public static string RegistrationLink
        {
            get { return "http://www.registration.example/ent/RegPhone.aspx"; }
        }

        private static IHistoryManager historyManager;

        /// <summary>
        /// Forwards to the HistoryManager type's Instance on every read instead of keeping its own
        /// reference.
        /// </summary>
        public static IHistoryManager HistoryManager => Interface.HistoryManager.Instance;

        /// <summary>A crash report naming the module (or method) it comes from.</summary>
        public static void ReportCrash(string errorCode, Exception exception, string logMod, [CallerLineNumber] int callingFileLineNumber = 0)
        {
            // A third positional string selects this overload, since the other overload's third
            // parameter is an int. logMod is passed on as the calling-method value, and the line
            // number still comes from the original call site.
            ReportCrash(errorCode, exception, callingFileLineNumber, logMod);
        }

        /// <summary>
        /// Sends the exception to App Center Crashes with its stack, the error code, the full
        /// exception text, the user ID, the current UpcInput, the caller name and the caller line.
        /// A named callingMethod argument replaces the compiler-supplied member name. Any failure,
        /// including a null exception making the property list throw, is swallowed, so reporting
        /// never throws to the caller.
        /// </summary>
        public static void ReportCrash(string errorCode, Exception exception, [CallerLineNumber] int callingFileLineNumber = 0, [CallerMemberName] string callingMethod = "hello")
        {
            try
            {
                var properties = new Dictionary<string, string>
                    {
                        { "stack", exception.StackTrace },
                        { "errorCode",  errorCode },
                        { "exception", exception.ToString() },
                        { "user", PreferenceClass.UserID ?? "null" },
                        { "UPC", StaticHolder.UpcInput ?? "null"},
                        { "callingMethod", callingMethod},
                        { "Line", callingFileLineNumber.ToString()},
                    };

                Crashes.TrackError(exception, properties);
            }
            catch (Exception)
            {
            }
        }

        // Convert MediaType2 to MediaType
        public static MediaType ConvertMediaType2ToMediaType(MediaType2 media2)
        {
            // Pairs are matched by name, with Books going to Book and VideoGames to VideoGame; any
            // MediaType2 value not listed becomes Other.
            return media2 switch
            {
                MediaType2.Books => MediaType.Book,
                MediaType2.CD => MediaType.CD,
                MediaType2.VHS => MediaType.VHS,
                MediaType2.DVD => MediaType.DVD,
                MediaType2.Software => MediaType.Software,
                MediaType2.VideoGames => MediaType.VideoGame,
                _ => MediaType.Other,
            };
        }

        /// <summary>
        /// Normalizes one input in place and classifies it. ASINSearch is always assigned;
        /// titleSearch is only ever set to true, so the caller's value carries through in every
        /// other case. The final text is stored in UpcInput. A null input throws on Trim.
        /// </summary>
        public static void CheckInput(ref string input, ref bool titleSearch, out bool ASINSearch)
        {
            input = input.Trim();
            // Example: "97812345678901" (14 characters) becomes its first 13 characters when those
            // pass Util.DoVerifyIsbn; otherwise the input is kept whole.
            if (input.StartsWith("978") && input.Length > 13)
            {
                string tmp = input.Substring(0, 13);
                if (Util.DoVerifyIsbn(ref tmp))
                {
                    input = tmp;
                }
            }
            ASINSearch = IsASIN(input);
            if (!ASINSearch && !StaticHolder.IsDigitsOnly(input))
            {
                // A 10-character input with no spaces that passes ISBN verification is not treated
                // as a title. Util.DoVerifyIsbn takes input by ref, so it can rewrite the value
                // before UpcInput is set. Any other input that mixes in non-digits, such as "blue
                // book", turns on title search.
                if (input.Length == 10 && !input.Contains(" ") && (Util.DoVerifyIsbn(ref input) || IsASIN(input))) // convert ISBN10 - ISBN13
                {
                }
                else
                {
                    titleSearch = true;
                }
            }

            StaticHolder.UpcInput = input;
        }

        /// <summary>
        /// Accepts only ASCII '0'–'9'. An empty string returns true because All over no characters
        /// is true, and null throws.
        /// </summary>
        public static bool IsDigitsOnly(String str)
        {
            return str.All((c) => c >= '0' && c <= '9');
        }

        /// <summary>
        /// "B07XYZ1234" and "b07xyz1234" both count as an ASIN; a 10-digit ISBN such as
        /// "0131103628" does not, because it starts with a digit.
        /// </summary>
        public static bool IsASIN(string input)
        {
            return input.Length == 10 && !input.Contains(" ") && input.ToLower().StartsWith("b", true, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Wi-Fi is checked before mobile. A connected network of either kind returns true; a
        /// connecting one returns false with a wait message, and mobile roaming without a
        /// connection returns false with a roaming message. Every other case returns false and
        /// keeps the caller's errorMessage, or empty. A null ApplicationContext throws inside the
        /// try, is reported, and also yields false.
        /// </summary>
        public static bool CheckInternetAvailable(ref string errorMessage)
        {
            try
            {
                if (PreferenceClass.ApplicationContext != null)
                {
                    var connectivityMgr = (ConnectivityManager)PreferenceClass.ApplicationContext.GetSystemService(Context.ConnectivityService);

                    if (connectivityMgr == null)
                    {
                        errorMessage = "No connectivity manager";
                        return false;
                    }

                    // check wifi first
                    var wifiInfo = connectivityMgr.GetNetworkInfo(ConnectivityType.Wifi);
                    if (wifiInfo != null)
                    {
                        if (wifiInfo.IsConnected)
                        {
                            return true;
                        }
                        else if (wifiInfo.IsConnectedOrConnecting)
                        {
                            errorMessage = "Wait to connect to Wifi";
                            return false;
                        }
                    }

                    NetworkInfo mobileInfo = null;
                    // Only this call has its own catch: a failure is reported and treated as no
                    // mobile network, so the method still returns false instead of leaving through
                    // the outer catch.
                    try
                    {
                        // then mobile network
                        mobileInfo = connectivityMgr.GetNetworkInfo(ConnectivityType.Mobile);
                    }
                    catch (Exception ex)
                    {
                        ReportCrash("GetNetworkInfo", ex);
                    }

                    if (mobileInfo != null)
                    {
                        if (mobileInfo.IsConnected)
                        {
                            return true;
                        }
                        else if (mobileInfo.IsRoaming)
                        {
                            errorMessage = "Network is roaming";
                            return false;
                        }
                        else if (mobileInfo.IsConnectedOrConnecting)
                        {
                            errorMessage = "Wait to connect to Mobile Internet";
                            return false;
                        }
                    }
                }
                else
                {
                    throw new NullReferenceException("MainUI is null");
                }

                if (string.IsNullOrEmpty(errorMessage))
                {
                    errorMessage = string.Empty;
                }
            }
            catch (Exception e)
            {
                ReportCrash("CheckInternetAvailable", e);
            }

            return false;
        }

        /// <summary>
        /// Returns only when the external storage state is "mounted". Read-only ("mounted_ro") and
        /// every other state throw ApplicationException, so read-only storage is rejected as well.
        /// </summary>
        public static void CheckFileStorageSystem()
        {
            var state = Android.OS.Environment.ExternalStorageState;

            var read = false;
            var write = false;
            if ("mounted".Equals(state))
            {
                read = write = true;
            }
            else if ("mounted_ro".Equals(state))
            {
                read = true;
            }

            if (write && read)
            {
                return;
            }
            else if (!read || !write)
            {
                throw new ApplicationException("Built-in Storage is not available, disconnect your phone from your computer and restart app");
            }
        }

        /// <summary>
        /// Each page helper indexes AmazonCountrySites with the current country int and inserts the
        /// ASIN into the path without encoding it. The three offer-page helpers and the sorted one
        /// build the same all-conditions listing address.
        /// </summary>
        public static string GetAmazonFBAOfferPage(string asin)
        {
            return $"{AmazonCountrySites[(int)PreferenceClass.CurrentCountry]}/gp/offer-listing/{asin}/ref=dp_olp_ALL_mbc?ie=UTF8&condition=ALL";
        }

        public static string GetAmazonUsedOfferPage(string asin)
        {
            return $"{ AmazonCountrySites[(int)PreferenceClass.CurrentCountry]}/gp/offer-listing/{asin}/ref=dp_olp_ALL_mbc?ie=UTF8&condition=ALL";
        }

        public static string GetAmazonNewOfferPage(string asin)
        {
            return $"{AmazonCountrySites[(int)PreferenceClass.CurrentCountry]}/gp/offer-listing/{asin}/ref=dp_olp_ALL_mbc?ie=UTF8&condition=ALL";
        }

        public static string GetAmazonProductPage(string asin)
        {
            return $"{AmazonCountrySites[(int)PreferenceClass.CurrentCountry]}/gp/product/{asin}?ie=UTF8&at=";
        }

        public static string GetAmazonAllOfferPageSortByPriceAndShipping(string asin)
        {
            return $"{AmazonCountrySites[(int)PreferenceClass.CurrentCountry]}/gp/offer-listing/{asin}/ref=dp_olp_ALL_mbc?ie=UTF8&condition=ALL";
        }

        /// <summary>
        /// Collects the DescriptionAttr text of each EnumT value in Enum.GetValues order, which is
        /// ascending by value, and skips empty results. For SupportedCountry this gives "US",
        /// "Canada" and so on through "None" and "GoLocal". A struct that is not an enum makes
        /// Enum.GetValues throw ArgumentException.
        /// </summary>
        public static List<string> GetEnumAsArrayItem<EnumT>() where EnumT : struct
        {
            var items = new List<string>();

            foreach (var value in System.Enum.GetValues(typeof(EnumT)))
            {
                var desc = StaticHolder.DescriptionAttr((EnumT)value);
                if (!string.IsNullOrEmpty(desc))
                {
                    items.Add(desc);
                }
            }

            return items;
        }

        /// <summary>
        /// Strips a leading letter from a code. With 14 characters, the rest must convert through
        /// Util.DoEan2Isbn to a 10-character result, and only the letter is removed from input; the
        /// converted text is discarded. With 13 characters, the rest must be all digits, so
        /// "A012345678905" becomes "012345678905". Null, empty or digit-first input is left as it
        /// is.
        /// </summary>
        public static void RemoveSingleLetterFrom13EaNor12UPC(ref string input)
        {
            if (string.IsNullOrEmpty(input) || !char.IsLetter(input[0]))
            {
                return;
            }

            if (input.Length == 14)
            {
                // Remove single letter as first character from 14 digits UPC
                var tmp = input.Substring(1);
                Util.DoEan2Isbn(ref tmp);
                if (tmp.Length == 10)
                {
                    input = input.Substring(1);
                }
            }
            else if (input.Length == 13)
            {
                if (Util.IsDigitsOnly(input.Substring(1)))
                {
                    input = input.Substring(1);
                }
            }
        }

        /// <summary>
        /// Returns the profit for one offer of the selected result in ReturnInfos. itemType picks
        /// the price: UsedBB, NewBB and Amazon use single prices, Used and New take the offer at
        /// cellIndex, FBA defers to the item's own method, and manualPrice overrides all of these.
        /// The price goes to item.CalculateProfitForOffer with the FBA decision; a zero price is
        /// reported but still calculated. Every path without a price ends in the empty result at
        /// the bottom.
        /// </summary>
        public static ProfitType GetProfit(ItemOfferType itemType, 
                                           int cellIndex, 
                                           FBAItemOfferType fbaItemType, 
                                           out decimal targetPrice, 
                                           out string errorMsg, 
                                           bool shortDisplay = false, 
                                           decimal? manualPrice = null, 
                                           bool? isUsingFBAProfitCalculation = null,
                                           [CallerLineNumber] int lineNumber = 0, 
                                           [CallerMemberName] string callerMemberName = "")
        {
            var profit = new ProfitType();

            // With no results, or a selected index at or past the end, it returns a fresh
            // ProfitType with a zero price and an empty message, leaving Value as constructed.
            if (StaticHolder.ReturnInfos == null || StaticHolder.SelectedWhichResultToDisplay >= StaticHolder.ReturnInfos.Length)
            {
                targetPrice = decimal.Zero;
                errorMsg = string.Empty;
                return profit;
            }

            // FBA choice: an explicit argument wins. Otherwise, with profit triggers on and a
            // trigger recorded on the selected result, that trigger's UseFBAFormulaForProfit
            // decides; in all other cases DisplayAmazonFulfilled decides.
            var isUsingFBA = isUsingFBAProfitCalculation ?? (PreferenceClass.UseProfitTrigger
                            ? (StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].TriggerUsed != null
                                ? StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay].TriggerUsed.UseFBAFormulaForProfit
                                : PreferenceClass.DisplayAmazonFulfilled)
                            : PreferenceClass.DisplayAmazonFulfilled);

            if (StaticHolder.SelectedWhichResultToDisplay >= 0 && StaticHolder.ReturnInfos != null
                && StaticHolder.ReturnInfos.Length > StaticHolder.SelectedWhichResultToDisplay)
            {
                var item = StaticHolder.ReturnInfos[StaticHolder.SelectedWhichResultToDisplay];
                if (item != null && item.Found)
                {
                    // The log starts with the ASIN, the caller and the line, and each branch
                    // appends its prices, so any report shows which route was taken.
                    StringBuilder log = new StringBuilder($"{item.ASIN} {callerMemberName} {lineNumber}");
                    try
                    {
                        // Both factors default to 1. A ProfitTrigger on item.ItemResult, not the
                        // TriggerUsed checked above, scales the new buy-box and Amazon prices.
                        // Example: NewBBDiscount 15 gives (100 - 15) / 100 = 0.85, so a new buy
                        // box of 20.00 is priced at 17.00.
                        decimal priceFactor = decimal.One;
                        decimal amazonPriceFactor = decimal.One;
                        if (PreferenceClass.UseProfitTrigger)
                        {
                            if (item.ItemResult?.TriggerUsed != null)
                            {
                                if (item.ItemResult.TriggerUsed is ProfitTrigger trigger)
                                {
                                    priceFactor = Math.Round(((decimal)(100 - trigger.NewBBDiscount)) / 100, 2);
                                    amazonPriceFactor = Math.Round(((decimal)(100 - trigger.AmazonPriceDiscount)) / 100, 2);
                                }
                            }
                        }

                        if (!manualPrice.HasValue)
                        {
                            log.Append($"manualPrice == null itemType={itemType} ");
                            // A negative cellIndex is tolerated only for the three single-price
                            // types. For the offer-list types it is reset to 0, with a report when
                            // profit triggers are on.
                            if (itemType != ItemOfferType.Amazon 
                                    && itemType != ItemOfferType.NewBB 
                                    && itemType != ItemOfferType.UsedBB 
                                    && cellIndex < 0)
                            {
                                if (PreferenceClass.UseProfitTrigger)
                                {
                                    StaticHolder.ReportCrash($"GetProfit: {StaticHolder.UpcInput} {item.ASIN} {itemType} {cellIndex} {fbaItemType} {callerMemberName} {lineNumber}",
                                        new ApplicationException($"cellIndex is negative={cellIndex}"), callingMethod: nameof(GetProfit));
                                }

                                cellIndex = 0;
                            }

                            switch (itemType)
                            {
                                // The used buy-box price is taken as is; neither discount factor
                                // applies to it.
                                case ItemOfferType.UsedBB:
                                    if (item.UsedBuyBoxPrice > decimal.Zero)
                                    {
                                        targetPrice = item.UsedBuyBoxPrice;
                                        log.Append($"ItemOfferType.UsedBB: {PreferenceClass.DisplayAmazonFulfilled} {targetPrice} {item.UsedBuyBoxPrice}");

                                        if (item.UsedBuyBoxPrice == decimal.Zero)
                                        {
                                            StaticHolder.ReportCrash($"GetProfit line 1632 {log}",
                                                new ArgumentException("item.UsedBuyBoxPrice is 0"), callingMethod: nameof(GetProfit));
                                        }

                                        return item.CalculateProfitForOffer(isUsingFBA, item.UsedBuyBoxPrice, out errorMsg, shortDisplay);
                                    }

                                    break;
                                case ItemOfferType.NewBB:
                                    if (item.NewBuyBoxPrice > decimal.Zero)
                                    {
                                        targetPrice = Math.Round(item.NewBuyBoxPrice * priceFactor, 2);
                                        log.Append($"ItemOfferType.NewBB: {PreferenceClass.DisplayAmazonFulfilled} {targetPrice} {item.NewBuyBoxPrice}");
                                        if (targetPrice == decimal.Zero)
                                        {
                                            StaticHolder.ReportCrash($"GetProfit line 1652  {log}",
                                                new ArgumentException("targetPrice is 0"), callingMethod: nameof(GetProfit));
                                        }

                                        return item.CalculateProfitForOffer(isUsingFBA, targetPrice, out errorMsg, shortDisplay);
                                    }

                                    break;
                                case ItemOfferType.Amazon:
                                    if (item.AmazonPriceNumber > decimal.Zero)
                                    {
                                        targetPrice = Math.Round(item.AmazonPriceNumber * amazonPriceFactor, 2);
                                        log.Append($"ItemOfferType.Amazon: {PreferenceClass.DisplayAmazonFulfilled} {targetPrice} {item.AmazonPriceNumber}");
                                        if (targetPrice == decimal.Zero)
                                        {
                                            StaticHolder.ReportCrash($"GetProfit line 1672 {log}",
                                                new ArgumentException("targetPrice is 0"), callingMethod: nameof(GetProfit));
                                        }

                                        return item.CalculateProfitForOffer(isUsingFBA, targetPrice, out errorMsg, shortDisplay);
                                    }

                                    break;
                                case ItemOfferType.Used:
                                    // Clamps an index past the end to the last offer: with 3
                                    // offers, a cellIndex of 5 reads offer 2. With no offers the
                                    // case breaks out to the empty result.
                                    if (item.UsedOffers != null && item.UsedOffers.Count <= cellIndex && item.UsedOffers.Count > 0)
                                    {
                                        cellIndex = item.UsedOffers.Count - 1;
                                    }

                                    if (item.UsedOffers != null && item.UsedOffers.Count > cellIndex)
                                    {
                                        targetPrice = item.UsedOffers[cellIndex].LandedPrice;
                                        log.Append($"ItemOfferType.Used: {PreferenceClass.DisplayAmazonFulfilled} {targetPrice} {item.UsedOffers[cellIndex].LandedPrice}");
                                        if (targetPrice == decimal.Zero)
                                        {
                                            StaticHolder.ReportCrash($"GetProfit line 1700  {log}",
                                                new ArgumentException("targetPrice is 0"), callingMethod: nameof(GetProfit));
                                        }

                                        return item.CalculateProfitForOffer(isUsingFBA, targetPrice, out errorMsg, shortDisplay);
                                    }

                                    break;
                                case ItemOfferType.FBA:
                                    log.Append($"ItemOfferType.FBA: {itemType} {cellIndex} {fbaItemType}");
                                    // FBA offers are handled by the item itself, which also sets
                                    // targetPrice and errorMsg.
                                    return item.GetProfitForFBAOffers(itemType, cellIndex, fbaItemType, out targetPrice, out errorMsg, shortDisplay);
                                case ItemOfferType.New:
                                    if (item.NewOffers != null && item.NewOffers.Count <= cellIndex && item.NewOffers.Count > 0)
                                    {
                                        cellIndex = item.NewOffers.Count - 1;
                                    }

                                    if (item.NewOffers != null && item.NewOffers.Count > cellIndex)
                                    {
                                        targetPrice = item.NewOffers[cellIndex].LandedPrice;
                                        log.Append($"ItemOfferType.New: {PreferenceClass.DisplayAmazonFulfilled} {targetPrice} {item.NewOffers[cellIndex].LandedPrice}");
                                        if (targetPrice == decimal.Zero)
                                        {
                                            // A zero landed price on an item whose category
                                            // contains "ebook" throws a message holding that word.
                                            // The catch below recognizes it and skips the report,
                                            // so the result is the empty profit.
                                            if (item.Category.Contains("ebook", StringComparison.CurrentCultureIgnoreCase))
                                            {
                                                throw new ApplicationException("this is an ebook");
                                            }

                                            StaticHolder.ReportCrash($"GetProfit line 1735 {item.Category} {log}",
                                                new ArgumentException("targetPrice is 0"), callingMethod: nameof(GetProfit));
                                        }

                                        return item.CalculateProfitForOffer(isUsingFBA, targetPrice, out errorMsg, shortDisplay);
                                    }

                                    break;
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            log.Append($" else: {itemType} {cellIndex} {fbaItemType}: manualPrice = {manualPrice}");
                            // A manual price bypasses the offer lists and the trigger discounts
                            // and is used as given.
                            targetPrice = manualPrice.Value;
                            if (targetPrice == decimal.Zero)
                            {
                                StaticHolder.ReportCrash($"{log}", new ArgumentException("targetPrice is 0"), callingMethod: nameof(GetProfit));
                            }

                            return item.CalculateProfitForOffer(isUsingFBA, targetPrice, out errorMsg, shortDisplay);
                        }
                    }
                    catch (Exception x)
                    {
                        // Errors are reported unless the message contains "ebook"; in both cases
                        // control falls through to the empty result below.
                        if (!x.Message.Contains("ebook"))
                        {
                            StaticHolder.ReportCrash($"GetProfit: {log}", x, callingMethod: nameof(GetProfit));
                        }
                    }
                }
            }

            // Shared fallback for missing offers, unmatched item types, results not found and
            // caught errors: zero price, empty message and an empty Value.
            errorMsg = string.Empty;
            targetPrice = decimal.Zero;
            profit.Value = string.Empty;
            return profit;
        }
        #region Json Parsing

        /// <summary>
        /// Builds 50 random daily points starting one day after the date ten months before now.
        /// LowestPrice is 20–22, UsedBB 25–27 and Rank 5,000–49,999, because Random.Next excludes
        /// its upper bound.
        /// </summary>
        internal static List<ItemHistoryType> ChartMockData()
        {
            var list = new List<ItemHistoryType>();

            var date = DateTime.Now.AddMonths(-10);
            var rand = new Random();
            for (int i = 0; i < 50; i++)
            {
                var data = default(ItemHistoryType);
                data.LowestPrice = rand.Next(20, 23);
                data.UsedBB = rand.Next(25, 28);
                data.Rank = (UInt64)rand.Next(5000, 50000);
                date = date.AddDays(1);
                data.Date = date;

                list.Add(data);
            }

            return list;
        }
        #endregion

        /// <summary>
        /// Zero gives an empty string. After a live search, every price keeps two decimals.
        /// Otherwise prices under 100 keep two decimals and prices of 100 or more are cut, not
        /// rounded, to a whole number, so 149.99 shows "149". The separator comes from the current
        /// culture used by string.Format; the string's ToString(culture) returns the same text.
        /// </summary>
        public static string FormatPriceValue(decimal price)
        {
            if (price == 0.0M)
            {
                return string.Empty;
            }

            if (StaticHolder.JustDidLiveSearch)
            {
                return string.Format("{0:0.00}", price).ToString(CultureInfo.CurrentUICulture);
            }
            else
            {
                if (price < 100)
                {
                    return string.Format("{0:0.00}", price).ToString(CultureInfo.CurrentUICulture);
                }
                else // >= 100
                {
                    return ((int)price).ToString(CultureInfo.CurrentUICulture);
                }
            }
        }

        /// <summary>
        /// Empty body: calls pass their arguments and nothing is recorded.
        /// </summary>
        public static void Log(string performanceLog, string message)
        {
        }

        public static List<double> LiveSearchTimeSpentList = new List<double>();

        #region Client local search
        public static int TestCount = 1;
        #endregion
    }
}
