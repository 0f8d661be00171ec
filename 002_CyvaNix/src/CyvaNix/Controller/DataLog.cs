using System;
using System.Collections.Generic;
using BackgroundWorker = System.ComponentModel.BackgroundWorker;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CyvaNix.PELNELIN;
using Interface;
using Interface.Models;

namespace CyvaNix.Controller
{
    /// <summary>
    /// The engine the app talks to (StaticHolder.Engine). Lookups run on a worker task and answer
    /// through EvtFinishLookUp; the local database is searched first when the operation mode asks
    /// for it, and the live service otherwise, or when the database has no answer.
    /// </summary>
    public class DataLog : IEngine
    {
        public event DelegateClass.DelFinishLookUp EvtFinishLookUp;
        public event DelegateClass.DelFinishLookUp EvtPerformLive;
        public event DelegateClass.DelCheckVersionCompleted EvtCheckVersion;
        public event DelegateClass.DelReportStatus EvtFinishSendingEmail;
        public event DelegateClass.DelTimeCheck EvtReportStatus;

        private readonly ServerTransaction _server = new ServerTransaction();
        private LocalSearch _localSearch;
        private ISoundEngine _soundEngine;
        private CriteriaGroupsClass _criteriaGroup;

        public CriteriaGroupsClass CriteriaGroup
        {
            get { return _criteriaGroup ?? (_criteriaGroup = new CriteriaGroupsClass()); }
            set { _criteriaGroup = value; }
        }

        public void Init(ISoundEngine soundEngine)
        {
            _soundEngine = soundEngine;
            _server.ObtainLiveSearchServiceURLs();
            _server.UploadIsbn();
        }

        #region Lookup

        public void Lookup(string upcInput, OperationModeType operationMode)
        {
            Task.Run(() =>
            {
                ItemReturnInfo[] returnInfos;
                try
                {
                    returnInfos = DoLookup(upcInput, operationMode);
                }
                catch (Exception ex)
                {
                    StaticHolder.ReportCrash("Lookup: " + upcInput, ex);
                    returnInfos = new[] { ErrorInfo(upcInput, LookupReturnValue.ProgramError, ex.Message) };
                }
                EvtFinishLookUp?.Invoke(returnInfos);
            });
        }

        private ItemReturnInfo[] DoLookup(string upcInput, OperationModeType operationMode)
        {
            var code = (upcInput ?? string.Empty).Trim();
            if (!VerifyValidCode(code))
            {
                return new[] { ErrorInfo(upcInput, LookupReturnValue.InvalidBarcode, "Invalid Barcode") };
            }

            ItemReturnInfo local = null;
            if (operationMode != OperationModeType.LV && IsDatabasePresent())
            {
                try
                {
                    local = LocalLookup(upcInput, code);
                }
                catch (LicenseInvalidException)
                {
                    return new[] { ErrorInfo(upcInput, LookupReturnValue.InvalidLicense, "Invalid License") };
                }
            }

            // DB never goes live; NF goes live when the database has no answer; MR also when the
            // database answer is an accept; LV always.
            var goLive = operationMode == OperationModeType.LV
                         || (operationMode != OperationModeType.DB && (local == null || !local.Found))
                         || (operationMode == OperationModeType.MR && local != null && IsAccept(local.Result));
            if (!goLive)
            {
                return new[] { local ?? ErrorInfo(upcInput, LookupReturnValue.NotFound, "Not Found") };
            }

            EvtPerformLive?.Invoke(new[] { local ?? new ItemReturnInfo { InputBarcode = upcInput } });
            ItemReturnInfo[] live;
            try
            {
                _server.LookUp(new BackgroundWorker { WorkerSupportsCancellation = true },
                    PreferenceClass.UserID, PreferenceClass.Password, PreferenceClass.DeviceKey,
                    upcInput, code, out live);
            }
            catch (ApplicationException ex)
            {
                return new[] { ErrorInfo(upcInput, LookupReturnValue.ProgramError, ex.Message) };
            }

            if (live == null || live.Length == 0)
            {
                return new[] { ErrorInfo(upcInput, LookupReturnValue.ProgramError, "Program Error") };
            }
            foreach (var info in live)
            {
                if (info.Found)
                {
                    ApplyTriggers(info);
                }
            }
            if (!live[0].Found && live.Length == 1 && !string.IsNullOrEmpty(live[0].OutputText)
                && live[0].OutputText.Contains("SubscriptionExpiration"))
            {
                EvtReportStatus?.Invoke(StaticHolder.CheckCount, live[0].OutputText);
            }
            else if (!live[0].Found && live.Length == 1 && live[0].Result == LookupReturnValue.NotFound)
            {
                _server.SaveNotFound(code);
            }
            return live;
        }

