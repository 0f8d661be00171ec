// The LiveQuery web reference's item types (asmx, XmlSerializer), with the members 002's ServerTransaction.cs reads.
namespace CyvaNix.com.syvovia3.www {
    using System.Xml.Serialization;
    
    /// <summary>One offer: condition code, landed price and shipping, FBA, buy box and Amazon flags.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class OfferType {
        
        private string conditionField;
        
        private decimal landedPriceField;
        
        private decimal shippingCostField;
        
        private bool isFBAField;
        
        private bool isBuyBoxField;
        
        private bool isAmazonField;
        
        public string Condition {
            get {
                return this.conditionField;
            }
            set {
                this.conditionField = value;
            }
        }
        
        public decimal LandedPrice {
            get {
                return this.landedPriceField;
            }
            set {
                this.landedPriceField = value;
            }
        }
        
        public decimal ShippingCost {
            get {
                return this.shippingCostField;
            }
            set {
                this.shippingCostField = value;
            }
        }
        
        public bool IsFBA {
            get {
                return this.isFBAField;
            }
            set {
                this.isFBAField = value;
            }
        }
        
        public bool IsBuyBox {
            get {
                return this.isBuyBoxField;
            }
            set {
                this.isBuyBoxField = value;
            }
        }
        
        public bool IsAmazon {
            get {
                return this.isAmazonField;
            }
            set {
                this.isAmazonField = value;
            }
        }
    }
    
    /// <summary>Adds the fee inputs: referral percentage, FBA handling and storage fees, size tier and weights.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MediaInfoType4))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MediaInfoType5))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MediaInfoType6))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MediaInfoType7))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class MediaInfoType3 : MediaInfoType {
        
        private int referralFeePercentageField;
        
        private float orderHandlingField;
        
        private float pickPackField;
        
        private float weightHandlingField;
        
        private float oneMonthStorageField;
        
        private float variableClosingFeeField;
        
        private string productSizeTierField;
        
        private float itemWeightField;
        
        private float outboundShippingWeightField;
        
        private float lTSF6to12MonthsField;
        
        private float lTSFOver12MonthsField;
        
        private float consolidatedPerUnitFbaFeeField;
        
        public int ReferralFeePercentage {
            get {
                return this.referralFeePercentageField;
            }
            set {
                this.referralFeePercentageField = value;
            }
        }
        
        public float OrderHandling {
            get {
                return this.orderHandlingField;
            }
            set {
                this.orderHandlingField = value;
            }
        }
        
        public float PickPack {
            get {
                return this.pickPackField;
            }
            set {
                this.pickPackField = value;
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
        
        public float VariableClosingFee {
            get {
                return this.variableClosingFeeField;
            }
            set {
                this.variableClosingFeeField = value;
            }
        }
        
        public string ProductSizeTier {
            get {
                return this.productSizeTierField;
            }
            set {
                this.productSizeTierField = value;
            }
        }
        
        public float ItemWeight {
            get {
                return this.itemWeightField;
            }
            set {
                this.itemWeightField = value;
            }
        }
        
        public float OutboundShippingWeight {
            get {
                return this.outboundShippingWeightField;
            }
            set {
                this.outboundShippingWeightField = value;
            }
        }
        
        public float LTSF6to12Months {
            get {
                return this.lTSF6to12MonthsField;
            }
            set {
                this.lTSF6to12MonthsField = value;
            }
        }
        
        public float LTSFOver12Months {
            get {
                return this.lTSFOver12MonthsField;
            }
            set {
                this.lTSFOver12MonthsField = value;
            }
        }
        
        public float ConsolidatedPerUnitFbaFee {
            get {
                return this.consolidatedPerUnitFbaFeeField;
            }
            set {
                this.consolidatedPerUnitFbaFeeField = value;
            }
        }
    }
    
    /// <summary>Adds the average rank and the offer counts by fulfilment.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MediaInfoType5))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MediaInfoType6))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MediaInfoType7))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class MediaInfoType4 : MediaInfoType3 {
        
        private float rankPercentileField;
        
        private ulong avgSalesRankField;
        
        private string amznMwsProductGroupField;
        
        private int totalUsedFbaOffersField;
        
        private int totalNewFbaOffersField;
        
        private int totalUsedMerchantOffersField;
        
        private int totalNewMerchantOffersField;
        
        public float RankPercentile {
            get {
                return this.rankPercentileField;
            }
            set {
                this.rankPercentileField = value;
            }
        }
        
        public ulong AvgSalesRank {
            get {
                return this.avgSalesRankField;
            }
            set {
                this.avgSalesRankField = value;
            }
        }
        
        public string AmznMwsProductGroup {
            get {
                return this.amznMwsProductGroupField;
            }
            set {
                this.amznMwsProductGroupField = value;
            }
        }
        
        public int TotalUsedFbaOffers {
            get {
                return this.totalUsedFbaOffersField;
            }
            set {
                this.totalUsedFbaOffersField = value;
            }
        }
        
        public int TotalNewFbaOffers {
            get {
                return this.totalNewFbaOffersField;
            }
            set {
                this.totalNewFbaOffersField = value;
            }
        }
        
        public int TotalUsedMerchantOffers {
            get {
                return this.totalUsedMerchantOffersField;
            }
            set {
                this.totalUsedMerchantOffersField = value;
            }
        }
        
        public int TotalNewMerchantOffers {
            get {
                return this.totalNewMerchantOffersField;
            }
            set {
                this.totalNewMerchantOffersField = value;
            }
        }
    }
    
    /// <summary>Adds the buy box prices and the lowest FBA prices by condition.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MediaInfoType6))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MediaInfoType7))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class MediaInfoType5 : MediaInfoType4 {
        
        private decimal buyBoxUsedListPriceField;
        
        private decimal buyBoxUsedShippingCostField;
        
        private string buyBoxUsedSubCondField;
        
        private decimal buyBoxNewListPriceField;
        
        private decimal buyBoxNewShippingCostField;
        
        private decimal lowestUsedFbaListPriceField;
        
        private decimal lowestNewFbaListPriceField;
        
        private decimal lowestRefFbaListPriceField;
        
        private decimal lowestColFbaListPriceField;
        
        public decimal BuyBoxUsedListPrice {
            get {
                return this.buyBoxUsedListPriceField;
            }
            set {
                this.buyBoxUsedListPriceField = value;
            }
        }
        
        public decimal BuyBoxUsedShippingCost {
            get {
                return this.buyBoxUsedShippingCostField;
            }
            set {
                this.buyBoxUsedShippingCostField = value;
            }
        }
        
        public string BuyBoxUsedSubCond {
            get {
                return this.buyBoxUsedSubCondField;
            }
            set {
                this.buyBoxUsedSubCondField = value;
            }
        }
        
        public decimal BuyBoxNewListPrice {
            get {
                return this.buyBoxNewListPriceField;
            }
            set {
                this.buyBoxNewListPriceField = value;
            }
        }
        
        public decimal BuyBoxNewShippingCost {
            get {
                return this.buyBoxNewShippingCostField;
            }
            set {
                this.buyBoxNewShippingCostField = value;
            }
        }
        
        public decimal LowestUsedFbaListPrice {
            get {
                return this.lowestUsedFbaListPriceField;
            }
            set {
                this.lowestUsedFbaListPriceField = value;
            }
        }
        
        public decimal LowestNewFbaListPrice {
            get {
                return this.lowestNewFbaListPriceField;
            }
            set {
                this.lowestNewFbaListPriceField = value;
            }
        }
        
        public decimal LowestRefFbaListPrice {
            get {
                return this.lowestRefFbaListPriceField;
            }
            set {
                this.lowestRefFbaListPriceField = value;
            }
        }
        
        public decimal LowestColFbaListPrice {
            get {
                return this.lowestColFbaListPriceField;
            }
            set {
                this.lowestColFbaListPriceField = value;
            }
        }
    }
    
    /// <summary>Adds rank history, sales count, the rank/price trend and buyback quotes.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MediaInfoType7))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class MediaInfoType6 : MediaInfoType5 {
        
        private ulong[] rankHistoryField;
        
        private int histSizeField;
        
        private int dailySalesCountField;
        
        private RankPriceTrend rankPriceTrendDataField;
        
        private BuyBackData buyBackResultField;
        
        public ulong[] RankHistory {
            get {
                return this.rankHistoryField;
            }
            set {
                this.rankHistoryField = value;
            }
        }
        
        public int HistSize {
            get {
                return this.histSizeField;
            }
            set {
                this.histSizeField = value;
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
    
    /// <summary>Adds the dated daily rank history.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class MediaInfoType7 : MediaInfoType6 {
        
        private RankHistByDate[] dailyRankHistoryField;
        
        public RankHistByDate[] DailyRankHistory {
            get {
                return this.dailyRankHistoryField;
            }
            set {
                this.dailyRankHistoryField = value;
            }
        }
    }
    
    /// <summary>A sales rank on one day.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class RankHistByDate {
        
        private System.DateTime recordedDateField;
        
        private ulong rankValueField;
        
        public System.DateTime RecordedDate {
            get {
                return this.recordedDateField;
            }
            set {
                this.recordedDateField = value;
            }
        }
        
        public ulong RankValue {
            get {
                return this.rankValueField;
            }
            set {
                this.rankValueField = value;
            }
        }
    }
    
    /// <summary>A rank/price trend, newest point first: ranks in thousands, prices in tenths; the fair price in tenths.</summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class RankPriceTrend {
        
        private int fairPriceDiv10Field;
        
        private int[] rankMultiply1000DescField;
        
        private int[] lowestUsedDiv10DescField;
        
        private int[] usedBBDiv10DescField;
        
        public int FairPriceDiv10 {
            get {
                return this.fairPriceDiv10Field;
            }
            set {
                this.fairPriceDiv10Field = value;
            }
        }
        
        public int[] RankMultiply1000Desc {
            get {
                return this.rankMultiply1000DescField;
            }
            set {
                this.rankMultiply1000DescField = value;
            }
        }
        
        public int[] LowestUsedDiv10Desc {
            get {
                return this.lowestUsedDiv10DescField;
            }
            set {
                this.lowestUsedDiv10DescField = value;
            }
        }
        
        public int[] UsedBBDiv10Desc {
            get {
                return this.usedBBDiv10DescField;
            }
            set {
                this.usedBBDiv10DescField = value;
            }
        }
    }
}
