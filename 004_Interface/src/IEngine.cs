/*
 * Declares the contract of the central lookup engine. It covers barcode lookups by operation mode,
 * login, registration and subscription calls, license and update checks, title search, buyback
 * options and checkout, restriction checks and history retrieval. Older calls report through out
 * or ref parameters and through events typed by the delegates in DelegateClass. Newer asynchronous
 * calls return tasks of tuples led by a success flag and message. Init takes an ISoundEngine,
 * linking the engine to the sound contract declared alongside it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Interface.Models;
using ValueTuple = System.ValueTuple;

namespace Interface
{
    public interface IEngine
    {
        event DelegateClass.DelFinishLookUp EvtFinishLookUp;
        event DelegateClass.DelFinishLookUp EvtPerformLive;
        event DelegateClass.DelCheckVersionCompleted EvtCheckVersion;
        event DelegateClass.DelReportStatus EvtFinishSendingEmail;

        /// <summary>
        /// Returns void, so a lookup's results have to reach the caller another way, such as the
        /// EvtFinishLookUp event, which passes an ItemReturnInfo array.
        /// </summary>
        void Lookup(string upcInput, OperationModeType operationMode);
        
        void GetWeightAndImageUrl(string asin, out string weight, out string imageUrl);
        void VerifyUserAccount();
        void GetDefaultPreference();
        void Init(ISoundEngine soundEngine);
        string LastApplicationUpdate { get; }
        CriteriaGroupsClass CriteriaGroup { get; set; }
        bool VerifyValidCode(string toString);
        string StartVoicePrompt(ItemReturnInfo itemInfo);
        string GetOperationModeName(OperationModeType operationMode);
        void RefreshCounter();
        /// <summary>
        /// The trigger that decided comes back through triggerUsed. isUsingFBAProfitCalculation
        /// defaults to null, which lets an implementation tell an omitted choice apart from an
        /// explicit false.
        /// </summary>
        void CheckProfitTriggerWithTargetProfit(MediaType media, ItemReturnInfo returnInfo, 
            decimal targetPrice, decimal targetProfit, out RootTriggerModel triggerUsed, bool? isUsingFBAProfitCalculation = null);
        void CheckForUpdate(string currentVersion);
        string GetLowestPrice(ItemReturnInfo itemReturnInfo);
        bool ExistingUserChecking(string userId, string password, string deviceCode, out string message, out bool hasException, 
            out bool isActiveProPlan, out bool isActiveLitePlan);
        bool NewUserRegister(string userId, string email, string deviceCode, out string password, out string message);
        void EmailManual();
        event DelegateClass.DelTimeCheck EvtReportStatus;
        void ObtainLoginToken();
        bool TitleSearch(string title, MediaType2 mediaType, out List<TitleSearchType> resultList, out string errorMsg);
        void WriteLicenseFiles();
        /// <summary>
        /// The ref parameter lets the implementation update the caller's isThisIsbnProcessed flag
        /// in addition to returning the options.
        /// </summary>
        List<VendorBuyBackType> ShowBuyBackOption(string inputBarcode, ref bool isThisIsbnProcessed);
        Task GetHistoryData(ItemReturnInfo item, bool onlyFromCache = false);
        Task<(bool success, string errorCode, string errorMessage)> CheckRestriction(ItemReturnInfo returnInfo, 
            string marketplace, string userId, string password, string deviceKey);
        bool ActivateUserProPlanSubscription(string userID, ref string errorMessage);
        bool TerminateUserProPlanSubscription(string userID, ref string errorMessage);
        bool UploadBuyBackInfoToServer(string inputBarcode, List<BuyBackModel> buyBackModels);
        Task<(bool status, string message)> UserLogin(string userID, string password, string deviceKey);
        Task<(bool, string)> UserLogout(string userID, string password);
        Task<(bool, string, List<string>)> CheckoutBuybackCartAsync(BsVendorEnum vendor, List<BuybackItem> ASINs, 
                Action<bool, string, BuybackItem> statusUpdate);
        bool DeleteAccount(out string message);
        void SetupDatabaseMode(bool? databaseInDisk);
    }

    /// <summary>
    /// A value type, so copies are independent; a default instance has Rank 0, both prices 0 and
    /// Date equal to DateTime.MinValue.
    /// </summary>
    public struct ItemHistoryType
    {
        public ulong Rank;
        public decimal LowestPrice;
        public decimal UsedBB;
        public DateTime Date;
    }

    public static class DelegateClass
    {
        public delegate void DelFinishLookUp(ItemReturnInfo[] itemReturnInfos);
        public delegate void DelCheckVersionCompleted(string version, string message);
        public delegate void DelReportStatus(bool operation, string status);
        public delegate void DelTimeCheck(int number, string status);
    }
}
