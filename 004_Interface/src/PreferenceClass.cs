/*
 * Stores and reads the app's user settings and session counters in one private Android
 * SharedPreferences file, named by FileName, through a static class that needs ApplicationContext
 * set before any access. Most properties go to storage on every get and set through the typed
 * Persist and Retrieve helpers, and fall back to a default when nothing is stored. Some keep their
 * value in a nullable or -1 sentinel field after the first read, and several of those write only
 * when the value changes. Trip and total counters live only in memory through their setters; they
 * reach storage when PersistValues is called, and SetValues loads all of them into their fields.
 * Arrays are stored as a size key plus one key per element, and most read failures are passed to
 * ReportCrash and turned into defaults rather than thrown.
 */
using Android.App;
 using Android.Content;
 using Android.Content.Res;
 using Android.OS;
 using Android.Runtime;
 using Android.Util;
 using Interface;
 using Microsoft.AppCenter;
 using Microsoft.AppCenter.Crashes;
 using Newtonsoft.Json;
 using System;
 using System.Collections.Generic;
 using System.IO;
 using System.Linq;
 using System.Resources;
 using static Interface.StaticHolder;

namespace Interface
{
    public static class PreferenceClass
    {
        /// <summary>
        /// Name of the single preferences file that every helper opens. It is set once in the
        /// static constructor, and Retrieve reports and returns an empty string if it is empty.
        /// </summary>
        private static readonly string FileName;
        /// <summary>
        /// Rate table indexed by whole weight. MediaMailShippingToCustomer fills it on first use
        /// and keeps it for the life of the process, so a changed config file is only read again
        /// after a restart.
        /// </summary>
        private static decimal[] _shippingWeightList;
        /// <summary>
        /// Cached PurchaseCost. Null until the first read or write; after that the getter never
        /// goes back to storage.
        /// </summary>
        private static decimal? _cogs;
        /// <summary>
        /// Each nullable bool here caches the property of the same name. Null means storage has not
        /// been read yet. Once the getter loads a value, later gets return the field, so a key
        /// changed through another path is not seen.
        /// </summary>
        private static bool? _displayRankColor;
        private static bool? _hiddenMode;
        private static bool? _displayFBAVsMFProfit;
        private static bool? _isThreeColumn;
        private static bool? _useProfitTrigger;
        private static bool? _databaseInDisk;
        private static bool? _displayTitleOnTop;
        private static bool? _checkRestrictionOnAccept;
        /// <summary>
        /// The trip and total counters use -1 to mean "not loaded yet" (set in the static
        /// constructor). Their setters change only these fields, so a value reaches storage only
        /// when PersistValues runs.
        /// </summary>
        private static int _tripBuy;
        private static int _tripItems;
        private static decimal _tripProfit;
        /// <summary>
        /// Loaded lazily by the AcceptBarcodesInThisTrip getter. Unlike the counters, its setter
        /// writes to storage at once.
        /// </summary>
        private static List<string> _acceptBarcodesInThisTrip;
        private static int _totalBuy;
        private static int _totalItems;
        private static decimal _totalProfit;
        /// <summary>
        /// Cached PriceFontSize. Null until the first get or a changing set.
        /// </summary>
        private static int? _priceFontSize;
        /// <summary>
        /// Storage key for PriceFontSize. It differs from the property name, and stored values are
        /// found only by this text.
        /// </summary>
        private const string tablePriceFontSizeAttribute = "TablePriceFontSize";
        /// <summary>
        /// Cached DeviceKey. The getter trusts it only when it is non-empty and does not contain
        /// "invalidkey".
        /// </summary>
        private static string _deviceKey;
        /// <summary>
        /// Memory copy of Lasturl. Its setter changes only this field; PersistValues writes it.
        /// </summary>
        private static string _lastUrl;
        /// <summary>
        /// Holds the last audio index array that was set or read, and is replaced by each
        /// SetAudioSelectedIndexArray or GetAssociatedAudioFileArray call.
        /// </summary>
        private static int[] AudioSelectedIndexArray;
        public static bool PerformCustomLiveSearch;
        /// <summary>
        /// -1 means the country has not been read yet. The static constructor sets both fields to
        /// -1.
        /// </summary>
        private static int _originalCountry;
        private static int _currentCountry;
        /// <summary>
        /// -1 means "not loaded". Once loaded, LastCheckedDays serves this field.
        /// </summary>
        private static int _LastCheckedDays;
        /// <summary>
        /// Acts as both the default and the lower bound for BBLive_MaxMF. The field is public and
        /// writable, so changing it moves both at once.
        /// </summary>
        public static decimal DefaultBBLive_MaxMF = 50m;
        private static int? _lastSelectedVendor;

        /// <summary>
        /// Null until the matching count property reads storage or is set.
        /// </summary>
        private static int? showBuybackRemoveToastMessageCount;
        private static int? showBuybackToastMessageCount;
        /// <summary>
        /// Cached LoadBalance. Null until first read or write.
        /// </summary>
        private static bool? _loadBalance;

        /// <summary>
        /// Cached failure count. Null until first read; the setter writes only when the value
        /// differs.
        /// </summary>
        private static int? _sevenZipUncompressFail;

        private static Context _applicationContext;

        /// <summary>
        /// Context used by every storage helper. It must be assigned before any property is
        /// touched. Retrieve, both RetrieveBool overloads and RetrieveInt check it for null and
        /// fall back to defaults. The other Persist and Retrieve helpers call GetSharedPreferences
        /// on it directly, so a null context throws there; the bool and string Persist overloads
        /// catch that and report it.
        /// </summary>
        public static Context ApplicationContext
        {
            get { return _applicationContext; }
            set { _applicationContext = value; }
        }

        /// <summary>
        /// Sets every lazily loaded counter and country field to the -1 "not loaded" sentinel, so
        /// the first get of each one reads storage.
        /// </summary>
        static PreferenceClass()
        {
            FileName = "ASTPREF";
            _tripBuy = _tripItems = -1;
            _tripProfit = _totalProfit = -1;
            _totalBuy = _totalItems = -1;
            _totalProfit = -1;
            // Null until UseProfitTrigger first reads the stored choice (true when none is stored).
            _useProfitTrigger = null;
            _currentCountry = _originalCountry = -1;
            _LastCheckedDays = -1;
        }

        /// <summary>
        /// Reads and writes the key "IsIntroAllowed". With no stored value, RetrieveBool(name)
        /// returns false.
        /// </summary>
        public static bool IsIntroDisabled
        {
            get { return RetrieveBool("IsIntroAllowed"); }
            set { Persist("IsIntroAllowed", value); }
        }

        public static bool CameraQuickScan
        {
            get { return RetrieveBool("CameraQuickScan", true); }
            set { Persist("CameraQuickScan", value); }
        }

        public static bool HideDashboardNextTime
        {
            get { return RetrieveBool("HideDashboardNextTime", false); }
            set { Persist("HideDashboardNextTime", value); }
        }

        /// <summary>
        /// Uses the one-argument form's behaviour through the two-argument overload: false when
        /// nothing is stored or the context is missing.
        /// </summary>
        public static bool IsLogIn
        {
            get { return RetrieveBool(nameof(IsLogIn), false); }
            set { Persist(nameof(IsLogIn), value); }
        }

        /// <summary>
        /// The getter turns a missing key (null from Retrieve) into an empty string, so callers
        /// always get a non-null value.
        /// </summary>
        public static string UserID
        {
            get
            {
                var userId = Retrieve("UserID", nameof(UserID));
                return !string.IsNullOrEmpty(userId) ? userId : string.Empty;
            }
            set
            {
                // Null or empty input returns without writing, so this setter cannot clear a
                // stored ID. Anything else is trimmed before storage.
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }
                try
                {
                    Persist("UserID", string.IsNullOrEmpty(value) ? string.Empty : value.Trim());
                }
                catch (Exception ex)
                {
                    // A failed write is passed to ReportCrash and swallowed, so the caller is not
                    // told that the ID was not saved.
                    ReportCrash(nameof(UserID), ex, 80);
                }
            }
        }

        /// <summary>
        /// Percentage of trip items that were bought, rounded to a whole number. Example: TripBuy 3
        /// and TripItems 7 give 300 / 7 = 42.857, formatted "43". Reading TripBuy and TripItems
        /// loads them from storage if they are still -1. The multiplication by 100 happens in int,
        /// before the decimal cast.
        /// </summary>
        public static string GetTripBuyRate()
        {
            if (TripBuy > 0 && TripItems > 0)
            {
                return ((decimal)(TripBuy * 100) / TripItems).ToString("F0");
            }
            // Either counter at zero returns "0", which also keeps the division from running with
            // a zero divisor.
            return "0";

        }

        /// <summary>
        /// The server setting (DESIGN.md §5), empty by default: when set, its scheme and host
        /// replace those of the server addresses the code names (see WithServerUrl).
        /// </summary>
        public static string ServerUrl
        {
            // Retrieve yields null for a missing key, so the ?? turns "never set" into an empty
            // string, which WithServerUrl treats as "no override".
            get { return Retrieve(nameof(ServerUrl), nameof(ServerUrl)) ?? string.Empty; }
            set { Persist(nameof(ServerUrl), string.IsNullOrEmpty(value) ? string.Empty : value.Trim()); }
        }

        /// <summary>
        /// The address with ServerUrl's scheme and host (and port) when the setting is set; the
        /// path and query stay as written (templates like {0} included). Unchanged when the setting is empty.
        /// </summary>
        public static string WithServerUrl(string url)
        {
            // Reads the setting on every call rather than caching it, so a change takes effect on
            // the next address built.
            var server = ServerUrl;
            if (string.IsNullOrEmpty(server))
                return url;
            // Finds the first '/' after the "://" separator, which is where the path begins. If
            // the address has no "://", IndexOf gives -1 and the search starts at index 2. If no
            // '/' follows, path is -1 and only "/" is appended after the new authority.
            var path = url.IndexOf('/', url.IndexOf("://", StringComparison.Ordinal) + 3);
            // GetLeftPart(UriPartial.Authority) keeps scheme, host and any port of the setting and
            // drops its own path. new Uri throws UriFormatException when the setting is not an
            // absolute address, and that exception reaches the caller.
            return new Uri(server).GetLeftPart(UriPartial.Authority) + (path < 0 ? "/" : url.Substring(path));
        }

        public static string LastUpdateTime
        {
            get
            {
                // May return null when the key is missing, and an empty string when the context is
                // unavailable. The setter stores null as an empty string.
                return Retrieve(nameof(LastUpdateTime), nameof(LastUpdateTime));
            }
            set
            {
                Persist(nameof(LastUpdateTime), string.IsNullOrEmpty(value) ? string.Empty : value);
            }
        }


        public static string Password
        {
            get
            {
                // Same null-to-empty mapping as UserID. The setter trims the value, so leading and
                // trailing spaces are never stored.
                var password = Retrieve(nameof(Password), nameof(Password));
                return !string.IsNullOrEmpty(password) ? password : string.Empty;
            }
            set
            {
                Persist(nameof(Password), string.IsNullOrEmpty(value) ? string.Empty : value.Trim());
            }
        }






        /// <summary>
        /// Same rounding as GetTripBuyRate, over the total counters. Example: TotalBuy 1 and
        /// TotalItems 3 give 33.33, shown as "33".
        /// </summary>
        public static string GetTotalBuyRate()
        {
            if (TotalItems > 0 && TotalBuy > 0)
            {
                return ((decimal)(TotalBuy * 100) / TotalItems).ToString("F0");
            }
            return "0";
        }

