namespace CyvaNix.com.syvovia3.www {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.9032.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MediaInfoType3))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MediaInfoType4))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MediaInfoType5))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MediaInfoType6))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MediaInfoType7))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class MediaInfoType {
        
        private string inputBarCodeField;
        
        private string aSINField;
        
        private string titleField;
        
        private OfferType[] usedPriceField;
        
        private OfferType[] newPriceField;
        
        private int totalUsedField;
        
        private int totalNewField;
        
        private ulong salesRankField;
        
        private string imageURLField;
        
        private string weightField;
        private string categoryField;
        private float fBACostField;
        private string amazonPriceField;
        private bool isRestrictedField;
        private decimal amazonPriceValueField;

        public string InputBarCode {
            get {
                return this.inputBarCodeField;
            }
            set {
                this.inputBarCodeField = value;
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
        
        public string Title {
            get {
                return this.titleField;
            }
            set {
                this.titleField = value;
            }
        }
        
        public OfferType[] UsedPrice {
            get {
                return this.usedPriceField;
            }
            set {
                this.usedPriceField = value;
            }
        }
        
        public OfferType[] NewPrice {
            get {
                return this.newPriceField;
            }
            set {
                this.newPriceField = value;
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
        
        public ulong SalesRank {
            get {
                return this.salesRankField;
            }
            set {
                this.salesRankField = value;
            }
        }
        
        public string ImageURL {
            get {
                return this.imageURLField;
            }
            set {
                this.imageURLField = value;
            }
        }
        
        public string Weight {
            get {
                return this.weightField;
            }
            set {
                this.weightField = value;
            }
        }
        
        public string Category {
            get {
                return this.categoryField;
            }
            set {
                this.categoryField = value;
            }
        }
        
        public float FBACost {
            get {
                return this.fBACostField;
            }
            set {
                this.fBACostField = value;
            }
        }
        
        public string AmazonPrice {
            get {
                return this.amazonPriceField;
            }
            set {
                this.amazonPriceField = value;
            }
        }
        
        public bool IsRestricted {
            get {
                return this.isRestrictedField;
            }
            set {
                this.isRestrictedField = value;
            }
        }
        
        public decimal AmazonPriceValue {
            get {
                return this.amazonPriceValueField;
            }
            set {
                this.amazonPriceValueField = value;
            }
        }
    }
}