        private ItemReturnInfo LocalLookup(string upcInput, string code)
        {
            if (_localSearch == null)
            {
                _localSearch = new LocalSearch(StaticHolder.DataPath);
            }
            var itemResult = _localSearch.Search(code);
            var info = new ItemReturnInfo { InputBarcode = upcInput, ItemResult = itemResult, LiveOrLocalSearch = OperateModeType.Local };
            if (info.Found)
            {
                ApplyTriggers(info);
            }
            return info;
        }

        private static bool IsDatabasePresent()
        {
            try
            {
                return File.Exists(Path.Combine(StaticHolder.DataPath, "Config.xml"));
            }
            catch (ApplicationException)
            {
                return false;
            }
        }

        private static ItemReturnInfo ErrorInfo(string upcInput, LookupReturnValue result, string text)
        {
            return new ItemReturnInfo { InputBarcode = upcInput, Result = result, Found = false, OutputText = text };
        }

        private static bool IsAccept(LookupReturnValue result)
        {
            return result == LookupReturnValue.AcceptLookupResult || result == LookupReturnValue.ProfitablePassedAdvancedTrigger || Util.IsItemasBuy(result);
        }

        public bool VerifyValidCode(string toString)
        {
            if (string.IsNullOrEmpty(toString)) return false;
            var code = toString.Trim();
            return StaticHolder.IsASIN(code) || Util.DoVerifyBarcodeisValidISBNOrUPC(code);
        }

        public void RefreshCounter()
        {
            _localSearch?.ResetCounter();
        }

        #endregion

        #region Triggers

        /// <summary>
        /// Profit triggers when the setting asks for them; otherwise the advanced triggers first when the
        /// advanced-and-basic setting is on, and the basic price/rank criteria when none of them accepts.
        /// </summary>
        private void ApplyTriggers(ItemReturnInfo info)
        {
            if (PreferenceClass.UseProfitTrigger)
            {
                ApplyProfitTriggers(info);
            }
            else if (!PreferenceClass.AdvAndBasicTriggers || !ApplyAdvancedTriggers(info))
            {
                ApplyBasicTriggers(info);
            }
        }