        public static string HiddenModePassword
        {
            get
            {
                // Unlike Password, the setter stores this value without trimming.
                var password = Retrieve(nameof(HiddenModePassword), nameof(HiddenModePassword));
                return !string.IsNullOrEmpty(password) ? password : string.Empty;
            }
            set { Persist(nameof(HiddenModePassword), string.IsNullOrEmpty(value) ? string.Empty : value); }
        }

        public static string UserEmail
        {
            get
            {
                var retrieved = Retrieve(nameof(UserEmail), nameof(UserEmail));
                return !string.IsNullOrEmpty(retrieved) ? retrieved : string.Empty;
            }
            set { Persist(nameof(UserEmail), string.IsNullOrEmpty(value) ? string.Empty : value); }
        }

        public static string CustomLinksData
        {
            get
            {
                string key = nameof(CustomLinksData);
                var retrieved = Retrieve(key, key);
                return !string.IsNullOrEmpty(retrieved) ? retrieved : string.Empty;
            }
            set { Persist(nameof(CustomLinksData), string.IsNullOrEmpty(value) ? string.Empty : value); }
        }

        public static string CustomScanActionData
        {
            get
            {
                // When nothing is stored, the getter returns a JSON list of two RepeatScanItem
                // entries: the first enabled with voice, the second disabled with a live scan,
                // both for the United States. This default is built on every call and is never
                // written to storage.
                string key = nameof(CustomScanActionData);
                var retrieved = Retrieve(key, key);
                return !string.IsNullOrEmpty(retrieved) ? retrieved :
                    JsonConvert.SerializeObject(new List<RepeatScanItem>{new RepeatScanItem{
                      IsScanEnabled=true,
                       PlayVoice=true,
                        SelectedCountry=StaticHolder.SupportedCountry.UnitedStates
                    },new RepeatScanItem{
                      IsScanEnabled=false,
                       PerformLiveScan=true,
                        SelectedCountry=StaticHolder.SupportedCountry.UnitedStates
                    }});
            }
            set { Persist(nameof(CustomScanActionData), string.IsNullOrEmpty(value) ? string.Empty : value); }
        }

        public static int CurrentCommonLinkIndex
        {
            get
            {
                // The storage key carries a "2" suffix that the property name lacks. The default
                // index is 11. int.Parse is not guarded, so non-numeric stored text throws to the
                // caller.
                string key = "CurrentCommonLinkIndex2";
                var retrieved = Retrieve(key, nameof(CurrentCommonLinkIndex));
                return !string.IsNullOrEmpty(retrieved) ? int.Parse(retrieved) : 11;
            }
            set { Persist("CurrentCommonLinkIndex2", value.ToString()); }
        }

        public static bool LineaSoundDisabled
        {
            get { return RetrieveBool(nameof(LineaSoundDisabled)); }
            set { Persist(nameof(LineaSoundDisabled), value); }
        }

        public static float LineaSoundValue
        {
            get
            {
                var value = Retrieve(nameof(LineaSoundValue), nameof(LineaSoundValue));
                // float.Parse and the setter's ToString both use the current culture. The default
                // is 50.
                return !string.IsNullOrEmpty(value) ? float.Parse(value) : 50f;
            }
            set { Persist(nameof(LineaSoundValue), value.ToString()); }
        }

