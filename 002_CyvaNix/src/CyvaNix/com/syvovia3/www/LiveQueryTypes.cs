// The LiveQuery web reference's request settings and results (asmx, XmlSerializer), with the members 002 reads.
namespace CyvaNix.com.syvovia3.www {
    using System.Xml.Serialization;
    
    /// <summary>The answer version a price query asks for.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum LivePriceQueryVersion {
        
        V30,
    }
    
    /// <summary>Why a LiveQuery call failed.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum ErrorType {
        
        NoError,
        
        InvalidAccount,
        
        SubscriptionExpiration,
        
        BuybackInfoNotFound,
        
        BuybackInfoNotCompleted,
        
        BuybackInfoNotCompletedTitleSearch,
    }
    
    /// <summary>An offer's sub-condition.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public enum AmazonSubConditionCode {
        
        New,
        
        LikeNew,
        
        VeryGood,
        
        Good,
        
        Acceptable,
    }
    
    /// <summary>How many trend points to return and how many days apart.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class RankPriceTrendSetting {
        
        private int numOfDataPointsInTrendField;
        
        private int numOfDaysSeparatedInTrendField;
        
        public int NumOfDataPointsInTrend {
            get {
                return this.numOfDataPointsInTrendField;
            }
            set {
                this.numOfDataPointsInTrendField = value;
            }
        }
        
        public int NumOfDaysSeparatedInTrend {
            get {
                return this.numOfDaysSeparatedInTrendField;
            }
            set {
                this.numOfDaysSeparatedInTrendField = value;
            }
        }
    }
    
    /// <summary>Which buyback quotes to return.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class BuyBackSetting {
        
        private bool returnAllVendorsField;
        
        public bool ReturnAllVendors {
            get {
                return this.returnAllVendorsField;
            }
            set {
                this.returnAllVendorsField = value;
            }
        }
    }
    
    /// <summary>How to work out the fair price.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class FairPriceSetting {
        
        private bool isFbaField;
        
        public bool IsFba {
            get {
                return this.isFbaField;
            }
            set {
                this.isFbaField = value;
            }
        }
    }
    
    /// <summary>One vendor's buyback quote.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class BuyBackInfo {
        
        private short vendorCodeField;
        
        private decimal quotePriceField;
        
        public short VendorCode {
            get {
                return this.vendorCodeField;
            }
            set {
                this.vendorCodeField = value;
            }
        }
        
        public decimal QuotePrice {
            get {
                return this.quotePriceField;
            }
            set {
                this.quotePriceField = value;
            }
        }
    }
    
    /// <summary>The buyback quotes for one ISBN; IsThisIsbnProcessed is false while they are being gathered.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class BuyBackData {
        
        private bool isThisIsbnProcessedField;
        
        private BuyBackInfo[] vendorOffersField;
        
        public bool IsThisIsbnProcessed {
            get {
                return this.isThisIsbnProcessedField;
            }
            set {
                this.isThisIsbnProcessedField = value;
            }
        }
        
        public BuyBackInfo[] VendorOffers {
            get {
                return this.vendorOffersField;
            }
            set {
                this.vendorOffersField = value;
            }
        }
    }
    
    /// <summary>Success, or the error code and message.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AbbrResult5))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LivePriceQueryResult5))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LiveBuyBackResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LiveChartResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TitleSearchResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(RestrictionResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SbybCartResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BooksRunCartResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ZFCartResult))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class BaseResult {
        
        private bool isSuccessfulField;
        
        private ErrorType failedErrorCodeField;
        
        private string errorMessageField;
        
        public bool IsSuccessful {
            get {
                return this.isSuccessfulField;
            }
            set {
                this.isSuccessfulField = value;
            }
        }
        
        public ErrorType FailedErrorCode {
            get {
                return this.failedErrorCodeField;
            }
            set {
                this.failedErrorCodeField = value;
            }
        }
        
        public string ErrorMessage {
            get {
                return this.errorMessageField;
            }
            set {
                this.errorMessageField = value;
            }
        }
    }
    
    /// <summary>An offer in the abbreviated (JSON) answer: FBA, condition, landed price, buy box, Amazon.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class AbbrOfferType {
        
        private bool fField;
        
        private string cField;
        
        private decimal pField;
        
        private bool bField;
        
        private bool aField;
        
        public bool F {
            get {
                return this.fField;
            }
            set {
                this.fField = value;
            }
        }
        
        public string C {
            get {
                return this.cField;
            }
            set {
                this.cField = value;
            }
        }
        
        public decimal P {
            get {
                return this.pField;
            }
            set {
                this.pField = value;
            }
        }
        
        public bool B {
            get {
                return this.bField;
            }
            set {
                this.bField = value;
            }
        }
        
        public bool A {
            get {
                return this.aField;
            }
            set {
                this.aField = value;
            }
        }
    }
    
    /// <summary>An item in the abbreviated (JSON) answer, with MediaInfoType7's content under short names.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class AbbrMediaInfo5 {
        
        private string bCField;
        
        private string aSINField;
        
        private string ttField;
        
        private int totalUsedField;
        
        private int totalNewField;
        
        private ulong rankField;
        
        private string imgField;
        
        private float iWeightField;
        
        private string cTField;
        
        private float fbaFeeField;
        
        private decimal aZField;
        
        private int refPerField;
        
        private float ordHandField;
        
        private float pPackField;
        
        private float weightHandlingField;
        
        private float oneMonthStorageField;
        
        private float vLCField;
        
        private string sTierField;
        
        private float shipWeightField;
        
        private float rPCField;
        
        private ulong avgRankField;
        
        private string amznPGroupField;
        
        private int uFbaCountField;
        
        private int nFbaCountField;
        
        private int uMFCountField;
        
        private int nMFCountField;
        
        private decimal bBUsedPField;
        
        private string bBUsedCondField;
        
        private decimal bBNewPField;
        
        private decimal lUsedFbaPField;
        
        private decimal lNewFbaPField;
        
        private float lTSF6to12MField;
        
        private float lTSFOver12MField;
        
        private int dailySalesCountField;
        
        private AbbrOfferType[] usedOTField;
        
        private AbbrOfferType[] newOTField;
        
        private ulong[] rHistField;
        
        private RankHistByDate[] dailyRankHistoryField;
        
        private RankPriceTrend rankPriceTrendDataField;
        
        private BuyBackData buyBackResultField;
        
        public string BC {
            get {
                return this.bCField;
            }
            set {
                this.bCField = value;
            }
        }
        
        public string ASIN {
            get {
                return this.aSINField;
            }
            set {
                this.aSINField = value;
            }
        }
        
        public string Tt {
            get {
                return this.ttField;
            }
            set {
                this.ttField = value;
            }
        }
        
        public int TotalUsed {
            get {
                return this.totalUsedField;
            }
            set {
                this.totalUsedField = value;
            }
        }
        
        public int TotalNew {
            get {
                return this.totalNewField;
            }
            set {
                this.totalNewField = value;
            }
        }
        
        public ulong Rank {
            get {
                return this.rankField;
            }
            set {
                this.rankField = value;
            }
        }
        
        public string Img {
            get {
                return this.imgField;
            }
            set {
                this.imgField = value;
            }
        }
        
        public float IWeight {
            get {
                return this.iWeightField;
            }
            set {
                this.iWeightField = value;
            }
        }
        
        public string CT {
            get {
                return this.cTField;
            }
            set {
                this.cTField = value;
            }
        }
        
        public float FbaFee {
            get {
                return this.fbaFeeField;
            }
            set {
                this.fbaFeeField = value;
            }
        }
        
        public decimal AZ {
            get {
                return this.aZField;
            }
            set {
                this.aZField = value;
            }
        }
        
        public int RefPer {
            get {
                return this.refPerField;
            }
            set {
                this.refPerField = value;
            }
        }
        
        public float OrdHand {
            get {
                return this.ordHandField;
            }
            set {
                this.ordHandField = value;
            }
        }
        
        public float PPack {
            get {
                return this.pPackField;
            }
            set {
                this.pPackField = value;
            }
        }
        
        public float WeightHandling {
            get {
                return this.weightHandlingField;
            }
            set {
                this.weightHandlingField = value;
            }
        }
        
        public float OneMonthStorage {
            get {
                return this.oneMonthStorageField;
            }
            set {
                this.oneMonthStorageField = value;
            }
        }
        
        public float VLC {
            get {
                return this.vLCField;
            }
            set {
                this.vLCField = value;
            }
        }
        
        public string STier {
            get {
                return this.sTierField;
            }
            set {
                this.sTierField = value;
            }
        }
        
        public float ShipWeight {
            get {
                return this.shipWeightField;
            }
            set {
                this.shipWeightField = value;
            }
        }
        
        public float RPC {
            get {
                return this.rPCField;
            }
            set {
                this.rPCField = value;
            }
        }
        
        public ulong AvgRank {
            get {
                return this.avgRankField;
            }
            set {
                this.avgRankField = value;
            }
        }
        
        public string AmznPGroup {
            get {
                return this.amznPGroupField;
            }
            set {
                this.amznPGroupField = value;
            }
        }
        
        public int UFbaCount {
            get {
                return this.uFbaCountField;
            }
            set {
                this.uFbaCountField = value;
            }
        }
        
        public int NFbaCount {
            get {
                return this.nFbaCountField;
            }
            set {
                this.nFbaCountField = value;
            }
        }
        
        public int UMFCount {
            get {
                return this.uMFCountField;
            }
            set {
                this.uMFCountField = value;
            }
        }
        
        public int NMFCount {
            get {
                return this.nMFCountField;
            }
            set {
                this.nMFCountField = value;
            }
        }
        
        public decimal BBUsedP {
            get {
                return this.bBUsedPField;
            }
            set {
                this.bBUsedPField = value;
            }
        }
        
        public string BBUsedCond {
            get {
                return this.bBUsedCondField;
            }
            set {
                this.bBUsedCondField = value;
            }
        }
        
        public decimal BBNewP {
            get {
                return this.bBNewPField;
            }
            set {
                this.bBNewPField = value;
            }
        }
        
        public decimal LUsedFbaP {
            get {
                return this.lUsedFbaPField;
            }
            set {
                this.lUsedFbaPField = value;
            }
        }
        
        public decimal LNewFbaP {
            get {
                return this.lNewFbaPField;
            }
            set {
                this.lNewFbaPField = value;
            }
        }
        
        public float LTSF6to12M {
            get {
                return this.lTSF6to12MField;
            }
            set {
                this.lTSF6to12MField = value;
            }
        }
        
        public float LTSFOver12M {
            get {
                return this.lTSFOver12MField;
            }
            set {
                this.lTSFOver12MField = value;
            }
        }
        
        public int DailySalesCount {
            get {
                return this.dailySalesCountField;
            }
            set {
                this.dailySalesCountField = value;
            }
        }
        
        public AbbrOfferType[] UsedOT {
            get {
                return this.usedOTField;
            }
            set {
                this.usedOTField = value;
            }
        }
        
        public AbbrOfferType[] NewOT {
            get {
                return this.newOTField;
            }
            set {
                this.newOTField = value;
            }
        }
        
        public ulong[] RHist {
            get {
                return this.rHistField;
            }
            set {
                this.rHistField = value;
            }
        }
        
        public RankHistByDate[] DailyRankHistory {
            get {
                return this.dailyRankHistoryField;
            }
            set {
                this.dailyRankHistoryField = value;
            }
        }
        
        public RankPriceTrend RankPriceTrendData {
            get {
                return this.rankPriceTrendDataField;
            }
            set {
                this.rankPriceTrendDataField = value;
            }
        }
        
        public BuyBackData BuyBackResult {
            get {
                return this.buyBackResultField;
            }
            set {
                this.buyBackResultField = value;
            }
        }
    }
    
    /// <summary>The abbreviated price answer (LivePriceQuery5AbbrJson): the items a barcode matches, none when it is unknown.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class AbbrResult5 : BaseResult {
        
        private int numberOfRequestsAllowedField;
        
        private AbbrMediaInfo5[] itemsField;
        
        public int NumberOfRequestsAllowed {
            get {
                return this.numberOfRequestsAllowedField;
            }
            set {
                this.numberOfRequestsAllowedField = value;
            }
        }
        
        public AbbrMediaInfo5[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
    }
    
    /// <summary>The full price answer: the items a barcode matches.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class LivePriceQueryResult5 : BaseResult {
        
        private int numberOfRequestsAllowedField;
        
        private MediaInfoType7[] outputMediaTypeListField;
        
        public int NumberOfRequestsAllowed {
            get {
                return this.numberOfRequestsAllowedField;
            }
            set {
                this.numberOfRequestsAllowedField = value;
            }
        }
        
        public MediaInfoType7[] outputMediaTypeList {
            get {
                return this.outputMediaTypeListField;
            }
            set {
                this.outputMediaTypeListField = value;
            }
        }
    }
    
    /// <summary>The buyback quotes for a barcode.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class LiveBuyBackResult : BaseResult {
        
        private BuyBackData buyBackResultField;
        
        public BuyBackData BuyBackResult {
            get {
                return this.buyBackResultField;
            }
            set {
                this.buyBackResultField = value;
            }
        }
    }
    
    /// <summary>An item's rank/price trend for its chart.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class LiveChartResult : BaseResult {
        
        private RankPriceTrend rankPriceTrendDataField;
        
        public RankPriceTrend RankPriceTrendData {
            get {
                return this.rankPriceTrendDataField;
            }
            set {
                this.rankPriceTrendDataField = value;
            }
        }
    }
    
    /// <summary>The items whose titles match a search.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class TitleSearchResult : BaseResult {
        
        private MediaInfoType[] matchedItemsField;
        
        public MediaInfoType[] MatchedItems {
            get {
                return this.matchedItemsField;
            }
            set {
                this.matchedItemsField = value;
            }
        }
    }
    
    /// <summary>A condition the seller may not list the item in.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class RestrictedCondition {
        
        private AmazonSubConditionCode sCondIdField;
        
        public AmazonSubConditionCode SCondId {
            get {
                return this.sCondIdField;
            }
            set {
                this.sCondIdField = value;
            }
        }
    }
    
    /// <summary>Whether the seller may list an item, and in which conditions not.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class RestrictionResult : BaseResult {
        
        private bool isAllowedField;
        
        private bool isRetrictedField;
        
        private bool isUnknownField;
        
        private bool isMerchantIdNotFoundField;
        
        private bool isMwsAuthExpiredField;
        
        private RestrictedCondition[] restrictedDetailsField;
        
        public bool IsAllowed {
            get {
                return this.isAllowedField;
            }
            set {
                this.isAllowedField = value;
            }
        }
        
        public bool IsRetricted {
            get {
                return this.isRetrictedField;
            }
            set {
                this.isRetrictedField = value;
            }
        }
        
        public bool IsUnknown {
            get {
                return this.isUnknownField;
            }
            set {
                this.isUnknownField = value;
            }
        }
        
        public bool IsMerchantIdNotFound {
            get {
                return this.isMerchantIdNotFoundField;
            }
            set {
                this.isMerchantIdNotFoundField = value;
            }
        }
        
        public bool IsMwsAuthExpired {
            get {
                return this.isMwsAuthExpiredField;
            }
            set {
                this.isMwsAuthExpiredField = value;
            }
        }
        
        public RestrictedCondition[] RestrictedDetails {
            get {
                return this.restrictedDetailsField;
            }
            set {
                this.restrictedDetailsField = value;
            }
        }
    }
    
    /// <summary>A book put in a buyback vendor's cart at its quoted price.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class BuyBackCartItem {
        
        private string barcodeField;
        
        private decimal offerPriceField;
        
        public string Barcode {
            get {
                return this.barcodeField;
            }
            set {
                this.barcodeField = value;
            }
        }
        
        public decimal OfferPrice {
            get {
                return this.offerPriceField;
            }
            set {
                this.offerPriceField = value;
            }
        }
    }
    
    /// <summary>The vendor's confirmed price for the book just added.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class SbybCart {
        
        private decimal currentConfirmedPriceField;
        
        public decimal CurrentConfirmedPrice {
            get {
                return this.currentConfirmedPriceField;
            }
            set {
                this.currentConfirmedPriceField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class SbybCartResult : BaseResult {
        
        private SbybCart cartDataField;
        
        public SbybCart CartData {
            get {
                return this.cartDataField;
            }
            set {
                this.cartDataField = value;
            }
        }
    }
    
    /// <summary>The vendor's confirmed price for the book just added.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class BooksRunCart {
        
        private decimal currentConfirmedPriceField;
        
        public decimal CurrentConfirmedPrice {
            get {
                return this.currentConfirmedPriceField;
            }
            set {
                this.currentConfirmedPriceField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class BooksRunCartResult : BaseResult {
        
        private BooksRunCart cartDataField;
        
        public BooksRunCart CartData {
            get {
                return this.cartDataField;
            }
            set {
                this.cartDataField = value;
            }
        }
    }
    
    /// <summary>A book the vendor accepted, at its confirmed price.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class ZFCartItem {
        
        private string barcodeField;
        
        private decimal confirmedPriceField;
        
        public string Barcode {
            get {
                return this.barcodeField;
            }
            set {
                this.barcodeField = value;
            }
        }
        
        public decimal ConfirmedPrice {
            get {
                return this.confirmedPriceField;
            }
            set {
                this.confirmedPriceField = value;
            }
        }
    }
    
    /// <summary>The vendor's cart: its id, whether the last book was accepted, the accepted books and the checkout page.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class ZFCart {
        
        private string cartIdField;
        
        private bool isLatestItemAcceptedField;
        
        private string errorMsgField;
        
        private ZFCartItem[] itemsConfirmedField;
        
        private string checkoutUrlField;
        
        public string CartId {
            get {
                return this.cartIdField;
            }
            set {
                this.cartIdField = value;
            }
        }
        
        public bool IsLatestItemAccepted {
            get {
                return this.isLatestItemAcceptedField;
            }
            set {
                this.isLatestItemAcceptedField = value;
            }
        }
        
        public string ErrorMsg {
            get {
                return this.errorMsgField;
            }
            set {
                this.errorMsgField = value;
            }
        }
        
        public ZFCartItem[] ItemsConfirmed {
            get {
                return this.itemsConfirmedField;
            }
            set {
                this.itemsConfirmedField = value;
            }
        }
        
        public string CheckoutUrl {
            get {
                return this.checkoutUrlField;
            }
            set {
                this.checkoutUrlField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class ZFCartResult : BaseResult {
        
        private ZFCart cartDataField;
        
        public ZFCart CartData {
            get {
                return this.cartDataField;
            }
            set {
                this.cartDataField = value;
            }
        }
    }
    
    /// <summary>The answer to a sign-in or sign-out.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class ScoutlyLoginOutResult {
        
        private bool isSuccessfulField;
        
        private string errorMsgField;
        
        public bool IsSuccessful {
            get {
                return this.isSuccessfulField;
            }
            set {
                this.isSuccessfulField = value;
            }
        }
        
        public string ErrorMsg {
            get {
                return this.errorMsgField;
            }
            set {
                this.errorMsgField = value;
            }
        }
    }
    
    /// <summary>The answer to starting or ending a plan subscription.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class UserPlanResult {
        
        private bool isSuccessfulField;
        
        private string errorMsgField;
        
        public bool IsSuccessful {
            get {
                return this.isSuccessfulField;
            }
            set {
                this.isSuccessfulField = value;
            }
        }
        
        public string ErrorMsg {
            get {
                return this.errorMsgField;
            }
            set {
                this.errorMsgField = value;
            }
        }
    }
    
    /// <summary>An account check: whether user and password are right, and the state of its plans.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class ExistingFbaScanLoginResult {
        
        private bool isAuthenField;
        
        private string msgField;
        
        private bool isDbDownloadSubscribedField;
        
        private int daysLeftOnDbDownloadField;
        
        private bool isLiveLookupSubscribedField;
        
        private int scanLeftForLiveLookupField;
        
        public bool IsAuthen {
            get {
                return this.isAuthenField;
            }
            set {
                this.isAuthenField = value;
            }
        }
        
        public string Msg {
            get {
                return this.msgField;
            }
            set {
                this.msgField = value;
            }
        }
        
        public bool IsDbDownloadSubscribed {
            get {
                return this.isDbDownloadSubscribedField;
            }
            set {
                this.isDbDownloadSubscribedField = value;
            }
        }
        
        public int DaysLeftOnDbDownload {
            get {
                return this.daysLeftOnDbDownloadField;
            }
            set {
                this.daysLeftOnDbDownloadField = value;
            }
        }
        
        public bool IsLiveLookupSubscribed {
            get {
                return this.isLiveLookupSubscribedField;
            }
            set {
                this.isLiveLookupSubscribedField = value;
            }
        }
        
        public int ScanLeftForLiveLookup {
            get {
                return this.scanLeftForLiveLookupField;
            }
            set {
                this.scanLeftForLiveLookupField = value;
            }
        }
    }
    
    /// <summary>A new account: whether it was made, and its password.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class RegisterFbaScanAccountResult {
        
        private bool isRegisteredField;
        
        private string msgField;
        
        private string newPasswordField;
        
        public bool IsRegistered {
            get {
                return this.isRegisteredField;
            }
            set {
                this.isRegisteredField = value;
            }
        }
        
        public string Msg {
            get {
                return this.msgField;
            }
            set {
                this.msgField = value;
            }
        }
        
        public string NewPassword {
            get {
                return this.newPasswordField;
            }
            set {
                this.newPasswordField = value;
            }
        }
    }
}