        /// <summary>
        /// The advanced triggers of the item's category (TriggerManager): the first enabled one whose rank limit
        /// (No Rank: an item without rank), most offers (All, Used or New) and minimum watched price the item
        /// meets accepts it.
        /// </summary>
        private static bool ApplyAdvancedTriggers(ItemReturnInfo info)
        {
            foreach (var trigger in TriggerManager.Instance.GetCategory(info.MediaType)?.Triggers.Where(t => t.Enabled) ?? Enumerable.Empty<TriggerModel>())
            {
                var rank = trigger.UseAvgSalesRank && info.AvgSalesRank > 0 ? info.AvgSalesRank : info.SalesRank;
                var offers = trigger.MaxOfferType == 1 ? info.TotalUsed : trigger.MaxOfferType == 2 ? info.TotalNew : info.TotalUsed + info.TotalNew;
                var price = WatchedPrice(info, trigger.OfferType, trigger.EnableIgnoreFBAOffers, trigger.EnableIgnoreNewFBAOffers);
                if ((trigger.SalesRankValue == 0 ? rank == 0 : rank > 0 && rank <= trigger.SalesRankValue)
                    && offers <= trigger.MaxOfferValue && price > 0 && price >= trigger.MinimumPriceValue)
                {
                    info.ItemResult.TriggerUsed = trigger;
                    info.Result = LookupReturnValue.ProfitablePassedAdvancedTrigger;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The first enabled trigger of the item's category whose rank and offer rules it meets
        /// decides: accept when the profit at the trigger's target price reaches its profit.
        /// </summary>
        private void ApplyProfitTriggers(ItemReturnInfo info)
        {
            var triggers = TriggersFor(info.MediaType).Where(t => t.Enabled).ToList();
            if (triggers.Count == 0)
            {
                info.Result = LookupReturnValue.NoTriggerSelected;
                return;
            }
            foreach (var trigger in triggers)
            {
                if (!Qualifies(info, trigger)) continue;
                var target = TargetOffer(info, trigger);
                info.ItemResult.TriggerUsed = trigger;
                info.TriggerUsed = trigger;
                info.ItemResult.TargetOffer = target;
                if (target == null)
                {
                    info.Result = LookupReturnValue.Reject;
                    return;
                }
                var profit = Profit(info, target.Price, trigger.UseFBAFormulaForProfit || PreferenceClass.DisplayAmazonFulfilled, out var profitType);
                target.Profit = profitType;
                info.Result = profit >= trigger.Profit ? LookupReturnValue.AcceptLookupResult : LookupReturnValue.Reject;
                return;
            }
            info.Result = LookupReturnValue.Reject;
        }

        public void CheckProfitTriggerWithTargetProfit(MediaType media, ItemReturnInfo returnInfo,
            decimal targetPrice, decimal targetProfit, out RootTriggerModel triggerUsed, bool? isUsingFBAProfitCalculation = null)
        {
            triggerUsed = null;
            foreach (var trigger in TriggersFor(media).Where(t => t.Enabled))
            {
                if (!Qualifies(returnInfo, trigger)) continue;
                if (targetProfit >= trigger.Profit)
                {
                    triggerUsed = trigger;
                    returnInfo.ItemResult.TriggerUsed = trigger;
                    returnInfo.Result = LookupReturnValue.AcceptLookupResult;
                    returnInfo.OutputText = trigger.Info;
                    return;
                }
                break;
            }
            returnInfo.Result = LookupReturnValue.NotProfitable;
            returnInfo.OutputText = string.Empty;
        }

        private static List<ProfitTrigger> TriggersFor(MediaType media)
        {
            var categories = ProfitTriggerSetManager.Instance.SelectedSet?.CategoryList;
            if (categories == null || categories.Count == 0) return new List<ProfitTrigger>();
            var category = categories.FirstOrDefault(c => c.CategoryID == (int)media) ?? categories[0];
            return category.ProfitTriggerList ?? new List<ProfitTrigger>();
        }

        /// <summary>Rank band (or no rank), sales count and the most offers the trigger allows.</summary>
        private static bool Qualifies(ItemReturnInfo info, ProfitTrigger trigger)
        {
            var rank = trigger.UseAvgRank && info.AvgSalesRank > 0 ? info.AvgSalesRank : info.SalesRank;
            bool rankOk;
            if (rank == 0)
            {
                rankOk = trigger.NoSalesRank;
            }
            else
            {
                rankOk = rank >= trigger.SaleRank && (trigger.SaleRank2 == 0 || rank <= trigger.SaleRank2);
            }

            if (!trigger.UseOnlySalesRank && trigger.UseSaleCount && info.SaleCount >= 0 && trigger.SalesCount > 0)
            {
                var countOk = info.SaleCount >= trigger.SalesCount;
                rankOk = trigger.RequireBothCountAndRank ? rankOk && countOk : rankOk || countOk;
            }

            if (rankOk && trigger.UseMaxOfferNumber)
            {
                int offers;
                switch (trigger.MaxOfferNumberType)
                {
                    case TotalOffersNumberType.TotalUsed:
                        offers = info.TotalUsed;
                        break;
                    case TotalOffersNumberType.TotalNew:
                        offers = info.TotalNew;
                        break;
                    default:
                        offers = info.TotalUsed + info.TotalNew;
                        break;
                }
                rankOk = offers <= trigger.MaxOfferNumber;
            }
            return rankOk;
        }

        /// <summary>
        /// The price the trigger expects to sell at, reading its offer choices as the trigger editor
        /// shows them: the lowest of the FBA, used and new offers at its positions (for the used
        /// offers the last one listed when it uses the last), the used buy box when it is lower or
        /// higher as the trigger asks, and the new buy box and Amazon prices less their discounts.
        /// </summary>
        private static ProfitTriggerTargetOffer TargetOffer(ItemReturnInfo info, ProfitTrigger trigger)
        {
            ProfitTriggerTargetOffer best = null;

            void Consider(ProfitTriggerTargetOfferType type, int index, decimal price, bool usedFba = false)
            {
                if (price <= 0) return;
                if (best == null || price < best.Price)
                {
                    best = new ProfitTriggerTargetOffer { OfferType = type, OfferIndex = index, Price = price, isUsedFBA = usedFba };
                }
            }

            void ConsiderList(ProfitTriggerTargetOfferType type, List<OfferType> offers, int position, bool usedFba = false, bool last = false)
            {
                if (offers == null || offers.Count == 0) return;
                var index = last ? offers.Count - 1 : position - 1;
                if (index < 0 || index >= offers.Count) return;
                Consider(type, index, offers[index].LandedPrice, usedFba);
            }

            if (trigger.UseFBAOffer)
            {
                var fba = trigger.IgnoreNewFBAOffers ? info.FBAOffers?.Where(o => o.Condition != "N").ToList() : info.FBAOffers;
                ConsiderList(ProfitTriggerTargetOfferType.IsFBA, fba, trigger.FBAOfferIndex,
                    fba != null && fba.Any(o => o.Condition != "N"));
            }
            // The editor shows "Last" whenever UseLastUsedOffer is set, whatever the index holds.
            if (trigger.UseUsedOffer || trigger.UseLastUsedOffer)
            {
                ConsiderList(ProfitTriggerTargetOfferType.IsUsedOffer, info.UsedOffers, trigger.UsedOfferIndex, last: trigger.UseLastUsedOffer);
            }
            if (trigger.UseNewOffer)
            {
                ConsiderList(ProfitTriggerTargetOfferType.IsNewOffer, info.NewOffers, trigger.NewOfferIndex);
            }

            var usedBb = info.UsedBuyBoxPrice;
            if (usedBb > 0 && (best == null
                               || (trigger.SelectUsedBBWhenLower && usedBb < best.Price)
                               || (trigger.SelectUsedBBWhenHigher && usedBb > best.Price)))
            {
                best = new ProfitTriggerTargetOffer { OfferType = ProfitTriggerTargetOfferType.IsUsedBb, Price = usedBb };
            }

            var newBb = trigger.SkipNewBBDiscount
                ? info.NewBuyBoxPrice
                : Math.Round(info.NewBuyBoxPrice * (100 - trigger.NewBBDiscount) / 100, 2);
            Consider(ProfitTriggerTargetOfferType.IsNewBb, -1, newBb);
            Consider(ProfitTriggerTargetOfferType.IsAmazon, -1,
                Math.Round(info.AmazonPriceNumber * (100 - trigger.AmazonPriceDiscount) / 100, 2));
            return best;
        }

        private static decimal Profit(ItemReturnInfo info, decimal price, bool useFba, out ProfitType profitType)
        {
            profitType = info.CalculateProfitForOffer(useFba, price, out _);
            return decimal.TryParse(profitType.Value, NumberStyles.Number, CultureInfo.CurrentCulture, out var profit)
                ? profit
                : decimal.MinValue;
        }

        /// <summary>
        /// The basic criteria of the item's media: buy when, for an enabled step whose rank limit
        /// the item is within, the price the criteria watch reaches the step's minimum price.
        /// </summary>
        private void ApplyBasicTriggers(ItemReturnInfo info)
        {
            CriteriaGroup.GetBasicTriggerForMedia(info.MediaType, out _, out _, out var ignoreFba, out var useAvgRank,
                out var enableNoRank, out var noRankPrice, out var triggerType, out var minPrices, out var maxRanks,
                out var enabled, out var ignoreNewFba);
            var price = WatchedPrice(info, triggerType, ignoreFba, ignoreNewFba);
            var rank = useAvgRank && info.AvgSalesRank > 0 ? info.AvgSalesRank : info.SalesRank;
            var buy = false;
            if (rank == 0)
            {
                buy = enableNoRank && price > 0 && price >= noRankPrice;
            }
            else
            {
                for (var i = 0; i < minPrices.Length && !buy; i++)
                {
                    if (!enabled[i] || string.IsNullOrEmpty(maxRanks[i]) || string.IsNullOrEmpty(minPrices[i])) continue;
                    var maxRank = ulong.Parse(maxRanks[i], NumberStyles.AllowThousands, CultureInfo.InvariantCulture);
                    var minPrice = decimal.Parse(minPrices[i], NumberStyles.Number, CultureInfo.CurrentCulture);
                    buy = rank <= maxRank && price > 0 && price >= minPrice;
                }
            }
            info.Result = buy ? LookupReturnValue.Buy : LookupReturnValue.Reject;
        }

        private static decimal WatchedPrice(ItemReturnInfo info, PricingTriggerType type, bool ignoreFba, bool ignoreNewFba)
        {
            var used = (info.UsedOffers ?? new List<OfferType>()).Where(o => !(ignoreFba && o.FBA)).Select(o => o.LandedPrice).ToList();
            var @new = (info.NewOffers ?? new List<OfferType>()).Where(o => !(ignoreNewFba && o.FBA)).Select(o => o.LandedPrice).ToList();
            var fba = (info.FBAOffers ?? new List<OfferType>()).Select(o => o.LandedPrice).ToList();
            decimal At(List<decimal> prices, int index) => prices.Count > index ? prices[index] : 0;
            decimal Avg(List<decimal> prices) => prices.Count == 0 ? 0 : Math.Round(prices.Take(3).Average(), 2);
            switch (type)
            {
                case PricingTriggerType.SecondLowestUsed: return At(used, 1);
                case PricingTriggerType.ThridLowestUsed: return At(used, 2);
                case PricingTriggerType.LowestNew:
                case PricingTriggerType.LowestNewProfit: return At(@new, 0);
                case PricingTriggerType.SecondLowestNew: return At(@new, 1);
                case PricingTriggerType.ThridLowestNew: return At(@new, 2);
                case PricingTriggerType.AvgLowest3Used: return Avg(used);
                case PricingTriggerType.AvgLowest3New: return Avg(@new);
                case PricingTriggerType.LowestFBA:
                case PricingTriggerType.LowestFBAProfit: return At(fba, 0);
                case PricingTriggerType.SecondLowestFBA: return At(fba, 1);
                case PricingTriggerType.ThridLowestFBA: return At(fba, 2);
                default: return used.Concat(@new).DefaultIfEmpty(0).Min();
            }
        }

        #endregion

        #region Item jobs

        public bool TitleSearch(string title, MediaType2 mediaType, out List<TitleSearchType> resultList, out string errorMsg)
        {
            return _server.TitleSearch(title, mediaType, out resultList, out errorMsg);
        }

        public void GetWeightAndImageUrl(string asin, out string weight, out string imageUrl)
        {
            _server.GetWeightAndImageUrl(asin, out weight, out imageUrl);
        }

        public Task GetHistoryData(ItemReturnInfo item, bool onlyFromCache = false)
        {
            return _server.GetHistoryData(item, onlyFromCache);
        }

        public Task<(bool success, string errorCode, string errorMessage)> CheckRestriction(ItemReturnInfo returnInfo,
            string marketplace, string userId, string password, string deviceKey)
        {
            return _server.CheckRestriction(returnInfo, marketplace, userId, password, deviceKey);
        }

        public List<VendorBuyBackType> ShowBuyBackOption(string inputBarcode, ref bool isThisIsbnProcessed)
        {
            return _server.CheckBuyBackInfo(inputBarcode, ref isThisIsbnProcessed);
        }

        public bool UploadBuyBackInfoToServer(string inputBarcode, List<BuyBackModel> buyBackModels)
        {
            return _server.UploadBuyBackInfoToServer(inputBarcode, buyBackModels);
        }

        public async Task<(bool, string, List<string>)> CheckoutBuybackCartAsync(BsVendorEnum vendor, List<BuybackItem> ASINs,
            Action<bool, string, BuybackItem> statusUpdate)
        {
            return await _server.CheckoutBuyBackCartAsync(vendor, ASINs, statusUpdate);
        }

        public string GetLowestPrice(ItemReturnInfo itemReturnInfo)
        {
            return StaticHolder.FormatPriceValue(itemReturnInfo.LowestOfferPrice);
        }

        /// <summary>What the voice says after a lookup: the decision, then what the Settings voice boxes select (title, rank, lowest prices).</summary>
        public string StartVoicePrompt(ItemReturnInfo itemInfo)
        {
            if (itemInfo == null) return string.Empty;
            if (!itemInfo.Found)
            {
                return string.IsNullOrEmpty(itemInfo.OutputText) ? itemInfo.Result.GetDescription() : itemInfo.OutputText;
            }
            var decision = itemInfo.Result == LookupReturnValue.AcceptLookupResult && itemInfo.ItemResult.TriggerUsed != null
                ? itemInfo.ItemResult.TriggerUsed.Info
                : itemInfo.Result.GetDescription();
            var prompt = new System.Text.StringBuilder(decision + ".");
            void Say(bool selected, string label, string value)
            {
                if (selected && !string.IsNullOrEmpty(value))
                    prompt.Append(' ').Append(label).Append(value).Append('.');
            }
            Say(PreferenceClass.VoiceTitle, "", itemInfo.Title);
            Say(PreferenceClass.VoiceSalesRank, "Rank ", ItemReturnInfo.WithThousandSeparator(itemInfo.SalesRank));
            Say(PreferenceClass.VoiceLowest, "Lowest price ", GetLowestPrice(itemInfo));
            Say(PreferenceClass.VoiceLowestFBA, "Lowest FBA price ", StaticHolder.FormatPriceValue(itemInfo.FBAOffers?.FirstOrDefault()?.LandedPrice ?? 0));
            Say(PreferenceClass.VoiceLowestNew, "Lowest new price ", StaticHolder.FormatPriceValue(itemInfo.NewOffers?.FirstOrDefault()?.LandedPrice ?? 0));
            return prompt.ToString();
        }

        public string GetOperationModeName(OperationModeType operationMode)
        {
            return operationMode.ToString();
        }

        #endregion

        #region Account jobs

        public Task<(bool status, string message)> UserLogin(string userID, string password, string deviceKey)
        {
            return _server.UserLogin(userID, password, deviceKey);
        }

        public Task<(bool, string)> UserLogout(string userID, string password)
        {
            return _server.UserLogout(userID, password);
        }

        /// <summary>A new account's sign-in asks the live service for its search addresses again.</summary>
        public void ObtainLoginToken()
        {
            _server.ObtainLiveSearchServiceURLs();
        }

        /// <summary>Checks the saved account in the background and keeps its plan; a refused account is reported.</summary>
        public void VerifyUserAccount()
        {
            if (string.IsNullOrEmpty(PreferenceClass.UserID)) return;
            Task.Run(() =>
            {
                var authenticated = ExistingUserChecking(PreferenceClass.UserID, PreferenceClass.Password, PreferenceClass.DeviceKey,
                    out var message, out var hasException, out var isActiveProPlan, out _);
                if (hasException) return;
                PreferenceClass.IsUserActiveOnProPlan = isActiveProPlan;
                if (!authenticated)
                {
                    EvtReportStatus?.Invoke(0, message);
                }
            });
        }

        public bool ExistingUserChecking(string userId, string password, string deviceCode, out string message, out bool hasException,
            out bool isActiveProPlan, out bool isActiveLitePlan)
        {
            return _server.ExistingUserChecking(userId, password, deviceCode, out message, out _, out hasException,
                out isActiveProPlan, out isActiveLitePlan);
        }

        public bool NewUserRegister(string userId, string email, string deviceCode, out string password, out string message)
        {
            return _server.NewUserRegister(userId, email, deviceCode, out password, out message);
        }

        public bool DeleteAccount(out string message)
        {
            message = _server.DeleteAccount();
            return string.IsNullOrEmpty(message);
        }

        public bool ActivateUserProPlanSubscription(string userID, ref string errorMessage)
        {
            return _server.ActivateUserProPlanSubscription(userID, ref errorMessage);
        }

        public bool TerminateUserProPlanSubscription(string userID, ref string errorMessage)
        {
            return _server.TerminateUserProPlanSubscription(userID, ref errorMessage);
        }

        #endregion

        #region Application jobs

        /// <summary>Asks the live service for the newest version and reports it when it is newer than this one.</summary>
        public void CheckForUpdate(string currentVersion)
        {
            Task.Run(() =>
            {
                var latest = _server.GetLatestVersion();
                if (string.IsNullOrEmpty(latest)) return;
                if (Version.TryParse(latest, out var server) && Version.TryParse(currentVersion, out var current) && server <= current)
                {
                    return;
                }
                EvtCheckVersion?.Invoke(latest, "New version");
            });
        }

        /// <summary>First start: the basic criteria are written with their defaults.</summary>
        public void GetDefaultPreference()
        {
            CriteriaGroup = new CriteriaGroupsClass();
            CriteriaGroup.SaveDefaultCriteriaToPreference();
        }

        /// <summary>The date of the downloaded database, or why there is none.</summary>
        public string LastApplicationUpdate
        {
            get
            {
                var errorMsg = string.Empty;
                DataFile.LastUpdateTime(ref errorMsg, out var lastUpdate);
                return lastUpdate?.ToString(CultureInfo.CurrentCulture) ?? errorMsg;
            }
        }

        /// <summary>The live service e-mails the manual to the address entered (UserEmail) for the signed-in user; its answer is reported.</summary>
        public void EmailManual()
        {
            Task.Run(() =>
            {
                var email = PreferenceClass.UserEmail;
                var error = _server.EmailManual(email);
                EvtFinishSendingEmail?.Invoke(string.IsNullOrEmpty(error), string.IsNullOrEmpty(error) ? "The manual was sent to " + email + "." : error);
            });
        }

        public void WriteLicenseFiles()
        {
            LicenseManager.WriteLicenseFiles();
        }

        /// <summary>A database kept on disk is searched file by file, otherwise from memory.</summary>
        public void SetupDatabaseMode(bool? databaseInDisk)
        {
            if (databaseInDisk.HasValue)
            {
                SearchModule.UseMemoryForSearch = !databaseInDisk.Value;
            }
        }

        #endregion
    }
}