        public static decimal ShippingToAmazon
        {
            get
            {
                var retrieved = Retrieve(nameof(ShippingToAmazon), nameof(ShippingToAmazon));
                // The three cost settings are written with the invariant culture and read back
                // through Parse with the invariant culture, so "0.35" round-trips whatever the
                // device language. An empty or unreadable value gives the default, here 0.35.
                return Parse(retrieved, 0.35m);
            }
            set { Persist(nameof(ShippingToAmazon), value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        }

        public static decimal MerchantCostPerLB
        {
            get
            {
                var retrieved = Retrieve(nameof(MerchantCostPerLB), nameof(MerchantCostPerLB));
                return Parse(retrieved, 0.50m);
            }
            set { Persist(nameof(MerchantCostPerLB), value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        }

        public static decimal MerchantFixedCost
        {
            get
            {
                var retrieved = Retrieve(nameof(MerchantFixedCost), nameof(MerchantFixedCost));
                return Parse(retrieved, 1.8m);
            }
            set { Persist(nameof(MerchantFixedCost), value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Converts stored text to T with Convert.ChangeType under the invariant culture. Empty or
        /// null input returns defaultValue without a report. Text that does not convert (for
        /// example "abc" for a decimal) also returns defaultValue, and the input and default are
        /// passed to ReportCrash.
        /// </summary>
        private static T Parse<T>(string input, T defaultValue)
        {

            T result;
            try
            {
                result = string.IsNullOrEmpty(input) ? defaultValue : (T)Convert.ChangeType(input, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                result = defaultValue;
                ReportCrash($"input={input} : defaultValue={defaultValue}", ex);
            }
            return result;
        }

        public static int MerchantShippingOption
        {
            get
            {
                var shippingOption = Retrieve(nameof(MerchantShippingOption), nameof(MerchantShippingOption));
                // Uses Parse<int>, so bad stored text falls back to 1 instead of throwing, unlike
                // the int.Parse properties.
                return Parse(shippingOption, 1);
            }
            set { Persist(nameof(MerchantShippingOption), value.ToString()); }
        }

        /// <summary>
        /// Looks up the customer shipping charge by whole weight. The table is loaded once and
        /// cached. A weight at or past the table's end returns the last entry: with the default
        /// 39-entry table, a weight of 50 returns the entry for 38.
        /// </summary>
        public static decimal MediaMailShippingToCustomer(int shippingWeight)
        {
            if (_shippingWeightList == null)
                _shippingWeightList = ReadMediaMailShippingWeight();

            if (shippingWeight >= _shippingWeightList.Length)
                return _shippingWeightList.Last();

            return _shippingWeightList[shippingWeight];
        }

        /// <summary>
        /// Builds the rate table from the UspsRates element of Config.xml in DataPath. Each child's
        /// first attribute is the weight index and its second is the rate. A missing file or
        /// element falls through to the built-in table without a report. Any failure while reading
        /// is reported and also ends in the built-in table, so one bad entry discards the whole
        /// file's values.
        /// </summary>
        private static decimal[] ReadMediaMailShippingWeight()
        {

            try
            {
                var xmlFile = Path.Combine(DataPath, "Config.xml");
                if (File.Exists(xmlFile))
                {
                    var xdoc = new System.Xml.XmlDocument();
                    xdoc.Load(xmlFile);
                    var docNode = xdoc.DocumentElement?.SelectSingleNode("UspsRates");
                    if (docNode != null)
                    {
                        var list = docNode.ChildNodes;
                        // One slot more than the number of children, so weights 0 through the
                        // child count fit. Weights not listed keep a rate of 0.
                        var result = new decimal[list.Count + 1];
                        foreach (System.Xml.XmlElement node in list)
                        {
                            try
                            {
                                var weiHt = Convert.ToInt32(node.Attributes[0].Value, System.Globalization.CultureInfo.InvariantCulture);
                                // A weight larger than the child count, or text that does not
                                // parse, throws here. The catch below rethrows it with the
                                // attribute text so the report shows which entry failed.
                                result[weiHt] =
                                        (decimal)Convert.ToDecimal(node.Attributes[1].Value, System.Globalization.CultureInfo.InvariantCulture);
                            }
                            catch (Exception e)
                            {
                                throw new ApplicationException(node.Attributes[0].Value + ":" + node.Attributes[1].Value + " " + e.Message);
                            }
                        }
                        return result;
                    }
                }
            }
            catch (Exception e)
            {
                ReportCrash("ReadMediaMailShippingWeight", e);
            }

            // Built-in rates: index 0 is 0 and each pound from 1 to 38 adds 0.75 to the 4.63 of
            // weight 1. For example, weight 3 is 4.63 + 2 × 0.75 = 6.13.
            var defaultResult = new decimal[]
            {
                0.0m,//0
                4.63m,//1
                5.38m,//2
                6.13m,//3
                6.88m,//4
                7.63m,//5
                8.38m,//6
                9.13m,//7
                9.88m,//8
                10.63m,//9
                11.38m,//10
                12.13m,//11
                12.88m,//12
                13.63m,//13
                14.38m,//14
                15.13m,//15
                15.88m,//16
                16.63m,//17
                17.38m,//18
                18.13m,//19
                18.88m,//20
                19.63m,//21
                20.38m,//22
                21.13m,//23
                21.88m,//24
                22.63m,//25
                23.38m,//26
                24.13m,//27
                24.88m,//28
                25.63m,//29
                26.38m,//30
                27.13m,//31
                27.88m,//32
                28.63m,//33
                29.38m,//34
                30.13m,//35
                30.88m,//36
                31.63m,//37
                32.38m,//38
            };
            return defaultResult;
        }

        public static decimal PurchaseCost
        {
            get
            {
                // After the first read, the cached value is returned and storage is not read
                // again.
                if (_cogs.HasValue)
                    return _cogs.Value;

                var cogsString = Retrieve(nameof(PurchaseCost), nameof(PurchaseCost));
                // Missing or unreadable stored text caches 0, so a later get does not retry
                // storage.
                _cogs = Parse(cogsString, 0m);
                return _cogs.Value;
            }
            set
            {
                // Writes only when the value changes. Setting the same cost again skips the
                // storage write.
                if (_cogs != value)
                {
                    _cogs = value;
                    Persist(nameof(PurchaseCost), value.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
            }
        }

        public static bool NeverShowWarnMessage
        {
            get { return RetrieveBool(nameof(NeverShowWarnMessage)); }
            set { Persist(nameof(NeverShowWarnMessage), value); }
        }

        public static bool DontDisplayIntro
        {
            get
            {
                try
                {
                    // Stored under "DisplayIntro", not under the property's name. The try guards
                    // RetrieveBool(name), which itself has no catch.
                    return RetrieveBool("DisplayIntro");
                }
                catch (Exception ex)
                {
                    ReportCrash(nameof(DontDisplayIntro), ex);
                    return false;
                }
            }
            set { Persist("DisplayIntro", value); }
        }

        public static bool VoiceSalesRank
        {
            get { return RetrieveBool("VoiceSalesRank", true); }
            set { Persist("VoiceSalesRank", value); }
        }

        public static bool VoiceLowest
        {
            get { return RetrieveBool("VoiceLowest", true); }
            set { Persist("VoiceLowest", value); }
        }

        public static bool VoiceLowestFBA
        {
            get { return RetrieveBool("VoiceLowestFBA"); }
            set { Persist("VoiceLowestFBA", value); }
        }

        public static bool VoiceLowestNew
        {
            get { return RetrieveBool("VoiceLowestNew"); }
            set { Persist("VoiceLowestNew", value); }
        }

        public static bool VoiceTitle
        {
            get { return RetrieveBool("VoiceTitle"); }
            set { Persist("VoiceTitle", value); }
        }

        public static bool VoiceOnly
        {
            get { return RetrieveBool("VoiceOnly"); }
            set { Persist("VoiceOnly", value); }
        }

        public static bool DisplayRankColor
        {
            get
            {
                // Reads storage only on the first get. The setter below updates the cache and
                // writes only when the value differs from the cached one, including when the cache
                // is still null.
                if (_displayRankColor == null)
                    _displayRankColor = RetrieveBool("DisplayRankColor", false);
                return _displayRankColor.Value;
            }
            set
            {
                if (_displayRankColor != value)
                {
                    _displayRankColor = value;
                    Persist("DisplayRankColor", _displayRankColor.Value);
                }
            }
        }


        public static bool HiddenMode
        {
            get
            {
                // Same cache-then-write-on-change pattern as DisplayRankColor. ShowBuyBack reads
                // this property, so turning it on hides buy-back regardless of that setting.
                if (_hiddenMode == null)
                    _hiddenMode = RetrieveBool("HiddenMode", false);
                return _hiddenMode.Value;
            }
            set
            {
                if (_hiddenMode != value)
                {
                    _hiddenMode = value;
                    Persist("HiddenMode", _hiddenMode.Value);
                }

            }
        }

        public static bool CameraByShake
        {
            get { return RetrieveBool("CameraByShake", false); }
            set { Persist("CameraByShake", value); }
        }

        public static bool Vibration
        {
            get { return RetrieveBool("Vibration", true); }
            set { Persist("Vibration", value); }
        }

        public static bool InternalBrowser
        {
            get { return RetrieveBool("InternalBrowser", false); }
            set { Persist("InternalBrowser", value); }
        }

        public static bool LetterForCondition
        {
            get { return RetrieveBool("LetterForCondition", true); }
            set { Persist("LetterForCondition", value); }
        }

        public static bool CheckRestrictionForISBN
        {
            get { return RetrieveBool("CheckRestrictionForISBN", false); }
            set { Persist("CheckRestrictionForISBN", value); }
        }

        public static bool DisplayFBAVsMFProfit
        {
            get
            {
                if (_displayFBAVsMFProfit == null)
                    _displayFBAVsMFProfit = RetrieveBool("DisplayFBAVsMFProfit", true);
                return _displayFBAVsMFProfit.Value;
            }
            set
            {
                if (_displayFBAVsMFProfit != value)
                {
                    _displayFBAVsMFProfit = value;
                    Persist("DisplayFBAVsMFProfit", _displayFBAVsMFProfit.Value);
                }

            }
        }

        public static bool CalculateProfitonFBA
        {
            get { return RetrieveBool("CalculateProfitonFBA", true); }
            set { Persist("CalculateProfitonFBA", value); }
        }

        public static bool TwoDBarcodeForPickList
        {
            get { return RetrieveBool("TwoDBarcodeForPickList"); }
            set { Persist("TwoDBarcodeForPickList", value); }
        }


        public static bool ShowBuyBackInDB
        {
            get
            {
                try
                {
                    // Default true when nothing is stored. Any exception from reading gives false,
                    // not the default.
                    return RetrieveBool(nameof(ShowBuyBackInDB), true);
                }
                catch (Exception)
                {
                    return false;
                }

            }
            set { Persist(nameof(ShowBuyBackInDB), value); }
        }

        public static bool BackgroundDownload
        {
            get { return RetrieveBool(nameof(BackgroundDownload), false); }
            set { Persist(nameof(BackgroundDownload), value); }
        }


        public static bool IsThreeColumn
        {
            get
            {
                // Unlike the other cached flags, the setter below writes on every call, even when
                // the value is unchanged.
                if (_isThreeColumn == null)
                    _isThreeColumn = RetrieveBool(nameof(IsThreeColumn), false);
                return _isThreeColumn.Value;
            }
            set
            {
                _isThreeColumn = value;
                Persist(nameof(IsThreeColumn), _isThreeColumn.Value);
            }
        }

        public static bool NewDatabaseVersion
        {
            get
            {
                // Canada and the United Kingdom always get false, whatever is stored. The check
                // reads CurrentCountry, which may load it from storage.
                if (CurrentCountry == SupportedCountry.Canada ||
                    CurrentCountry == SupportedCountry.UnitedKingdom)
                    return false;
                return RetrieveBool("NewDatabaseVersion", true);
            }
            set { Persist("NewDatabaseVersion", value); }
        }

        public static bool ShowEBaySoldPrice
        {
            get { return RetrieveBool(nameof(ShowEBaySoldPrice), false); }
            set { Persist(nameof(ShowEBaySoldPrice), value); }
        }

        public static bool PlayCogsChangeVoice
        {
            get { return RetrieveBool("PlayCogsChangeVoice", false); }
            set { Persist("PlayCogsChangeVoice", value); }
        }

        public static bool ShowBuyBack
        {
            // Hidden mode wins: while HiddenMode is true this returns false without reading the
            // ShowBuyBack key.
            get { return !HiddenMode && RetrieveBool("ShowBuyBack", false); }
            set { Persist("ShowBuyBack", value); }
        }

        public static bool ShouldMuteScannerPage
        {
            get { return RetrieveBool(nameof(ShouldMuteScannerPage), false); }
            set { Persist(nameof(ShouldMuteScannerPage), value); }
        }

        public static bool ShouldMuteMfLocation
        {
            get { return RetrieveBool(nameof(ShouldMuteMfLocation), false); }
            set { Persist(nameof(ShouldMuteMfLocation), value); }
        }

        public static bool UseProfitTrigger
        {
            get
            {
                // Loaded once with default true. PersistValues also writes this value, but only
                // after it has been loaded or set.
                if (_useProfitTrigger == null)
                    _useProfitTrigger = RetrieveBool("UseProfitTrigger", true);
                return _useProfitTrigger.Value;
            }
            set
            {
                if (_useProfitTrigger != value)
                {
                    _useProfitTrigger = value;
                    Persist("UseProfitTrigger", _useProfitTrigger.Value);
                }
            }
        }

        public static bool DatabaseInDisk
        {
            get
            {
                // On the first read, and again on every change through the setter, the mode is
                // passed to Engine.SetupDatabaseMode, so reading this property for the first time
                // also configures the engine.
                if (_databaseInDisk == null)
                {
                    _databaseInDisk = RetrieveBool("DatabaseInDisk", false);
                    Engine.SetupDatabaseMode(_databaseInDisk);
                }
                return _databaseInDisk.Value;
            }
            set
            {
                if (_databaseInDisk != value)
                {
                    _databaseInDisk = value;
                    Persist("DatabaseInDisk", _databaseInDisk.Value);
                    Engine.SetupDatabaseMode(_databaseInDisk);
                }

            }
        }

        public static bool DisplayTitleOnTop
        {
            get
            {
                if (_displayTitleOnTop == null)
                    _displayTitleOnTop = RetrieveBool("DisplayTitleOnTop", false);
                return _displayTitleOnTop.Value;
            }
            set
            {
                if (_displayTitleOnTop != value)
                {
                    _displayTitleOnTop = value;
                    Persist("DisplayTitleOnTop", _displayTitleOnTop.Value);
                }
            }
        }

        public static bool AutoStartSMG
        {
            get
            {
                // The getter always returns false and ignores the stored key; the setter still
                // writes it.
                return false;
            }
            set { Persist("AutoStartSMG", value); }
        }

        public static bool CheckRestrictionOnAccept
        {
            get
            {
                // Same lazy load and write-on-change pattern as the other cached flags, with
                // default false.
                if (_checkRestrictionOnAccept == null)
                {
                    _checkRestrictionOnAccept = RetrieveBool("CheckRestrictionOnAccept", false);
                }
                return _checkRestrictionOnAccept.Value;
            }
            set
            {
                if (_checkRestrictionOnAccept != value)
                {
                    _checkRestrictionOnAccept = value;
                    Persist("CheckRestrictionOnAccept", _checkRestrictionOnAccept.Value);
                }

            }
        }

        public static bool DisplayAvgRank
        {
            get { return RetrieveBool("DisplayAvgRank", true); }
            set { Persist("DisplayAvgRank", value); }
        }

        public static bool ScreenOnInLockMode
        {
            get { return RetrieveBool("ScreenOnInLockMode", false); }
            set { Persist("ScreenOnInLockMode", value); }
        }

        public static bool HideDisplayPriceInfoMessage
        {
            // The key is "ShouldDisplayPriceInfoMessage", and a stored true means the message is
            // hidden.
            get { return RetrieveBool("ShouldDisplayPriceInfoMessage", false); }
            set { Persist("ShouldDisplayPriceInfoMessage", value); }
        }

        public static bool HideRestrictedNotificationMethod
        {
            get { return RetrieveBool(nameof(HideRestrictedNotificationMethod), false); }
            set { Persist(nameof(HideRestrictedNotificationMethod), value); }
        }

        public static bool HideDowanloadInfoAlert
        {
            // The key text is used exactly as written, spelling included; stored values are found
            // only by that text.
            get { return RetrieveBool("HideDowanloadInfoAlert", false); }
            set { Persist("HideDowanloadInfoAlert", value); }
        }

        public static bool SaverestrictedItemCookie
        {
            get { return RetrieveBool("SaverestrictedItemCookie", false); }
            set { Persist("SaverestrictedItemCookie", value); }
        }

        public static bool SignedRestrictedFeatureLastTime
        {
            get { return RetrieveBool("SignedRestrictedFeatureLastTime", false); }
            set { Persist("SignedRestrictedFeatureLastTime", value); }
        }

        public static bool ShowIndication
        {
            get { return RetrieveBool("ShowIndication", true); }
            set { Persist("ShowIndication", value); }
        }


        /// <summary>
        /// Still reads and writes its key, so older stored values stay readable.
        /// </summary>
        [Obsolete]
        public static bool AdvAndBasicTriggers
        {
            get { return RetrieveBool("AdvAndBasicTriggers", false); }
            set { Persist("AdvAndBasicTriggers", value); }
        }

        public static bool DisplayAmazonFulfilled
        {
            get { return RetrieveBool("DisplayAmazonFulfilled", true); }
            set { Persist("DisplayAmazonFulfilled", value); }
        }

        public static bool RefferalOnTotalChecked
        {
            get { return RetrieveBool("RefferalOnTotalChecked", true); }
            set { Persist("RefferalOnTotalChecked", value); }
        }

        public static bool UseRestrictedFeature
        {
            get { return RetrieveBool(nameof(UseRestrictedFeature), true); }
            set { Persist(nameof(UseRestrictedFeature), value); }
        }

        public static string SellerUserName
        {
            // Returns null when nothing is stored, with no mapping to an empty string.
            get { return Retrieve("SellerUserName", nameof(SellerUserName)); }
            set { Persist("SellerUserName", value); }
        }

        public static string SellerPassword
        {
            get { return Retrieve("SellerPassword", nameof(SellerPassword)); }
            set { Persist("SellerPassword", value); }
        }

        public static string RejectColor
        {
            get { return Retrieve("RejectColor", nameof(RejectColor)); }
            set { Persist("RejectColor", value); }
        }

        public static string AppBackgroundColor
        {
            get
            {
                // A missing or empty value is replaced by "Orange", which is also written back, so
                // the first read creates the key.
                var retrieved = Retrieve(nameof(AppBackgroundColor), nameof(AppBackgroundColor));
                if (string.IsNullOrEmpty(retrieved))
                {
                    retrieved = "Orange";
                    Persist(nameof(AppBackgroundColor), retrieved);
                }
                return retrieved;
            }
            set { Persist(nameof(AppBackgroundColor), value); }
        }

        public static int StorageOption
        {
            get
            {
                var retrieved = Retrieve(nameof(StorageOption), nameof(StorageOption));
                // Default 1. int.Parse is unguarded, as in the other int properties that read
                // text.
                return !string.IsNullOrEmpty(retrieved) ? int.Parse(retrieved) : 1;
            }
            set { Persist(nameof(StorageOption), value.ToString()); }
        }

        public static bool DisplayProfitMargin
        {
            get { return RetrieveBool("DisplayProfitMargin", false); }
            set { Persist("DisplayProfitMargin", value); }
        }

        public static bool AutoAddToBuyList
        {
            get { return RetrieveBool("AutoAddToBuyList", true); }
            set { Persist("AutoAddToBuyList", value); }
        }

        public static bool UseCamera
        {
            get { return RetrieveBool("UseCamera", true); }
            set { Persist("UseCamera", value); }
        }

        public static bool ShowHistoryChart
        {
            get { return RetrieveBool("ShowHistoryChart", true); }
            set { Persist("ShowHistoryChart", value); }
        }

        public static bool ShowKeepaImage
        {
            get { return RetrieveBool(nameof(ShowKeepaImage), true); }
            set { Persist(nameof(ShowKeepaImage), value); }
        }

        public static bool ShouldShowSalesRankForChart
        {
            get { return RetrieveBool(nameof(ShouldShowSalesRankForChart), true); }
            set { Persist(nameof(ShouldShowSalesRankForChart), value); }
        }

        public static bool ShouldShowBBPriceForChart
        {
            get { return RetrieveBool(nameof(ShouldShowBBPriceForChart), true); }
            set { Persist(nameof(ShouldShowBBPriceForChart), value); }
        }

        public static bool ShowTwoYears
        {
            get { return RetrieveBool(nameof(ShowTwoYears), true); }
            set { Persist(nameof(ShowTwoYears), value); }
        }

        public static bool ShouldShowLowestPriceForChart
        {
            get { return RetrieveBool(nameof(ShouldShowLowestPriceForChart), true); }
            set { Persist(nameof(ShouldShowLowestPriceForChart), value); }
        }

        public static bool ShouldShowGridLineForChart
        {
            get { return RetrieveBool(nameof(ShouldShowGridLineForChart), false); }
            set { Persist(nameof(ShouldShowGridLineForChart), value); }
        }


        public static string TriggerBackUp
        {
            // Raw stored text, or null when the key is missing.
            get { return Retrieve(nameof(TriggerBackUp), nameof(TriggerBackUp)); }
            set { Persist(nameof(TriggerBackUp), value); }
        }

        public static string WhatisNewVersion
        {
            get { return Retrieve(nameof(WhatisNewVersion), nameof(WhatisNewVersion)); }
            set { Persist(nameof(WhatisNewVersion), value); }
        }

        public static int TripItems
        {
            get
            {
                // Served from the field once it is non-negative. Otherwise it is loaded through
                // RetrieveValue, and a negative stored value is raised to 0, so the getter never
                // returns the -1 sentinel.
                if (_tripItems >= 0)
                    return _tripItems;
                _tripItems = RetrieveValue(_tripItems, nameof(TripItems));
                if (_tripItems < 0)
                    _tripItems = 0;
                return _tripItems;
            }
            // Changes memory only; call PersistValues to store the value. Setting -1 makes the
            // next get load from storage again.
            set { _tripItems = value; }
        }

        public static decimal TripProfit
        {
            get
            {
                if (_tripProfit >= 0)
                    return _tripProfit;
                // Loads a float through the decimal RetrieveValue overload. A stored -1 or any
                // negative value becomes 0, matching the int counters.
                _tripProfit = RetrieveValue(_tripProfit, nameof(TripProfit));
                if (_tripProfit < 0)
                    _tripProfit = 0;
                return _tripProfit;
            }
            set { _tripProfit = value; }
        }

        public static List<string> AcceptBarcodesInThisTrip
        {
            set
            {
                _acceptBarcodesInThisTrip = value;
                // Writes the list at once as a size key plus one key per index. Storing a shorter
                // list leaves the old higher-index keys in place, but readers stop at the stored
                // size, so they are never read.
                Persist(nameof(AcceptBarcodesInThisTrip), _acceptBarcodesInThisTrip);
            }
            get
            {
                if (_acceptBarcodesInThisTrip == null)
                {
                    // Reads through RetrieveArrString, which returns an empty list rather than
                    // null when nothing is stored, so this getter yields a list once preferences
                    // are available.
                    _acceptBarcodesInThisTrip =
                        RetrieveArrString(nameof(AcceptBarcodesInThisTrip));
                }
                return _acceptBarcodesInThisTrip;
            }
        }

        public static int TripBuy
        {
            get
            {
                if (_tripBuy >= 0)
                    return _tripBuy;
                _tripBuy = RetrieveValue(_tripBuy, nameof(TripBuy));
                if (_tripBuy < 0)
                    _tripBuy = 0;
                return _tripBuy;
            }
            set
            {
                _tripBuy = value;
            }
        }

        /// <summary>
        /// Returns value when it is already loaded (non-negative). Otherwise it reads the int key
        /// with default 0. A read exception is reported and gives 0.
        /// </summary>
        private static int RetrieveValue(int value, string key)
        {
            if (value >= 0)
                return value;
            try
            {
                value = RetrieveInt(key, 0);
            }
            catch (Exception ex)
            {
                ReportCrash(nameof(RetrieveValue), ex);
                return 0;
            }

            return value;
        }

        /// <summary>
        /// Loads storage only when value is exactly -1; any other value, including other negatives,
        /// is returned as is. The stored float is cast to decimal, so for example a stored 12.5f
        /// gives 12.5m.
        /// </summary>
        private static decimal RetrieveValue(decimal value, string key)
        {
            if (value != -1)
                return value;
            // RetrieveFloat returns 0 on an exception, so this overload needs no catch of its own.
            value = (decimal)RetrieveFloat(key, 0.0f);
            return value;
        }

        public static string StartTime
        {
            get
            {
                // Stored text, or null when never set.
                return Retrieve(nameof(StartTime), nameof(StartTime));
            }
            set { Persist(nameof(StartTime), value); }
        }

        public static int TotalItems
        {
            get
            {
                // Same load-once-and-clamp-to-zero logic as TripItems.
                if (_totalItems >= 0)
                    return _totalItems;
                _totalItems = RetrieveValue(_totalItems, nameof(TotalItems));
                if (_totalItems < 0)
                    _totalItems = 0;
                return _totalItems;
            }
            set
            {
                _totalItems = value;
            }
        }

        public static decimal TotalProfit
        {
            get
            {
                // Same as TripProfit: only a negative field triggers a load, and a negative result
                // becomes 0.
                if (_totalProfit >= 0)
                    return _totalProfit;
                _totalProfit = RetrieveValue(_totalProfit, nameof(TotalProfit));
                if (_totalProfit < 0)
                    _totalProfit = 0;
                return _totalProfit;
            }
            set
            {
                _totalProfit = value;
            }
        }

        public static int TotalBuy
        {
            get
            {
                if (_totalBuy >= 0)
                    return _totalBuy;
                _totalBuy = RetrieveValue(_totalBuy, nameof(TotalBuy));
                if (_totalBuy < 0)
                    _totalBuy = 0;
                return _totalBuy;
            }
            set
            {
                _totalBuy = value;
            }
        }

        /// <summary>
        /// Writes every in-memory counter, the trip barcode list, UseProfitTrigger (only if it was
        /// loaded) and Lasturl. Counters never read stay -1 and are written as -1; their next get
        /// after a restart turns that into 0. The int and float writers do not catch, so a failure
        /// stops the remaining writes and lands in the catch below.
        /// </summary>
        public static void PersistValues()
        {
            try
            {
                Persist(nameof(TotalItems), _totalItems);
                // Profits are stored as floats, which RetrieveValue reads back, so the cents
                // are kept.
                Persist(nameof(TotalProfit), (float)_totalProfit);
                Persist(nameof(TotalBuy), _totalBuy);
                Persist(nameof(TripItems), _tripItems);
                Persist(nameof(TripProfit), (float)_tripProfit);
                Persist(nameof(TripBuy), _tripBuy);
                // Reading the property loads the list from storage if it is still null, so this
                // writes the stored list back instead of an empty one.
                Persist(nameof(AcceptBarcodesInThisTrip), AcceptBarcodesInThisTrip);
                if (_useProfitTrigger != null)
                    Persist(nameof(UseProfitTrigger), _useProfitTrigger.Value);
                Persist(nameof(Lasturl), string.IsNullOrEmpty(_lastUrl) ? string.Empty : _lastUrl);
            }
            catch (Exception ex)
            {
                ReportCrash("PersistValues", ex);
            }
        }

        /// <summary>
        /// Forces every counter and Lasturl to load from storage into its field by reading the
        /// properties, which each assign their field themselves; the assignments here repeat that.
        /// </summary>
        public static void SetValues()
        {
            _totalItems = TotalItems;
            _totalProfit = TotalProfit;
            _totalBuy = TotalBuy;
            _tripItems = TripItems;
            _tripProfit = TripProfit;
            _tripBuy = TripBuy;
            _lastUrl = Lasturl;
        }

        public static bool NotFirstTimeLaunch
        {
            get
            {
                return RetrieveBool(nameof(NotFirstTimeLaunch));
            }
            set { Persist(nameof(NotFirstTimeLaunch), value); }
        }

        public static bool AutoSubmitISBN
        {
            // The getter always returns false; the setter still writes the key.
            get { return false; }
            set { Persist(nameof(AutoSubmitISBN), value); }
        }

        /// <summary>
        /// The key is built from the enum member's name (for example "IgnoreFBAOffers" followed by
        /// the name), so renaming a MediaType member loses the stored flag. The array methods below
        /// use the numeric value instead.
        /// </summary>
        public static bool GetIgnoreFBAOffersForMediaType(MediaType media)
        {
            return RetrieveBool("IgnoreFBAOffers" + media);
        }

        public static void SetIgnoreFBAOffersForMediaType(MediaType media, bool value)
        {
            Persist("IgnoreFBAOffers" + media, value);
        }

        public static bool GetIgnoreNewFBAOffersForMediaType(MediaType media)
        {
            return RetrieveBool("IgnoreNewFBAOffers" + media);
        }

        public static void SetIgnoreNewFBAOffersForMediaType(MediaType media, bool value)
        {
            Persist("IgnoreNewFBAOffers" + media, value);
        }

        public static bool GetUseAvgSalesRankForMediaType(MediaType media)
        {
            return RetrieveBool("UseAvgSalesRank" + media);
        }

        public static void SetUseAvgSalesRankForMediaType(MediaType media, bool value)
        {
            Persist("UseAvgSalesRank" + media, value);
        }

        public static int KeepaAmazon
        {
            get
            {
                string key = nameof(KeepaAmazon);
                var retrieved = Retrieve(key, key);
                // Default 1 when nothing is stored. The five Keepa settings share this pattern and
                // each throws on non-numeric stored text.
                return !string.IsNullOrEmpty(retrieved) ? int.Parse(retrieved) : 1;
            }
            set { Persist(nameof(KeepaAmazon), value.ToString()); }
        }

        public static int KeepaNew
        {
            get
            {
                string key = nameof(KeepaNew);
                var retrieved = Retrieve(key, key);
                return !string.IsNullOrEmpty(retrieved) ? int.Parse(retrieved) : 1;
            }
            set { Persist(nameof(KeepaNew), value.ToString()); }
        }

        public static int KeepaUsed
        {
            get
            {
                string key = nameof(KeepaUsed);
                var retrieved = Retrieve(key, key);
                return !string.IsNullOrEmpty(retrieved) ? int.Parse(retrieved) : 1;
            }
            set { Persist(nameof(KeepaUsed), value.ToString()); }
        }

        public static int KeepaSalesRank
        {
            get
            {
                string key = nameof(KeepaSalesRank);
                var retrieved = Retrieve(key, key);
                return !string.IsNullOrEmpty(retrieved) ? int.Parse(retrieved) : 1;
            }
            set { Persist(nameof(KeepaSalesRank), value.ToString()); }
        }

        public static int KeepaRange
        {
            get
            {
                string key = nameof(KeepaRange);
                var retrieved = Retrieve(key, key);
                return !string.IsNullOrEmpty(retrieved) ? int.Parse(retrieved) : 1;
            }
            set { Persist(nameof(KeepaRange), value.ToString()); }
        }

        public static bool DisplayNetColumn
        {
            get
            {
                // The getter always returns false; the setter still writes the key.
                return false;
            }
            set { Persist("DisplayNetColumn", value); }
        }

        public static int PriceFontSize
        {
            get
            {
                // Returns the cached size once loaded or set.
                if (_priceFontSize.HasValue)
                    return _priceFontSize.Value;
                var retrieved = Retrieve(tablePriceFontSizeAttribute, nameof(PriceFontSize));
                // With nothing stored, the screen-based default is cached but not written, so it
                // is computed once per process.
                _priceFontSize = string.IsNullOrEmpty(retrieved)
                    ? DefaultPriceFontSize
                    : int.Parse(Retrieve(tablePriceFontSizeAttribute, nameof(PriceFontSize)));
                return _priceFontSize.Value;
            }
            set
            {
                // Writes only when the size changes, stored as text under
                // tablePriceFontSizeAttribute.
                if (_priceFontSize != value)
                {
                    _priceFontSize = value;
                    Persist(tablePriceFontSizeAttribute, _priceFontSize.ToString());
                }
            }
        }

        /// <summary>
        /// Picks 19 when the screen height in density-independent pixels is over 720, otherwise 15.
        /// Example: 1920 px at density 2.0 is 960, giving 19; 1280 px at density 2.0 is 640, giving
        /// 15. It needs ApplicationContext set, because it reads its display metrics without a null
        /// check.
        /// </summary>
        public static int DefaultPriceFontSize
        {
            get
            {
                var density = ApplicationContext.Resources.DisplayMetrics.Density;
                return ApplicationContext.Resources.DisplayMetrics.HeightPixels / density > 720f
                    ? 19
                    : 15;
            }
        }

        public static int SelectedTriggerSet
        {
            get
            {
                // Stored as text under "SelectedTriggerSetIndex", with default 0.
                var retrieved = Retrieve("SelectedTriggerSetIndex", nameof(SelectedTriggerSet));
                return !string.IsNullOrEmpty(retrieved) ? int.Parse(retrieved) : 0;
            }
            set { Persist("SelectedTriggerSetIndex", value.ToString()); }
        }

        public static bool LargerPricingRow
        {
            get { return RetrieveBool("LargerPricingRows"); }
            set { Persist("LargerPricingRows", value); }
        }

        public static OperationModeType OperationMode
        {
            get
            {
                // Stored as the digit text "0" to "3". Nothing stored gives LV, while any other
                // unrecognised text gives DB.
                var operationMode = Retrieve(nameof(OperationMode), nameof(OperationMode));
                if (string.IsNullOrEmpty(operationMode))
                {
                    return OperationModeType.LV;
                }
                switch (operationMode)
                {
                    case "0":
                        return OperationModeType.DB;
                    case "1":
                        return OperationModeType.NF;
                    case "2":
                        return OperationModeType.MR;
                    case "3":
                        return OperationModeType.LV;
                    default:
                        return OperationModeType.DB;
                }
            }
            set
            {
                int iMode;
                switch (value)
                {
                    case OperationModeType.DB:
                        iMode = 0;
                        break;
                    case OperationModeType.NF:
                        iMode = 1;
                        break;
                    case OperationModeType.MR:
                        iMode = 2;
                        break;
                    case OperationModeType.LV:
                        iMode = 3;
                        break;
                    default:
                        iMode = 0;
                        break;

                }
                // The current culture is used, but the values 0 to 3 format as plain digits, which
                // the getter's string cases match.
                Persist(nameof(OperationMode), iMode.ToString(System.Globalization.CultureInfo.CurrentCulture));
            }
        }

        public static OperationModeType DataTestMode
        {
            get
            {
                // Only "0" and "3" are recognised. Anything else, including an empty value, reads
                // as DB, and the setter stores any mode other than LV as "0".
                var operationMode = Retrieve(nameof(DataTestMode), nameof(DataTestMode));
                if (string.IsNullOrEmpty(operationMode))
                {
                    return OperationModeType.DB;
                }
                switch (operationMode)
                {
                    case "0":
                        return OperationModeType.DB;
                    case "3":
                        return OperationModeType.LV;
                    default:
                        return OperationModeType.DB;
                }
            }
            set
            {
                int iMode;
                switch (value)
                {
                    case OperationModeType.DB:
                        iMode = 0;
                        break;
                    case OperationModeType.LV:
                        iMode = 3;
                        break;
                    default:
                        iMode = 0;
                        break;
                }
                Persist(nameof(DataTestMode), iMode.ToString(System.Globalization.CultureInfo.CurrentCulture));
            }
        }
        public static bool TitleSearch
        {
            get { return RetrieveBool("TitleSearch"); }
            set { Persist("TitleSearch", value); }
        }

        public static bool VoiceInstantSearch
        {
            get { return RetrieveBool("VoiceInstantSearch"); }
            set { Persist("VoiceInstantSearch", value); }
        }

        public static bool BookOtherMedia
        {
            get { return RetrieveBool("BookOtherMedia", true); }
            set { Persist("BookOtherMedia", value); }
        }

        public static bool NonMedia
        {
            get { return RetrieveBool("NonMedia", true); }
            set { Persist("NonMedia", value); }
        }

        public static bool WriteToExternalSD
        {
            get { return RetrieveBool("WriteToExternalSD", false); }
            set { Persist("WriteToExternalSD", value); }
        }

        public static bool IsBarcodeScannerDefault
        {
            get { return RetrieveBool("IsBarcodeScannerDefault", true); }
            set { Persist("IsBarcodeScannerDefault", value); }
        }





        public static string DeviceKey
        {
            get
            {
                // A cached key is reused unless it is empty or contains "invalidkey".
                if (!string.IsNullOrEmpty(_deviceKey) && !_deviceKey.Contains("invalidkey"))
                    return _deviceKey;
                // Reads storage up to four times. If the fourth read is still empty or invalid, a
                // new key from GetDeviceKey_Combined is stored and returned. If a later read
                // succeeds after a failed one, the retry count is reported whenever UserID is set.
                var counter = 0;
                while (true)
                {
                    _deviceKey = Retrieve(nameof(DeviceKey), nameof(DeviceKey));
                    if (!string.IsNullOrEmpty(_deviceKey) && !_deviceKey.Contains("invalidkey"))
                        break;
                    if (counter >= 3)
                    {
                        _deviceKey = GetDeviceKey_Combined();
                        Persist(nameof(DeviceKey), _deviceKey);
                        return _deviceKey;
                    }
                    counter++;
                }
                if (counter > 0 && !string.IsNullOrEmpty(UserID))
                    ReportCrash($"user {UserID} tried {counter} times to get key", new ApplicationException(nameof(DeviceKey)));
                return _deviceKey;
            }
            set
            {
                // Updates the cache and stores null as an empty string. The getter treats an empty
                // value as missing and goes to storage on the next read.
                _deviceKey = value;
                Persist(nameof(DeviceKey), string.IsNullOrEmpty(value) ? string.Empty : value);
            }
        }

        public static ColorTheme ColorTheme
        {
            get
            {
                // Stored as an int with ColorTheme.Black as default. Enum.ToObject does not check
                // that the number names a defined member.
                return (ColorTheme)Enum.ToObject(typeof(ColorTheme), RetrieveInt(nameof(ColorTheme), (int)ColorTheme.Black));
            }
            set { Persist(nameof(ColorTheme), (int)value); }
        }

        public static ScannerTypeEnum ScannerType
        {
            get
            {
                // Stored as the digit text "0" to "2". Nothing stored gives Redlaser, while
                // unrecognised text gives Zxing.
                var operationMode = Retrieve(nameof(ScannerType), nameof(ScannerType));
                if (string.IsNullOrEmpty(operationMode))
                {
                    return ScannerTypeEnum.Redlaser;
                }
                switch (operationMode)
                {
                    case "0":
                        return ScannerTypeEnum.Zxing;
                    case "1":
                        return ScannerTypeEnum.Redlaser;
                    case "2":
                        return ScannerTypeEnum.UnAbile;
                    default:
                        return ScannerTypeEnum.Zxing;
                }
            }
            set
            {
                int iMode;
                switch (value)
                {
                    case ScannerTypeEnum.Zxing:
                        iMode = 0;
                        break;
                    case ScannerTypeEnum.Redlaser:
                        iMode = 1;
                        break;
                    case ScannerTypeEnum.UnAbile:
                        iMode = 2;
                        break;
                    default:
                        iMode = 0;
                        break;

                }

                Persist(nameof(ScannerType), iMode.ToString(System.Globalization.CultureInfo.CurrentCulture));
            }
        }

        public static bool DisableSound
        {
            get { return RetrieveBool(nameof(DisableSound)); }
            set { Persist(nameof(DisableSound), value); }
        }

        public static bool DisplayProductImage
        {
            get
            {
                // The getter always returns true; the setter still writes the key.
                return true;
            }
            set { Persist(nameof(DisplayProductImage), value); }
        }

        public static string Lasturl
        {
            get
            {
                // A non-empty memory value wins. Otherwise storage is read and cached, and a
                // missing value reads as an empty string without caching, so the next get reads
                // storage again.
                if (!string.IsNullOrEmpty(_lastUrl))
                    return _lastUrl;
                _lastUrl = Retrieve(nameof(Lasturl), nameof(Lasturl));
                if (!string.IsNullOrEmpty(_lastUrl))
                    return _lastUrl;
                return string.Empty;
            }
            set
            {
                // Memory only; PersistValues stores it.
                _lastUrl = value;
            }
        }

        public static string MainPageLastView
        {
            get { return Retrieve(nameof(MainPageLastView), nameof(MainPageLastView)); }
            set { Persist(nameof(MainPageLastView), string.IsNullOrEmpty(value) ? string.Empty : value); }
        }

        public static string BirdViewLastView
        {
            get { return Retrieve(nameof(BirdViewLastView), nameof(BirdViewLastView)); }
            set { Persist(nameof(BirdViewLastView), string.IsNullOrEmpty(value) ? string.Empty : value); }
        }

        public static PricingTriggerType SelectedTriggerType
        {
            get
            {
                // Missing or non-numeric text leaves triggerType at 0, which passes the range
                // check and returns the member with value 0. Only numbers outside 0 to 14 fall
                // back to LowestAll.
                int.TryParse(Retrieve("PricingTriggerType", nameof(SelectedTriggerType)), out int triggerType);
                if (triggerType <= 14 && triggerType >= 0)
                    return (PricingTriggerType)triggerType;
                return PricingTriggerType.LowestAll;
            }
            set
            {
                // Values outside 0 to 14 are stored as "0".
                Persist("PricingTriggerType",
                    ((int)value > 14 || (int)value < 0) ? 0.ToString() : ((int)value).ToString());
            }
        }

        public static bool DefaultEnableNoRank
        {
            get { return RetrieveBool("NoRank"); }
            set { Persist("NoRank", value); }
        }

        public static float PaidPrice
        {
            // Float with default 0. RetrieveFloat also gives 0 on any read error.
            get { return RetrieveFloat("PaidPrice", 0.0f); }
            set { Persist("PaidPrice", value); }
        }

        public static bool EvaluateUsingProfit
        {
            get
            {
                // The getter always returns true; the setter writes the key "UsingPrice".
                return true;
            }
            set
            {
                Persist("UsingPrice", value);
            }
        }

        public static int DefaultNoRankPrice
        {
            get
            {
                // Stored under "NoRankPrice". GetNoRankPriceArray uses it to fill every slot when
                // no stored array fits.
                var retrieved = Retrieve("NoRankPrice", nameof(DefaultNoRankPrice));
                return !string.IsNullOrEmpty(retrieved) ? int.Parse(retrieved) : 0;
            }
            set { Persist("NoRankPrice", value.ToString()); }
        }

        public static int ProfitCalculation
        {
            get
            {
                // Stored as text with default 0; non-numeric text throws from int.Parse.
                var retrieved = Retrieve(nameof(ProfitCalculation), nameof(ProfitCalculation));
                return !string.IsNullOrEmpty(retrieved) ? int.Parse(retrieved) : 0;
            }
            set { Persist(nameof(ProfitCalculation), value.ToString()); }
        }

        public static int DisplayLowestOfferType
        {
            get
            {
                var retrieved = Retrieve(nameof(DisplayLowestOfferType), nameof(DisplayLowestOfferType));
                return !string.IsNullOrEmpty(retrieved) ? int.Parse(retrieved) : 0;
            }
            set { Persist(nameof(DisplayLowestOfferType), value.ToString()); }
        }

        public static int DefaultScannerType
        {
            get
            {
                var retrieved = Retrieve(nameof(DefaultScannerType), nameof(DefaultScannerType));
                // Default 1, and any stored value of 4 or more is also read as 1. Values below 0
                // pass through unchanged.
                var result = string.IsNullOrEmpty(retrieved) ? 1 : int.Parse(retrieved);
                if (result >= 4)
                    result = 1;
                return result;
            }
            set { Persist(nameof(DefaultScannerType), value.ToString()); }
        }

        public static SupportedCountry OriginalCountry
        {
            get
            {
                try
                {
                    // A cached value other than -1 wins. Otherwise storage is read with 7 as
                    // default.
                    if (_originalCountry != -1)
                        return (SupportedCountry)_originalCountry;
                    return (SupportedCountry)RetrieveInt(nameof(OriginalCountry), 7);
                }
                catch (Exception)
                {
                    // If reading throws, 7 is written back so the next read succeeds, but this
                    // call returns SupportedCountry.None.
                    Persist(nameof(OriginalCountry), 7);
                    return SupportedCountry.None;
                }
            }
            set { Persist(nameof(OriginalCountry), (int)value); }
        }

        public static SupportedCountry CurrentCountry
        {
            get
            {
                // Loaded once into the field. On a read exception the field is set to 0 and that 0
                // is written back.
                if (_currentCountry != -1)
                    return (SupportedCountry)_currentCountry;
                try
                {
                    _currentCountry = RetrieveInt(nameof(CurrentCountry), 0);
                    return (SupportedCountry)_currentCountry;
                }
                catch (Exception)
                {
                    _currentCountry = 0;
                    Persist(nameof(CurrentCountry), _currentCountry);
                    return (SupportedCountry)_currentCountry;
                }

            }
            set
            {
                _currentCountry = (int)value;
                // Clears the currency symbol together with the country change so that no symbol
                // from the previous country stays set.
                StaticHolder.CurrencySymbol = null;
                Persist(nameof(CurrentCountry), _currentCountry);
            }
        }

        public static int FirstColumnItemOfferType
        {
            get
            {
                // The three column order settings default to 0, 1 and 2, and are stored under
                // "FirstColumnOrder", "SecondColumnOrder" and "ThirdColumnOrder".
                var retrieved = Retrieve("FirstColumnOrder", nameof(FirstColumnItemOfferType));
                return !string.IsNullOrEmpty(retrieved) ? int.Parse(retrieved) : 0;
            }
            set { Persist("FirstColumnOrder", value.ToString()); }
        }

        public static int SecondColumnItemOfferType
        {
            get
            {
                var retrieved = Retrieve("SecondColumnOrder", nameof(SecondColumnItemOfferType));
                return !string.IsNullOrEmpty(retrieved) ? int.Parse(retrieved) : 1;
            }
            set { Persist("SecondColumnOrder", value.ToString()); }
        }

        public static int ThirdColumnItemOfferType
        {
            get
            {
                var retrieved = Retrieve("ThirdColumnOrder", nameof(ThirdColumnItemOfferType));
                return !string.IsNullOrEmpty(retrieved) ? int.Parse(retrieved) : 2;
            }
            set { Persist("ThirdColumnOrder", value.ToString()); }
        }


        public static int FBAColumnPosition
        {
            get
            {
                // Default positions are 0 for this column, 1 for USED and 2 for NEW.
                var retrieved = Retrieve(nameof(FBAColumnPosition), nameof(FBAColumnPosition));
                return !string.IsNullOrEmpty(retrieved) ? int.Parse(retrieved) : 0;
            }
            set { Persist(nameof(FBAColumnPosition), value.ToString()); }
        }

        public static int USEDColumnPosition
        {
            get
            {
                var retrieved = Retrieve(nameof(USEDColumnPosition), nameof(USEDColumnPosition));
                return !string.IsNullOrEmpty(retrieved) ? int.Parse(retrieved) : 1;
            }
            set { Persist(nameof(USEDColumnPosition), value.ToString()); }
        }

        public static int NEWColumnPosition
        {
            get
            {
                var retrieved = Retrieve(nameof(NEWColumnPosition), nameof(NEWColumnPosition));
                return !string.IsNullOrEmpty(retrieved) ? int.Parse(retrieved) : 2;
            }
            set { Persist(nameof(NEWColumnPosition), value.ToString()); }
        }

        public static int FirstColumnCellTextColor
        {
            get
            {
                // Each of the three column text colour settings defaults to 19.
                var retrieved = Retrieve(nameof(FirstColumnCellTextColor), nameof(FirstColumnCellTextColor));
                return !string.IsNullOrEmpty(retrieved) ? int.Parse(retrieved) : 19;
            }
            set { Persist(nameof(FirstColumnCellTextColor), value.ToString()); }
        }

        public static int SecondColumnCellTextColor
        {
            get
            {
                var retrieved = Retrieve(nameof(SecondColumnCellTextColor), nameof(SecondColumnCellTextColor));
                return !string.IsNullOrEmpty(retrieved) ? int.Parse(retrieved) : 19;
            }
            set { Persist(nameof(SecondColumnCellTextColor), value.ToString()); }
        }

        public static int ThirdColumnCellTextColor
        {
            get
            {
                var retrieved = Retrieve(nameof(ThirdColumnCellTextColor), nameof(ThirdColumnCellTextColor));
                return !string.IsNullOrEmpty(retrieved) ? int.Parse(retrieved) : 19;
            }
            set { Persist(nameof(ThirdColumnCellTextColor), value.ToString()); }
        }

        public static int CamelLastSelectedTab
        {
            get
            {
                var retrieved = Retrieve(nameof(CamelLastSelectedTab), nameof(CamelLastSelectedTab));
                return !string.IsNullOrEmpty(retrieved) ? int.Parse(retrieved) : 1;
            }
            set { Persist(nameof(CamelLastSelectedTab), value.ToString()); }
        }

        public static bool UseColumnDefaultOrder
        {
            get { return RetrieveBool(nameof(UseColumnDefaultOrder), true); }
            set { Persist(nameof(UseColumnDefaultOrder), value); }
        }


        public static decimal BBLive_MinMF
        {
            // Stored as a float with default 1.0. Reading it back as decimal carries float
            // precision, so for example 0.1 may not return as exactly 0.1m.
            get { return (decimal)RetrieveFloat(nameof(BBLive_MinMF), 1.0f); }
            set { Persist(nameof(BBLive_MinMF), (float)value); }
        }

        public static decimal BBLive_MaxMF
        {
            get
            {
                // The result never falls below DefaultBBLive_MaxMF. Example: with the default 50,
                // a stored 30 reads as 50 and a stored 80 reads as 80. Writing a value below 50
                // stores it, but it still reads back as 50.
                var result = (decimal)RetrieveFloat(nameof(BBLive_MaxMF), (float)DefaultBBLive_MaxMF);
                if (result < DefaultBBLive_MaxMF)
                    result = DefaultBBLive_MaxMF;
                return result;
            }
            set { Persist(nameof(BBLive_MaxMF), (float)value); }
        }

        public static int BBLive_MinSalesCount
        {
            // Int with default 5; BBLive_MaxSalesCount below uses 185.
            get { return RetrieveInt(nameof(BBLive_MinSalesCount), 5); }
            set { Persist(nameof(BBLive_MinSalesCount), value); }
        }


        public static int BBLive_MaxSalesCount
        {
            get { return RetrieveInt(nameof(BBLive_MaxSalesCount), 185); }
            set { Persist(nameof(BBLive_MaxSalesCount), value); }
        }


        public static int LastCheckedDays
        {
            get
            {
                // Loads storage only while the field is still -1; the setter updates the field and
                // storage together.
                if (_LastCheckedDays == -1)
                {
                    _LastCheckedDays = RetrieveInt(nameof(LastCheckedDays), 0);
                }
                return _LastCheckedDays;
            }
            set
            {
                _LastCheckedDays = value;
                Persist(nameof(LastCheckedDays), value);
            }
        }


        public static bool IncludeHistoryInDB
        {
            get { return RetrieveBool(nameof(IncludeHistoryInDB), true); }
            set
            {
                Persist(nameof(IncludeHistoryInDB), value);
            }
        }

        /// <summary>
        /// Writes a copy of the caller's array, as a size key plus one int per index.
        /// </summary>
        public static void SetNoRankPriceArray(int[] noRankPrices)
        {
            Persist("NoRankPriceArray", noRankPrices.Clone() as int[]);
        }

        /// <summary>
        /// Returns the stored array only when its length equals CriteriaGroupsClass.MediaCount. A
        /// missing array (length 0) or one of another length is replaced by a new array with every
        /// slot set to DefaultNoRankPrice, and that replacement is not written back.
        /// </summary>
        public static int[] GetNoRankPriceArray()
        {
            var retrieved = RetrieveArr("NoRankPriceArray");
            if (retrieved != null && retrieved.Length == CriteriaGroupsClass.MediaCount)
                return retrieved;
            retrieved = new int[CriteriaGroupsClass.MediaCount];
            for (var i = 0; i < retrieved.Length; i++)
            {
                retrieved[i] = DefaultNoRankPrice;
            }
            return retrieved;
        }

        public static string MfLocationData
        {
            get { return Retrieve(nameof(MfLocationData), nameof(MfLocationData)); }
            set { Persist(nameof(MfLocationData), value); }
        }

        public static string MfLocationListData
        {
            get { return Retrieve(nameof(MfLocationListData), nameof(MfLocationListData)); }
            set { Persist(nameof(MfLocationListData), value); }
        }

        public static string MfLocationLastDeleted
        {
            get { return Retrieve(nameof(MfLocationLastDeleted), nameof(MfLocationLastDeleted)); }
            set { Persist(nameof(MfLocationLastDeleted), value); }
        }

        public static string MarketPlaceID
        {
            get
            {
                // Returns a fixed identifier string for each of the seven countries listed. Any
                // other value, including None, throws ArgumentException, so callers need
                // CurrentCountry set to one of these.
                switch (CurrentCountry)
                {
                    case SupportedCountry.UnitedStates:
                        return "ATVPDKIKX0DER";
                    case SupportedCountry.Canada:
                        return "A2EUQ1WTGCTBG2";
                    case SupportedCountry.UnitedKingdom:
                        return "A1F83G8C2ARO7P";
                    case SupportedCountry.France:
                        return "A13V1IB3VIYZZH";
                    case SupportedCountry.Germany:
                        return "A1PA6795UKMFR9";
                    case SupportedCountry.Italy:
                        return "APJ6JRA9NG5V4";
                    case SupportedCountry.Spain:
                        return "A1RKKUPIHCS9HS";
                    default:
                        throw new ArgumentException("Not a valid market place: " + CurrentCountry);
                }
            }
        }

        public static MediaType2 VoiceSearchCategory
        {
            get
            {
                // Stored as an int with Books as default. The cast does not check that the number
                // names a defined member.
                return (MediaType2)RetrieveInt(nameof(VoiceSearchCategory), (int)MediaType2.Books);
            }
            set { Persist(nameof(VoiceSearchCategory), (int)value); }
        }

        public static string ZiffitBuyBackCartResult
        {
            get { return Retrieve(nameof(ZiffitBuyBackCartResult), nameof(ZiffitBuyBackCartResult)); }
            set { Persist(nameof(ZiffitBuyBackCartResult), value); }
        }

        public static int LastSelectedVendor
        {
            get
            {
                // Cached after the first read, with 25 as default. The setter updates the cache
                // and storage on every call.
                if (_lastSelectedVendor == null)
                    _lastSelectedVendor = RetrieveInt(nameof(LastSelectedVendor), 25);
                return _lastSelectedVendor.Value;
            }
            set
            {
                _lastSelectedVendor = value;
                Persist(nameof(LastSelectedVendor), _lastSelectedVendor.Value);
            }
        }

        public static int ShowBuybackToastMessageCount
        {
            get
            {
                if (!showBuybackToastMessageCount.HasValue)
                {
                    // Loaded once with default 0; the setter writes on every call.
                    showBuybackToastMessageCount = RetrieveInt(nameof(ShowBuybackToastMessageCount), 0);
                }

                return showBuybackToastMessageCount.Value;
            }

            set
            {
                showBuybackToastMessageCount = value;
                Persist(nameof(ShowBuybackToastMessageCount), value);
            }
        }

        public static int ShowBuybackRemoveToastMessageCount
        {
            get
            {
                if (!showBuybackRemoveToastMessageCount.HasValue)
                {
                    // The key is the field's name, which starts lower case, so it differs from the
                    // key pattern used by ShowBuybackToastMessageCount. Keep it as written so
                    // stored counts are still found.
                    showBuybackRemoveToastMessageCount = RetrieveInt($"{nameof(showBuybackRemoveToastMessageCount)}", 0);
                }

                return showBuybackRemoveToastMessageCount.Value;
            }

            set
            {
                showBuybackRemoveToastMessageCount = value;
                Persist($"{nameof(showBuybackRemoveToastMessageCount)}", value);
            }
        }

        public static bool LoadBalance
        {
            get
            {
                if (_loadBalance == null)
                    _loadBalance = RetrieveBool(nameof(LoadBalance), true);
                return _loadBalance.Value;
            }
            set
            {
                // Setting true always resets the failure count, even when LoadBalance is already
                // true. The count is cleared before the change check below.
                if (value)
                {
                    SevenZipUncompressFail = 0; // reset
                }

                if (_loadBalance != value)
                {
                    _loadBalance = value;
                    Persist(nameof(LoadBalance), value);
                }
            }
        }

        public static int SevenZipUncompressFail
        {
            get
            {
                // Loaded once with default 0.
                if (_sevenZipUncompressFail == null)
                {
                    _sevenZipUncompressFail = RetrieveInt(nameof(SevenZipUncompressFail), 0);
                }
                return _sevenZipUncompressFail.Value;
            }
            set
            {
                // Writes only when the value differs. While the cache is still null any value
                // counts as different, so the first set always writes.
                if (value != _sevenZipUncompressFail)
                {
                    _sevenZipUncompressFail = value;
                    Persist(nameof(SevenZipUncompressFail), value);
                }
            }
        }

        public static string LastURLDisplayText
        {
            get
            {
                // The second argument is only the label Retrieve puts in its crash reports, not a
                // fallback value, so a missing key still returns null.
                return Retrieve(nameof(LastURLDisplayText), "Init");
            }
            set
            {
                Persist(nameof(LastURLDisplayText), value);
            }
        }

        public static int NotifyEnableStoragePermission
        {
            get
            {
                // Int with default 0, read through RetrieveInt, which also accepts a value stored
                // as text.
                return RetrieveInt(nameof(NotifyEnableStoragePermission), 0);
            }
            set
            {
                Persist(nameof(NotifyEnableStoragePermission), value);
            }
        }

        // is user active on pro plan
        public static bool IsUserActiveOnProPlan
        {
            get
            {
                return RetrieveBool(nameof(IsUserActiveOnProPlan), false);
            }
            set
            {
                Persist(nameof(IsUserActiveOnProPlan), value);
            }
        }

        public static bool UseSBYBBulkAPI
        {
            get
            {
                return RetrieveBool(nameof(UseSBYBBulkAPI), false);
            }
            set
            {
                Persist(nameof(UseSBYBBulkAPI), value);
            }
        }

        public static string SBYBEmail
        {
            get
            {
                return Retrieve(nameof(SBYBEmail), nameof(SBYBEmail));
            }
            set
            {
                Persist(nameof(SBYBEmail), value);
            }
        }


        public static bool SBYBAutoRule
        {
            get
            {
                return RetrieveBool(nameof(SBYBAutoRule), false);
            }
            set
            {
                Persist(nameof(SBYBAutoRule), value);
            }
        }

        public static int SBYBBulkPercentage
        {
            get
            {
                // Int with default 70.
                return RetrieveInt(nameof(SBYBBulkPercentage), 70);
            }
            set
            {
                Persist(nameof(SBYBBulkPercentage), value);
            }
        }

        #region Array

        /// <summary>
        /// Stores each flag as 1 or 0 in an int array, since the int array writer is used here
        /// rather than the bool one.
        /// </summary>
        public static void SetEnableNoRankArray(IEnumerable<bool> enableNoRank)
        {
            var noRankArr = enableNoRank.Select(c => c ? 1 : 0);
            Persist("EnableNoRank", noRankArr.ToArray());
        }

        /// <summary>
        /// Maps stored 1 back to true and anything else to false. A missing array or one whose
        /// length is not MediaCount yields an array filled with DefaultEnableNoRank, which is not
        /// written back.
        /// </summary>
        public static bool[] GetEnableNoRankArray()
        {
            var retrieved = RetrieveArr("EnableNoRank");

            if (retrieved != null && retrieved.Length == CriteriaGroupsClass.MediaCount)
                return retrieved.Select(c => c == 1).ToArray();

            var enableNoRankArr = new bool[CriteriaGroupsClass.MediaCount];
            for (var i = 0; i < enableNoRankArr.Length; i++)
            {
                enableNoRankArr[i] = DefaultEnableNoRank;
            }
            return enableNoRankArr;
        }

        public static void SetTriggerIndexArray(int[] pricingTriggerIndexArray)
        {
            Persist("TriggerIndexArray", pricingTriggerIndexArray);
        }

        /// <summary>
        /// A stored array is used only when its length equals MediaCount; otherwise all zeros are
        /// returned.
        /// </summary>
        public static int[] GetTriggerIndexArray()
        {
            var retrieved = RetrieveArr("TriggerIndexArray");

            if (retrieved != null && retrieved.Length == CriteriaGroupsClass.MediaCount)
                return retrieved;

            retrieved = new int[CriteriaGroupsClass.MediaCount];
            for (var i = 0; i < retrieved.Length; i++)
            {
                retrieved[i] = 0;
            }
            return retrieved;
        }

        /// <summary>
        /// Keeps a copy in AudioSelectedIndexArray and writes that copy, so later changes to the
        /// caller's array affect neither.
        /// </summary>
        public static void SetAudioSelectedIndexArray(int[] audioSelectedIndex)
        {
            AudioSelectedIndexArray = audioSelectedIndex.Clone() as int[];
            Persist("AudioSelectedIndexArray", AudioSelectedIndexArray);
        }

        /// <summary>
        /// Per-media keys use the numeric enum value (for example "PriceSelectedIndexArray_2"), so
        /// renaming a MediaType member keeps them, but renumbering it does not.
        /// </summary>
        public static void SetPriceSelectedIndexArray(MediaType media, int[] priceSelectedIndex)
        {
            Persist("PriceSelectedIndexArray_" + (int)media, priceSelectedIndex);
        }

        public static void SetIsTriggerEnabledIndexArray(MediaType media, bool[] checkValIndex)
        {
            Persist("TriggerEnabledIndexArray_" + (int)media, checkValIndex);
        }

        public static void SetRankSelectedIndexArray(MediaType media, int[] rankSelectedIndex)
        {
            Persist("RankSelectedIndexArray_" + (int)media, rankSelectedIndex);
        }


        /// <summary>
        /// Uses the stored array only when it has exactly 16 entries. Otherwise it starts from the
        /// built-in 16-entry table.
        /// </summary>
        public static int[] GetAssociatedAudioFileArray()
        {
            var retrieved = RetrieveArr("AudioSelectedIndexArray");

            if (retrieved != null && retrieved.Length == 16)
                AudioSelectedIndexArray = retrieved;
            else
            {
                AudioSelectedIndexArray = new[]
                {
                    27,
                    0,
                    24,
                    10,
                    25,
                    21,
                    17,
                    23,
                    14,
                    22,
                    13,
                    19,
                    18,
                    20,
                    26,
                    0
                };

                // A shorter stored array overwrites the built-in table from the start. Example: 14
                // stored entries replace slots 0 to 13, and slots 14 and 15 keep 26 and 0. The
                // merged result is not written back.
                if (retrieved != null)
                    for (int iArrCount = 0; iArrCount < retrieved.Length; iArrCount++)
                    {
                        AudioSelectedIndexArray[iArrCount] = retrieved[iArrCount];
                    }
            }
            return AudioSelectedIndexArray;
        }

        /// <summary>
        /// Returns null for a missing array as well as for an empty one, because RetrieveArr
        /// reports "not stored" as length 0.
        /// </summary>
        public static int[] GetPriceSelectedIndexArray(MediaType media)
        {
            var priceIndex = RetrieveArr("PriceSelectedIndexArray_" + (int)media);
            if (priceIndex == null || priceIndex.Length == 0)
                return null;
            return priceIndex;
        }

        public static bool[] GetIsTriggerEnabledIndexArray(MediaType media)
        {
            // Same null-for-empty rule, read through the bool array reader.
            var priceIndex = RetrieveArrbool("TriggerEnabledIndexArray_" + (int)media);
            if (priceIndex == null || priceIndex.Length == 0)
                return null;
            return priceIndex;
        }

        public static int[] GetRankSelectedIndexArray(MediaType media)
        {
            var priceIndex = RetrieveArr("RankSelectedIndexArray_" + (int)media);
            if (priceIndex == null || priceIndex.Length == 0)
                return null;
            return priceIndex;
        }

        #endregion

        #region Persisting

        /// <summary>
        /// Opens the private preferences file, removes and puts the key in one editor, and commits
        /// synchronously. It returns Commit's result, or false when the editor is missing or an
        /// exception is caught and reported.
        /// </summary>
        private static bool Persist(string name, bool value)
        {
            try
            {
                var myPreferences = ApplicationContext.GetSharedPreferences(FileName, FileCreationMode.Private);
                var myEditor = myPreferences?.Edit();
                myEditor?.Remove(name);
                myEditor?.PutBoolean(name, value);
                return myEditor != null && myEditor.Commit();
            }
            catch (Exception ex)
            {
                ReportCrash("Persist line 1317", ex);
            }
            return false;
        }

        /// <summary>
        /// Same steps as the bool overload, but without a catch: a null ApplicationContext or an
        /// editor failure throws to the caller. PersistValues relies on its own catch for that.
        /// </summary>
        private static bool Persist(string name, int value)
        {
            var myPreferences = ApplicationContext.GetSharedPreferences(FileName, FileCreationMode.Private);
            var myEditor = myPreferences?.Edit();
            myEditor?.Remove(name);
            myEditor?.PutInt(name, value);
            return myEditor != null && myEditor.Commit();

        }

        /// <summary>
        /// No catch, like the int overload. Floats carry about seven significant digits, so large
        /// decimal profits lose precision here.
        /// </summary>
        private static bool Persist(string name, float value)
        {
            var myPreferences = ApplicationContext.GetSharedPreferences(FileName, FileCreationMode.Private);
            var myEditor = myPreferences?.Edit();
            myEditor?.Remove(name);
            myEditor?.PutFloat(name, value);
            return myEditor != null && myEditor.Commit();
        }

        /// <summary>
        /// The only overload that tolerates a null ApplicationContext through ?.; it returns false
        /// in that case. Other failures are reported and also give false.
        /// </summary>
        private static bool Persist(string name, string value)
        {
            try
            {
                var myPreferences = ApplicationContext?.GetSharedPreferences(FileName, FileCreationMode.Private);
                var myEditor = myPreferences?.Edit();
                myEditor?.Remove(name);
                myEditor?.PutString(name, value);
                return myEditor != null && myEditor.Commit();
            }
            catch (Exception ex)
            {
                ReportCrash(nameof(Persist), ex);
            }
            return false;


        }

        #region Array

        /// <summary>
        /// Writes the length under key + "_size" and each element under key + "_" + index in one
        /// commit. Element keys past a new, shorter length are left in storage. A null array
        /// throws, because the method has no catch.
        /// </summary>
        public static bool Persist(string key, int[] array)
        {
            var myPreferences = ApplicationContext.GetSharedPreferences(FileName, FileCreationMode.Private);
            if (myPreferences != null)
            {
                var myEditor = myPreferences.Edit();
                myEditor.PutInt(key + "_size", array.Length);
                for (var iArrCount = 0; iArrCount < array.Length; iArrCount++)
                    myEditor.PutInt(key + "_" + iArrCount, array[iArrCount]);
                return myEditor.Commit();
            }
            return false;
        }

        /// <summary>
        /// Same layout as the int array writer, with booleans per index.
        /// </summary>
        public static bool Persist(string key, bool[] array)
        {
            var myPreferences = ApplicationContext.GetSharedPreferences(FileName, FileCreationMode.Private);
            if (myPreferences != null)
            {
                var myEditor = myPreferences.Edit();
                myEditor.PutInt(key + "_size", array.Length);
                for (var iArrCount = 0; iArrCount < array.Length; iArrCount++)
                    myEditor.PutBoolean(key + "_" + iArrCount, array[iArrCount]);
                return myEditor.Commit();
            }
            return false;
        }

        /// <summary>
        /// Same layout for strings. A null list throws from the Count access.
        /// </summary>
        public static bool Persist(string key, List<string> stringList)
        {
            var myPreferences = ApplicationContext.GetSharedPreferences(FileName, FileCreationMode.Private);
            if (myPreferences != null)
            {
                var myEditor = myPreferences.Edit();
                myEditor.PutInt(key + "_size", stringList.Count);
                for (var iArrCount = 0; iArrCount < stringList.Count; iArrCount++)
                    myEditor.PutString(key + "_" + iArrCount, stringList[iArrCount]);
                return myEditor.Commit();
            }
            return false;
        }

        #endregion

        #endregion

        #region Retrieving

        #region Array

        /// <summary>
        /// Reads the size key (0 when missing) and then each element, with 0 for a missing index.
        /// It returns an empty array, not null, when nothing was stored; null comes only when the
        /// preferences object is null.
        /// </summary>
        private static int[] RetrieveArr(string arrayName)
        {
            var myPreferences = ApplicationContext.GetSharedPreferences(FileName, FileCreationMode.Private);
            if (myPreferences != null)
            {
                var size = myPreferences.GetInt(arrayName + "_size", 0);
                var array = new int[size];
                for (var iArrCount = 0; iArrCount < size; iArrCount++)
                {
                    array[iArrCount] = myPreferences.GetInt(arrayName + "_" + iArrCount, 0);
                }
                return array;
            }
            return null;
        }

        /// <summary>
        /// Same as RetrieveArr, with false for missing elements.
        /// </summary>
        private static bool[] RetrieveArrbool(string arrayName)
        {
            var myPreferences = ApplicationContext.GetSharedPreferences(FileName, FileCreationMode.Private);
            if (myPreferences != null)
            {
                var size = myPreferences.GetInt(arrayName + "_size", 0);
                var array = new bool[size];
                for (var iArrCount = 0; iArrCount < size; iArrCount++)
                {
                    array[iArrCount] = myPreferences.GetBoolean(arrayName + "_" + iArrCount, false);
                }
                return array;
            }
            return null;
        }

        /// <summary>
        /// Never returns null: with no preferences object, or nothing stored, it gives an empty
        /// list, and missing elements read as empty strings.
        /// </summary>
        private static List<string> RetrieveArrString(string key)
        {
            var myPreferences = ApplicationContext.GetSharedPreferences(FileName, FileCreationMode.Private);
            if (myPreferences == null)
                return new List<string>();
            var size = myPreferences.GetInt(key + "_size", 0);
            var list = new List<string>();
            for (var iArrCount = 0; iArrCount < size; iArrCount++)
            {
                list.Add(myPreferences.GetString(key + "_" + iArrCount, string.Empty));
            }
            return list;
        }

        #endregion

        /// <summary>
        /// Returns the stored flag, or false when it is missing. A null context is reported and
        /// gives false. This form has no try, so other exceptions reach the caller.
        /// </summary>
        public static bool RetrieveBool(string name)
        {
            if (ApplicationContext != null)
            {
                var myPreferences = ApplicationContext.GetSharedPreferences(FileName, FileCreationMode.Private);
                return myPreferences != null && myPreferences.GetBoolean(name, false);
            }
            ReportCrash($"RetrieveBool: {name}", new NullReferenceException("ApplicationContext is null"));
            return false;
        }

        /// <summary>
        /// Uses the stored flag or defaultValue. Note that a null preferences object yields false,
        /// not defaultValue, while a null context or an exception yields defaultValue after a
        /// report.
        /// </summary>
        private static bool RetrieveBool(string name, bool defaultValue)
        {
            try
            {
                if (ApplicationContext != null)
                {
                    var myPreferences = ApplicationContext.GetSharedPreferences(FileName,
                        FileCreationMode.Private);
                    return myPreferences != null && myPreferences.GetBoolean(name, defaultValue);
                }
                ReportCrash(nameof(RetrieveBool), new NullReferenceException("ApplicationContext is null"));
                return defaultValue;
            }
            catch (Exception ex)
            {
                ReportCrash(nameof(RetrieveBool), ex);
                return defaultValue;
            }

        }

        /// <summary>
        /// Removes the key only if present, and uses Apply, so the removal is written
        /// asynchronously, unlike the Commit used by Persist. A null ApplicationContext or
        /// preferences object throws.
        /// </summary>
        public static void RemoveKey(string name)
        {
            var myPreferences = ApplicationContext.GetSharedPreferences(FileName, FileCreationMode.Private);
            if (myPreferences.Contains(name))
            {
                var myEditor = myPreferences.Edit();
                myEditor.Remove(name);
                myEditor.Apply();
            }
        }

        /// <summary>
        /// Returns the stored float or defaultValue when missing. Any exception, such as a null
        /// context or a key stored with another type, returns 0 rather than defaultValue.
        /// </summary>
        private static float RetrieveFloat(string name, float defaultValue)
        {
            try
            {
                var myPreferences = ApplicationContext.GetSharedPreferences(FileName, FileCreationMode.Private);
                return myPreferences?.GetFloat(name, defaultValue) ?? defaultValue;
            }
            catch (Exception)
            {
                return 0.00f;
            }
        }

        /// <summary>
        /// Returns the stored string, or null when the key is missing. It returns an empty string
        /// when the context or FileName is unavailable, or when reading fails, and reports those
        /// cases with name and callerMemberName. Callers therefore check with IsNullOrEmpty.
        /// </summary>
        private static string Retrieve(string name,
            [System.Runtime.CompilerServices.CallerMemberName] string callerMemberName = "")
        {

            try
            {
                if (ApplicationContext == null)
                {
                    ReportCrash($"Retrieve {name} {callerMemberName}", new NullReferenceException("ApplicationContext is null"));
                    return string.Empty;
                }
                if (string.IsNullOrEmpty(FileName))
                {
                    ReportCrash($"Retrieve {name} {callerMemberName}", new NullReferenceException("FileName is null"));
                    return string.Empty;
                }
                var myPreferences = ApplicationContext.GetSharedPreferences(FileName, FileCreationMode.Private);
                return myPreferences != null ? myPreferences.GetString(name, null) : string.Empty;
            }
            catch (Exception ex)
            {
                ReportCrash($"Retrieve 2: {name}  {callerMemberName}", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Reads an int with defaultValue. If GetInt throws (for example because the key was
        /// written as text by the string Persist), it reads the text and converts it through Parse.
        /// Example: a key stored as "12" returns 12, and unconvertible text returns defaultValue.
        /// </summary>
        private static int RetrieveInt(string name, int defaultValue)
        {
            if (ApplicationContext == null)
                return defaultValue;
            var myPreferences = ApplicationContext.GetSharedPreferences(FileName, FileCreationMode.Private);
            try
            {
                if (myPreferences != null)
                {
                    return myPreferences.GetInt(name, defaultValue);
                }
            }
            catch (Exception)
            {
                try
                {
                    if (myPreferences != null)
                        return Parse(myPreferences.GetString(name, defaultValue.ToString()), defaultValue);
                }
                catch
                {
                    return defaultValue;
                }
            }
            return defaultValue;
        }



        #endregion

        /// <summary>
        /// True when a "UserID" string key exists, even if it is empty. A null ApplicationContext
        /// throws here.
        /// </summary>
        public static bool DoesPreferenceExists()
        {
            var myPreferences = ApplicationContext.GetSharedPreferences(FileName, FileCreationMode.Private);
            if (myPreferences == null)
            {
                return false;
            }
            var loginKey = myPreferences.GetString("UserID", null);
            if (loginKey == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Parses the stored text with the invariant culture, which matches how SetLastCheckedDate
        /// writes it. Missing text, or text that fails to parse (which is reported), gives the
        /// current time minus 14 days.
        /// </summary>
        public static DateTime GetLastCheckedDate()
        {
            var retrieved = Retrieve("LastCheckedDate", nameof(GetLastCheckedDate));
            DateTime result;
            try
            {
                result = string.IsNullOrEmpty(retrieved)
                    ? DateTime.Now.AddDays(-14)
                    : DateTime.Parse(retrieved,
                        System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                ReportCrash($"time={retrieved}", ex);
                result = DateTime.Now.AddDays(-14);
            }
            return result;
        }

        public static void SetLastCheckedDate()
        {
            // Stores the current local time as invariant-culture text, to whole seconds, so
            // GetLastCheckedDate can parse it back under any device culture.
            Persist("LastCheckedDate", DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
