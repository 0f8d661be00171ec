/*
 * Holds two settings models: a trigger with minimum price, sales rank, offer type and color, and a
 * labelled sales-rank entry with a color. Each can be stored as JSON through its Newtonsoft
 * attributes and as an XML element through its SaveToXml and LoadFromXml pair. Colors are written
 * out by name and turned back into color values through Data.Colors, so a name written out must
 * still be a key there when it is read back. TriggerModel extends RootTriggerModel, from which it
 * takes Color, Info, AudioSound and Enabled. A trigger that fails to load throws, while a
 * sales-rank entry that fails to load is reported and comes back as null.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Android.Graphics;
using Java.Lang;
using Newtonsoft.Json;
using File = System.IO.File;
using Exception = System.Exception;
using String = System.String;
using Math = System.Math;
using Object = Java.Lang.Object;

namespace Interface.Models
{
    public class TriggerModel : RootTriggerModel
    {
        private decimal price;
        private ulong salesRank;
        private PricingTriggerType offerType;
        private int audioSound;
        private bool enabled;
        private bool _enableIgnoreFBAOffers;
        private bool _enableIgnoreNewFBAOffers;
        /// <summary>
        /// Captured when the model is created. The whole numbers and booleans that SaveToXml writes
        /// with it carry no separators, so a later change of culture does not alter the text.
        /// </summary>
        private IFormatProvider ApplicationCulture = System.Globalization.CultureInfo.CurrentCulture;

        public TriggerModel()
        { }

        /// <summary>
        /// Copies the listed fields and properties from the source, Id included, so the copy has
        /// the same Guid as its source rather than a new one.
        /// </summary>
        public TriggerModel(TriggerModel model)
        {
            Color = model.Color;
            var tmp = model.Color;
            salesRank = model.salesRank; 
            enabled = model.enabled;
            price = model.price; 
            offerType = model.offerType;
            UseAvgSalesRank = model.UseAvgSalesRank; 
            _enableIgnoreFBAOffers = model._enableIgnoreFBAOffers;
            _enableIgnoreNewFBAOffers = model._enableIgnoreNewFBAOffers;
            Info = model.Info; 
            Id = model.Id;
            MaxOfferType = model.MaxOfferType;
            MaxOfferValue = model.MaxOfferValue;
        }

        [JsonProperty("UseAvgSalesRank")]
        public bool UseAvgSalesRank { get; set; }
        [JsonProperty("MaxOfferValue")]
        public int MaxOfferValue { get; set; } = 999;

        [JsonProperty("MinimumPriceValue")]
        public decimal MinimumPriceValue
        {
            get => price;
            set => price = value;
        }

        [JsonProperty("SalesRankValue")]
        public ulong SalesRankValue
        {
            get => salesRank;
            set => salesRank = value;
        }

        [JsonProperty("OfferType")]
        public PricingTriggerType OfferType
        {
            get => offerType;
            set => offerType = value;
        }

        [JsonProperty("ColorName")]
        public string ColorName
        {
            // Finds the name by position: Data.GetColorPosition gives the index of Color, and
            // ElementAt walks Data.Colors to that index and takes its key. This only works if that
            // position matches the enumeration order of Data.Colors.
            get
            {
                var tmp = Color;
                return Data.Colors.ElementAt(Data.GetColorPosition(Color)).Key;
            }
            set
            {
                // A non-empty name is looked up in Data.Colors by key; a null or empty name falls
                // back to the first entry's color rather than leaving Color as it was.
                if (!string.IsNullOrEmpty(value))
                {
                    var c = Data.Colors[value];
                    Color = c;
                    var tmp = Color;
                    return;
                }

                Color = Data.Colors.First().Value;
                var tmp1 = Color;
            }
        }

        [JsonProperty("MaxOfferType")]
        public int MaxOfferType { get; set; }

        [JsonProperty("EnableIgnoreFBAOffers")]
        public bool EnableIgnoreFBAOffers
        {
            get => _enableIgnoreFBAOffers;
            set => _enableIgnoreFBAOffers = value;
        }

        [JsonProperty("EnableIgnoreNewFBAOffers")]
        public bool EnableIgnoreNewFBAOffers
        {
            get => _enableIgnoreNewFBAOffers;
            set => _enableIgnoreNewFBAOffers = value;
        }

        public Guid Id { get; set; }

        /// <summary>
        /// Price is written with the invariant culture, as LoadFromXml parses it; SalesRank, OfferType
        /// and AudioSound are whole numbers, written with no separators in any culture, so they read
        /// back too.
        /// </summary>
        public XmlElement SaveToXml(XmlDocument document)
        {
            var root = document.CreateElement("Trigger");
            var attribute = document.CreateAttribute("Price");
            attribute.Value = MinimumPriceValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
            root.Attributes.Append(attribute);

            attribute = document.CreateAttribute("SalesRank");
            attribute.Value = SalesRankValue.ToString(ApplicationCulture);
            root.Attributes.Append(attribute);

            attribute = document.CreateAttribute("OfferType");
            attribute.Value = ((int)OfferType).ToString(ApplicationCulture);
            root.Attributes.Append(attribute);

            // Written by position, as in the ColorName getter, which produces the key that
            // LoadFromXml looks up.
            attribute = document.CreateAttribute("Color");
            var tmp = Color;
            attribute.Value = Data.Colors.ElementAt(Data.GetColorPosition(Color)).Key;
            root.Attributes.Append(attribute);

            attribute = document.CreateAttribute("AudioSound");
            attribute.Value = AudioSound.ToString();
            root.Attributes.Append(attribute);

            attribute = document.CreateAttribute("Info");
            attribute.Value = Info;
            root.Attributes.Append(attribute);

            // bool.ToString ignores the culture and writes True or False, which Convert.ToBoolean
            // reads back in any culture.
            attribute = document.CreateAttribute("Enabled");
            attribute.Value = Enabled.ToString(ApplicationCulture);
            root.Attributes.Append(attribute);

            // The attribute is named IgnoreNoFba but holds EnableIgnoreFBAOffers, and LoadFromXml
            // reads it back under that same name; UseRank likewise holds UseAvgSalesRank.
            attribute = document.CreateAttribute("IgnoreNoFba");
            attribute.Value = EnableIgnoreFBAOffers.ToString(ApplicationCulture);
            root.Attributes.Append(attribute);

            attribute = document.CreateAttribute("UseRank");
            attribute.Value = UseAvgSalesRank.ToString(ApplicationCulture);
            root.Attributes.Append(attribute);
            
            attribute = document.CreateAttribute("MaxOfferType");
            attribute.Value = MaxOfferType.ToString(ApplicationCulture);
            root.Attributes.Append(attribute);
            
            attribute = document.CreateAttribute("MaxOfferValue");
            attribute.Value = MaxOfferValue.ToString(ApplicationCulture);
            root.Attributes.Append(attribute);
            
            attribute = document.CreateAttribute("IgnoreNewFBAOffers");
            attribute.Value = EnableIgnoreNewFBAOffers.ToString(ApplicationCulture);
            root.Attributes.Append(attribute);

            return root;
        }

        /// <summary>
        /// The first seven attributes, Price through Enabled, are required. If one is missing, the
        /// attribute indexer returns null and reading Value throws; unparsable text throws a format
        /// error. Neither is caught here. The last five attributes go through the TryGet helpers,
        /// so elements written without them still load with defaults.
        /// </summary>
        public static TriggerModel LoadFromXml(XmlNode element)
        {
            TriggerModel t = new TriggerModel();
            string temp = element.Attributes["Price"].Value;
            t.MinimumPriceValue = Convert.ToDecimal(temp, System.Globalization.CultureInfo.InvariantCulture);
            temp = element.Attributes["SalesRank"].Value;
            t.SalesRankValue = Convert.ToUInt64(temp, System.Globalization.CultureInfo.InvariantCulture);
            temp = element.Attributes["OfferType"].Value;
            // Any integer is accepted and cast, including one that has no PricingTriggerType
            // member.
            t.OfferType = (PricingTriggerType)Convert.ToInt32(temp, System.Globalization.CultureInfo.InvariantCulture);
            temp = element.Attributes["Color"].Value;

            // An empty Color attribute leaves t.Color as constructed, unlike the ColorName setter,
            // which picks the first color.
            if (!string.IsNullOrEmpty(temp))
            {
                t.Color = Data.Colors[temp];
                var tmp = t.Color;
            }

            temp = element.Attributes["AudioSound"].Value;
            t.AudioSound = Convert.ToInt32(temp, System.Globalization.CultureInfo.InvariantCulture);
            t.Info = element.Attributes["Info"].Value;
            temp = element.Attributes["Enabled"].Value;
            t.Enabled = Convert.ToBoolean(temp, System.Globalization.CultureInfo.InvariantCulture);
            t.EnableIgnoreFBAOffers = TryGetBoolValue("IgnoreNoFba", element);
            t.UseAvgSalesRank = TryGetBoolValue("UseRank", element);
            t.MaxOfferType = TryGetIntValue("MaxOfferType", element);
            // Falls back to 1000 when the attribute is missing or is not a whole number.
            t.MaxOfferValue = TryGetIntValue("MaxOfferValue", element, 1000);
            t.EnableIgnoreNewFBAOffers = TryGetBoolValue("IgnoreNewFBAOffers", element);

            return t;
        }

        /// <summary>
        /// Returns false on any failure: a missing attribute gives a null node and a
        /// NullReferenceException, and text other than True or False in any letter case, such as
        /// "yes", throws a FormatException.
        /// </summary>
        public static bool TryGetBoolValue(string key, XmlNode node)
        {
            try
            {
                return Convert.ToBoolean(node.Attributes[key].Value, System.Globalization.CultureInfo.CurrentCulture);
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Follows the same pattern for integers: "12" gives 12, while a missing attribute, "" or
        /// "1,000" throws inside the try and returns defaultVal.
        /// </summary>
        public static int TryGetIntValue(string key, XmlNode node, int defaultVal = 0)
        {
            try
            {
                return Convert.ToInt32(node.Attributes[key].Value, System.Globalization.CultureInfo.CurrentCulture);
            }
            catch (Exception ex)
            {
                return defaultVal;
            }
        }
    }

    /// <summary>
    /// Derives from Java.Lang.Object, the Xamarin.Android base class, so instances can be passed
    /// where Android APIs expect a Java object.
    /// </summary>
    public class SalesRankModel : Object
    {
        private readonly IFormatProvider ApplicationCulture = System.Globalization.CultureInfo.CurrentCulture;

        public SalesRankModel()
        { }

        public SalesRankModel(SalesRankModel model)
        {
            Label = model.Label;
            Rank = model.Rank;
            Color = model.Color;
        }

        [JsonProperty("Label")]
        public string Label { get; set; }

        [JsonProperty("Rank")]
        public ulong Rank { get; set; }

        [JsonProperty("ColorName")]
        public string ColorName
        {
            // Compares with Data.IsColorEqual because Color is typed object. When no entry
            // matches, FirstOrDefault yields a default pair whose Key is null, so ColorName can be
            // null as well as empty.
            get => Color == null ? string.Empty : Data.Colors.FirstOrDefault(x => Data.IsColorEqual(x.Value, Color)).Key;
            set
            {
                var c = value;
                if (!string.IsNullOrEmpty(c))
                {
                    Color = Data.Colors[c];
                    return;
                }

                Color = Data.Colors.First().Value;
            }
        }

        /// <summary>
        /// Typed object and left out of JSON; ColorName carries the color through serialization
        /// instead.
        /// </summary>
        [JsonIgnore]
        public object Color { get; set; }

        public XmlElement SaveToXml(XmlDocument document)
        {
            var root = document.CreateElement("SalesRankElement");
            var attribute = document.CreateAttribute("Label");
            attribute.Value = Label;
            root.Attributes.Append(attribute);
            attribute = document.CreateAttribute("SalesRank");
            attribute.Value = Rank.ToString(ApplicationCulture);
            root.Attributes.Append(attribute);
            attribute = document.CreateAttribute("Color");
            // When there is no Color, the attribute is still added with its empty initial value,
            // which LoadFromXml reads back as no color and leaves Color null.
            if (Color != null)
            {
                attribute.Value = Data.Colors.FirstOrDefault(x => Data.IsColorEqual(x.Value, Color)).Key;
            }
            root.Attributes.Append(attribute);
            return root;
        }

        /// <summary>
        /// A missing attribute, or a rank that is not a whole number in the current culture, ends
        /// up in the catch. There it is reported through StaticHolder.ReportCrash and the method
        /// returns null, so callers must check for null.
        /// </summary>
        public static SalesRankModel LoadFromXml(XmlNode element)
        {
            try
            {
                var model = new SalesRankModel
                {
                    Label = element.Attributes["Label"].Value,
                    Rank = Convert.ToUInt64(element.Attributes["SalesRank"].Value, System.Globalization.CultureInfo.CurrentCulture),
                };

                var color = element.Attributes["Color"].Value;
                if (!string.IsNullOrEmpty(color))
                {
                    model.Color = Data.Colors[color];
                }

                return model;
            }
            catch (Exception e)
            {
                StaticHolder.ReportCrash("LoadFromXml", e, 102, nameof(LoadFromXml));
                return null;
            }
        }
    }
}
