/*
 * Holds the settings of one trigger rule and moves them between JSON properties, XML attributes
 * and a built-in table of presets. The settings are bounds on sales count and sales rank, offer
 * index choices, buy-box flags, discount and profit values, a display colour, a sound and an info
 * text. SaveToXml writes every setting as an attribute of a detached Trigger element. LoadFromXml
 * reads such an element back and fills fixed defaults for any attribute a record lacks. The colour
 * is kept both as a Data.Colors key (ColorName) and as the resolved Color, and the code converts
 * between the two in each direction. DefaultTriggers builds twenty numbered presets, of which the
 * first thirteen are enabled.
 */
using System;
using System.Linq;
using System.Xml;
using System.Linq.Expressions;
using System.Globalization;
using Android.Graphics;
using System.Collections.Generic;
using Newtonsoft.Json;


namespace Interface.Models
{
    /// <summary>
    /// Enabled, Color, AudioSound and Info are inherited from RootTriggerModel and are read and
    /// written here like the local properties. Most JsonProperty names equal the property names.
    /// The exceptions are ColorName, stored as "Color", and SkipNewBBDiscount, stored as
    /// "SkipBBDiscount"; the XML attributes use the same "SkipBBDiscount" name.
    /// </summary>
    public class ProfitTrigger:RootTriggerModel
    {
        /// <summary>
        /// Captured from CurrentCulture once per instance, when it is constructed, and used by
        /// SaveToXml for boolean and integer attributes. LoadFromXml parses those attributes with
        /// InvariantCulture. This round-trips because booleans print as True or False in every
        /// culture and integers in general format carry no decimal or group separators.
        /// </summary>
        readonly IFormatProvider _applicationCulture = CultureInfo.CurrentCulture;

        /// <summary>
        /// Leaves every setting at its default: UsedOfferIndex and RecordVersion are 1, other
        /// numbers are zero and flags are false. LoadFromXml and DefaultTriggers start from this
        /// constructor and then assign fields.
        /// </summary>
        public ProfitTrigger()
        {

        }

        /// <summary>
        /// Copies the rule fields named below onto a new instance. UseSaleCount is forced to true
        /// rather than copied. SkipNewBBDiscount, TriggerIndex and RecordVersion are not assigned
        /// here, so they keep their defaults.
        /// </summary>
        public ProfitTrigger(ProfitTrigger model)
        {
            // ColorName is not assigned in this constructor, so the copy's ColorName reads null
            // even though its Color matches the source.
            Enabled = model.Enabled;

            // This is forced, as it is in LoadFromXml and DefaultTriggers, so a copy counts sales
            // even when the source had the flag off.
            UseSaleCount = true;
            SalesCount = model.SalesCount;
            SalesCount2 = model.SalesCount2;
            NoSalesRank = model.NoSalesRank;
            SaleRank = model.SaleRank;
            SaleRank2 = model.SaleRank2;
            CheckMinMFPrice = model.CheckMinMFPrice;
            MinMFPrice = model.MinMFPrice;
            UseOnlySalesRank = model.UseOnlySalesRank;
            UseAvgRank = model.UseAvgRank;
            RequireBothCountAndRank = model.RequireBothCountAndRank;
            UseMaxOfferNumber = model.UseMaxOfferNumber;
            MaxOfferNumberType = model.MaxOfferNumberType;
            MaxOfferNumber = model.MaxOfferNumber;
            UseFBAOffer = model.UseFBAOffer;
            FBAOfferIndex = model.FBAOfferIndex;
            IgnoreNewFBAOffers = model.IgnoreNewFBAOffers;
            UseUsedOffer = model.UseUsedOffer;
            UsedOfferIndex = model.UsedOfferIndex;
            UseLastUsedOffer = model.UseLastUsedOffer;
            UseNewOffer = model.UseNewOffer;
            NewOfferIndex = model.NewOfferIndex;
            // The private setter discards this value, so the copy's UseUsedBbPrice follows from
            // the two SelectUsedBB flags copied just below.
            UseUsedBbPrice = model.UseUsedBbPrice;
            SelectUsedBBWhenLower = model.SelectUsedBBWhenLower;
            SelectUsedBBWhenHigher = model.SelectUsedBBWhenHigher;
            NewBBDiscount = model.NewBBDiscount;
            AmazonPriceDiscount = model.AmazonPriceDiscount;
            Profit = model.Profit;
            UseFBAFormulaForProfit = model.UseFBAFormulaForProfit;
            Color = model.Color;
            var color = Color; //we need this line to find and set Color coressponded to ColorName string variable.
            AudioSound = model.AudioSound;
            Info = model.Info;
        }

        [JsonProperty("UseSaleCount")] public bool UseSaleCount { get; set; }
        [JsonProperty("SalesCount")] public int SalesCount { get; set; }
        [JsonProperty("SalesCount2")] public int SalesCount2 { get; set; }
        [JsonProperty("NoSalesRank")] public bool NoSalesRank { get; set; }
        [JsonProperty("UseAvgRank")] public bool UseAvgRank { get; set; }
        [JsonProperty("UseOnlySalesRank")] public bool UseOnlySalesRank { get; set; }
        /// <summary>
        /// SaleRank and SaleRank2 form a pair. In every preset SaleRank is the lower value, for
        /// example 1 and 50000. LoadFromXml also converts a record that has only SaleRank into such
        /// a pair.
        /// </summary>
        [JsonProperty("SaleRank")] public ulong SaleRank { get; set; }
        [JsonProperty("SaleRank2")] public ulong SaleRank2 { get; set; }
        [JsonProperty("RequireBothCountAndRank")] public bool RequireBothCountAndRank { get; set; }
        [JsonProperty("UseMaxOfferNumber")] public bool UseMaxOfferNumber { get; set; }
        /// <summary>
        /// Saved as the enum's integer value and read back with int.TryParse. An unparsable
        /// attribute therefore leaves the enum default. Renumbering the enum members would change
        /// the meaning of stored records.
        /// </summary>
        [JsonProperty("MaxOfferNumberType")] public TotalOffersNumberType MaxOfferNumberType { get; set; }
        [JsonProperty("MaxOfferNumber")] public int MaxOfferNumber { get; set; }
        [JsonProperty("CheckMinMFPrice")] public bool CheckMinMFPrice { get; set; }
        /// <summary>
        /// Written with InvariantCulture. LoadFromXml uses 7 when the attribute is absent, while
        /// the presets use 5 with CheckMinMFPrice off.
        /// </summary>
        [JsonProperty("MinMFPrice")] public decimal MinMFPrice { get; set; }
        [JsonProperty("UseFBAOffer")] public bool UseFBAOffer { get; set; }
        [JsonProperty("FBAOfferIndex")] public int FBAOfferIndex { get; set; }
        [JsonProperty("IgnoreNewFBAOffers")] public bool IgnoreNewFBAOffers { get; set; }
        [JsonProperty("UseUsedOffer")] public bool UseUsedOffer { get; set; }
        /// <summary>
        /// Starts at 1, and LoadFromXml turns a stored 0 back into 1, so a loaded trigger never has
        /// index 0.
        /// </summary>
        [JsonProperty("UsedOfferIndex")] public int UsedOfferIndex { get; set; } = 1;
        [JsonProperty("UseLastUsedOffer")] public bool UseLastUsedOffer { get; set; }
        [JsonProperty("UseNewOffer")] public bool UseNewOffer { get; set; }
        [JsonProperty("NewOfferIndex")] public int NewOfferIndex { get; set; }
        
        /// <summary>
        /// return true if any of the calculations involvs used price.
        /// </summary>
        [JsonProperty("UseUsedBbPrice")] 
        public bool UseUsedBbPrice {
            // The value is derived on every read. It is true when either flag is set: Lower false
            // and Higher true gives true, and both false gives false.
            get => SelectUsedBBWhenHigher || SelectUsedBBWhenLower;
            // The assigned value is dropped. Assignments from LoadFromXml, the copy constructor,
            // DefaultTriggers or JSON deserialization therefore leave the result unchanged.
            private set => _ = value;
        }

        /// <summary>
        /// XML and JSON both use the name SkipBBDiscount. LoadFromXml defaults this to false when
        /// the attribute is absent.
        /// </summary>
        [JsonProperty("SkipBBDiscount")] public bool SkipNewBBDiscount { get; set; }
        [JsonProperty("SelectUsedBBWhenLower")] public bool SelectUsedBBWhenLower { get; set; }
        [JsonProperty("SelectUsedBBWhenHigher")] public bool SelectUsedBBWhenHigher { get; set; }
        [JsonProperty("NewBBDiscount")] public int NewBBDiscount { get; set; }
        [JsonProperty("AmazonPriceDiscount")] public int AmazonPriceDiscount { get; set; }
        [JsonProperty("Profit")] public decimal Profit { get; set; }
        [JsonProperty("UseFBAFormulaForProfit")] public bool UseFBAFormulaForProfit { get; set; }
        /// <summary>
        /// Backing field for ColorName. It stays null until the setter runs, so copies and presets
        /// that only set Color keep it null.
        /// </summary>
        private string colorName;
        /// <summary>
        /// In JSON the "Color" property holds this name string. The XML "Color" attribute is built
        /// from the Color object by SaveToXml instead.
        /// </summary>
        [JsonProperty("Color")]
        public string ColorName
        {
            get => colorName;
            set
            {
                // The lookup runs only when the name changes and is non-empty. Setting the same
                // name again, or setting null or empty, leaves Color untouched.
                if (colorName != value && !String.IsNullOrEmpty(value))
                {
                    try
                    {
                        // If the indexer throws, for example on an unknown name, the assignment
                        // never happens and Color keeps its previous value. The error is reported
                        // with the name and the dictionary size and is not rethrown, so loading
                        // continues.
                        Color = Data.Colors[value];
                    }
                    catch (Exception exception)
                    {
                        StaticHolder.ReportCrash($"ColorName: value={value} count={Data.Colors.Count}", exception);
                    }

                    var color = Color;//we need this line to find and set Color coressponded to ColorName string variable.
                }
                // The name is stored even when the lookup failed or the value was empty. ColorName
                // can therefore hold a name that Color does not match.
                colorName = value;
            }
        }

        [JsonProperty("TriggerIndex")] public int TriggerIndex { get; set; }
        [JsonProperty("RecordVersion")] public int RecordVersion { get; set; } = 1;

        /// <summary>
        /// Display text for each rank bound, produced by ItemReturnInfo.KiloFormat and recomputed
        /// from SaleRank or SaleRank2 on every read.
        /// </summary>
        public string FormattedRank => ItemReturnInfo.KiloFormat(SaleRank);
        public string FormattedRank2 => ItemReturnInfo.KiloFormat(SaleRank2);


        /// <summary>
        /// Builds a Trigger element owned by the given document but does not append it, so the
        /// caller must insert the returned node. LoadFromXml matches attributes by name, so their
        /// order here does not matter.
        /// </summary>
        public XmlElement SaveToXml(XmlDocument document)
        {
            var triggerNode  = document.CreateElement("Trigger");
            var attribute = document.CreateAttribute("Enabled");
            attribute.Value = Enabled.ToString(_applicationCulture);
            triggerNode.Attributes.Append(attribute);

            var triggerIndex = document.CreateAttribute("TriggerIndex");
            // TriggerIndex, MaxOfferNumberType, AudioSound and RecordVersion use parameterless
            // ToString. As integers they carry no separators and parse back as written.
            triggerIndex.Value = TriggerIndex.ToString();
            triggerNode.Attributes.Append(triggerIndex);

            attribute = document.CreateAttribute("UseSaleCount");
            attribute.Value = UseSaleCount.ToString(_applicationCulture);
            triggerNode.Attributes.Append(attribute);

            attribute = document.CreateAttribute("SalesCount");
            attribute.Value = SalesCount.ToString(_applicationCulture);
            triggerNode.Attributes.Append(attribute);

            attribute = document.CreateAttribute("SalesCount2");
            attribute.Value = SalesCount2.ToString(_applicationCulture);
            triggerNode.Attributes.Append(attribute);

            attribute = document.CreateAttribute("NoSalesRank");
            attribute.Value = NoSalesRank.ToString(_applicationCulture);
            triggerNode.Attributes.Append(attribute);

            attribute = document.CreateAttribute("UseOnlySalesRank");
            attribute.Value = UseOnlySalesRank.ToString(_applicationCulture);
            triggerNode.Attributes.Append(attribute);


            attribute = document.CreateAttribute("UseAvgRank");
            attribute.Value = UseAvgRank.ToString(_applicationCulture);
            triggerNode.Attributes.Append(attribute);

            attribute = document.CreateAttribute("SaleRank");
            attribute.Value = SaleRank.ToString(_applicationCulture);
            triggerNode.Attributes.Append(attribute);

            attribute = document.CreateAttribute("SaleRank2");
            attribute.Value = SaleRank2.ToString(_applicationCulture);
            triggerNode.Attributes.Append(attribute);

            attribute = document.CreateAttribute("RequireBothCountAndRank");
            attribute.Value = RequireBothCountAndRank.ToString(_applicationCulture);
            triggerNode.Attributes.Append(attribute);

            attribute = document.CreateAttribute("UseMaxOfferNumber");
            attribute.Value = UseMaxOfferNumber.ToString(_applicationCulture);
            triggerNode.Attributes.Append(attribute);


            attribute = document.CreateAttribute("MaxOfferNumberType");
            // The cast writes the numeric member value, which is the form LoadFromXml expects from
            // int.TryParse.
            attribute.Value = ((int)MaxOfferNumberType).ToString();
            triggerNode.Attributes.Append(attribute);

            attribute = document.CreateAttribute("MaxOfferNumber");
            attribute.Value = MaxOfferNumber.ToString(_applicationCulture);
            triggerNode.Attributes.Append(attribute);

            attribute = document.CreateAttribute("CheckMinMFPrice");
            attribute.Value = CheckMinMFPrice.ToString(_applicationCulture);
            triggerNode.Attributes.Append(attribute);

            attribute = document.CreateAttribute("MinMFPrice");
            // InvariantCulture keeps the decimal point a period. Under a culture that writes 7.5
            // as "7,5", the invariant Convert.ToDecimal in LoadFromXml could misread or reject the
            // text.
            attribute.Value = MinMFPrice.ToString(CultureInfo.InvariantCulture);
            triggerNode.Attributes.Append(attribute);

            attribute = document.CreateAttribute("UseFBAOffer");
            attribute.Value = UseFBAOffer.ToString(_applicationCulture);
            triggerNode.Attributes.Append(attribute);


            attribute = document.CreateAttribute("IgnoreNewFBAOffers");
            attribute.Value = IgnoreNewFBAOffers.ToString(_applicationCulture);
            triggerNode.Attributes.Append(attribute);



            attribute = document.CreateAttribute("FBAOfferIndex");
            attribute.Value = FBAOfferIndex.ToString(_applicationCulture);
            triggerNode.Attributes.Append(attribute);


            attribute = document.CreateAttribute("UseUsedOffer");
            attribute.Value = UseUsedOffer.ToString(_applicationCulture);
            triggerNode.Attributes.Append(attribute);

            attribute = document.CreateAttribute("UsedOfferIndex");
            attribute.Value = UsedOfferIndex.ToString(_applicationCulture);
            triggerNode.Attributes.Append(attribute);


            attribute = document.CreateAttribute("UseLastUsedOffer");
            attribute.Value = UseLastUsedOffer.ToString(_applicationCulture);
            triggerNode.Attributes.Append(attribute);


            attribute = document.CreateAttribute("UseNewOffer");
            attribute.Value = UseNewOffer.ToString(_applicationCulture);
            triggerNode.Attributes.Append(attribute);


            attribute = document.CreateAttribute("NewOfferIndex");
            attribute.Value = NewOfferIndex.ToString(_applicationCulture);
            triggerNode.Attributes.Append(attribute);

            attribute = document.CreateAttribute("UseUsedBbPrice");
            // Saves the value derived from the two SelectUsedBB flags. Reading this attribute back
            // does not change the loaded trigger.
            attribute.Value = UseUsedBbPrice.ToString(_applicationCulture);
            triggerNode.Attributes.Append(attribute);

            attribute = document.CreateAttribute("SelectUsedBBWhenLower");
            attribute.Value = SelectUsedBBWhenLower.ToString(_applicationCulture);
            triggerNode.Attributes.Append(attribute);

            // The attribute name differs from the property name. LoadFromXml reads the same
            // "SkipBBDiscount" key.
            attribute = document.CreateAttribute("SkipBBDiscount");
            attribute.Value = SkipNewBBDiscount.ToString(_applicationCulture);
            triggerNode.Attributes.Append(attribute);


            attribute = document.CreateAttribute("SelectUsedBBWhenHigher");
            attribute.Value = SelectUsedBBWhenHigher.ToString(_applicationCulture);
            triggerNode.Attributes.Append(attribute);


            attribute = document.CreateAttribute("NewBBDiscount");
            attribute.Value = NewBBDiscount.ToString(_applicationCulture);
            triggerNode.Attributes.Append(attribute);


            attribute = document.CreateAttribute("AmazonPriceDiscount");
            attribute.Value = AmazonPriceDiscount.ToString(_applicationCulture);
            triggerNode.Attributes.Append(attribute);


            attribute = document.CreateAttribute("Profit");
            // Written invariant for the same reason as MinMFPrice, because LoadFromXml parses
            // Profit with InvariantCulture.
            attribute.Value = Profit.ToString(CultureInfo.InvariantCulture);
            triggerNode.Attributes.Append(attribute);


            attribute = document.CreateAttribute("UseFBAFormulaForProfit");
            attribute.Value = UseFBAFormulaForProfit.ToString(_applicationCulture);
            triggerNode.Attributes.Append(attribute);




            attribute = document.CreateAttribute("Color");
            var color = Color;
            // GetColorPosition returns an index into Data.Colors, ElementAt picks the entry at
            // that index, and its Key is written. The attribute therefore holds the name that
            // LoadFromXml passes to ColorName. This relies on the returned position being within
            // range of Data.Colors in its enumeration order.
            attribute.Value = Data.Colors.ElementAt(Data.GetColorPosition(Color)).Key;
            triggerNode.Attributes.Append(attribute);


            attribute = document.CreateAttribute("AudioSound");
            attribute.Value = AudioSound.ToString();
            triggerNode.Attributes.Append(attribute);


            attribute = document.CreateAttribute("Info");
            // Info is written as is. LoadFromXml replaces an empty value with "Accept".
            attribute.Value = Info;
            triggerNode.Attributes.Append(attribute);


            attribute = document.CreateAttribute("RecordVersion");
            // A missing attribute is read back as 0. This lets LoadFromXml tell records without
            // the attribute apart from the 1 a new instance starts with.
            attribute.Value = RecordVersion.ToString();
            triggerNode.Attributes.Append(attribute);


            return triggerNode;
        }

       

        /// <summary>
        /// Returns null for a null node or a node without an attribute collection. Otherwise it
        /// starts from a default trigger and overwrites each field whose attribute exists.
        /// Attributes are parsed with Convert methods, which throw FormatException on malformed
        /// text, and that exception leaves this method. Absent attributes keep the constructor
        /// value or get the fixed fallback in the else branches.
        /// </summary>
        public static ProfitTrigger LoadFromXml(XmlNode element)
        {
            if ((element == null) || (element.Attributes == null))
            {
                return null;
            }

            var trigger = new ProfitTrigger();

            if (element.Attributes["Enabled"] != null)
            {
                // Booleans are parsed invariant, matching the culture-free True and False text
                // that SaveToXml writes.
                trigger.Enabled = Convert.ToBoolean(
                    element.Attributes["Enabled"].Value, CultureInfo.InvariantCulture);
            }

            if (element.Attributes["TriggerIndex"] != null)
            {
                // TriggerIndex is parsed without a provider, mirroring the parameterless ToString
                // in SaveToXml.
                trigger.TriggerIndex = Convert.ToInt32(element.Attributes["TriggerIndex"].Value);
            }


            // Both branches set true and the stored value is never parsed, so a trigger saved with
            // UseSaleCount False loads back as true.
            if (element.Attributes["UseSaleCount"] != null)
            {
                trigger.UseSaleCount = true;
            }
            else
            {
                trigger.UseSaleCount = true;
            }




            if (element.Attributes["SalesCount"] != null)
            {
                trigger.SalesCount = Convert.ToInt32(
                    element.Attributes["SalesCount"].Value, CultureInfo.InvariantCulture);
            }

            if (element.Attributes["SalesCount2"] != null)
            {
                trigger.SalesCount2 = Convert.ToInt32(
                    element.Attributes["SalesCount2"].Value, CultureInfo.InvariantCulture);
            }
            else
            {
                // A record without SalesCount2 gets 186, the upper count of the first preset tier.
                trigger.SalesCount2 = 186;
            }

            if (element.Attributes["NoSalesRank"] != null)
            {
                trigger.NoSalesRank = Convert.ToBoolean(
                    element.Attributes["NoSalesRank"].Value);
            }

            if (element.Attributes["UseOnlySalesRank"] != null)
            {
                trigger.UseOnlySalesRank = Convert.ToBoolean(
                    element.Attributes["UseOnlySalesRank"].Value, CultureInfo.InvariantCulture);
            }
            else
            {
                // Records without these two flags load as UseOnlySalesRank false and UseAvgRank
                // true.
                trigger.UseOnlySalesRank = false;
            }


            if (element.Attributes["UseAvgRank"] != null)
            {
                trigger.UseAvgRank = Convert.ToBoolean(
                    element.Attributes["UseAvgRank"].Value, CultureInfo.InvariantCulture);
            }
            else
            {
                trigger.UseAvgRank = true;
            }


            if (element.Attributes["SaleRank"] != null)
            {
                trigger.SaleRank = Convert.ToUInt64(
                    element.Attributes["SaleRank"].Value, CultureInfo.InvariantCulture);
            }

            if (element.Attributes["SaleRank2"] != null)
            {
                trigger.SaleRank2 = Convert.ToUInt64(
                    element.Attributes["SaleRank2"].Value, CultureInfo.InvariantCulture);
            }
            else
            {
                // Turns a single stored rank into a range starting at 1. For example,
                // SaleRank="50000" with no SaleRank2 loads as SaleRank 1 and SaleRank2 50000. This
                // branch reads the SaleRank attribute, so a record must carry at least SaleRank.
                trigger.SaleRank = 1;
                trigger.SaleRank2 = Convert.ToUInt64(
                    element.Attributes["SaleRank"].Value, CultureInfo.InvariantCulture);
            }

            if (element.Attributes["RequireBothCountAndRank"] != null)
            {
                trigger.RequireBothCountAndRank = Convert.ToBoolean(
                    element.Attributes["RequireBothCountAndRank"].Value, CultureInfo.InvariantCulture);
            }

            if (element.Attributes["UseMaxOfferNumber"] != null)
            {
                trigger.UseMaxOfferNumber = Convert.ToBoolean(
                    element.Attributes["UseMaxOfferNumber"].Value, CultureInfo.InvariantCulture);
            }

            // TryParse is used instead of Convert, so a malformed value leaves the enum default
            // instead of throwing.
            if (element.Attributes["MaxOfferNumberType"] != null && int.TryParse(element.Attributes["MaxOfferNumberType"].Value, out var maxOfferType))
            {
                trigger.MaxOfferNumberType = (TotalOffersNumberType)maxOfferType;
            }

            if (element.Attributes["MaxOfferNumber"] != null)
            {
                trigger.MaxOfferNumber = Convert.ToInt32(
                    element.Attributes["MaxOfferNumber"].Value, CultureInfo.InvariantCulture);
            }

            if (element.Attributes["CheckMinMFPrice"] != null)
            {
                trigger.CheckMinMFPrice = Convert.ToBoolean(element.Attributes["CheckMinMFPrice"].Value,CultureInfo.InvariantCulture);
            }
            else
            {
                // Records without these attributes get CheckMinMFPrice true and MinMFPrice 7. The
                // presets use 5 with the check off.
                trigger.CheckMinMFPrice = true;
            }

            if (element.Attributes["MinMFPrice"] != null)
            {
                trigger.MinMFPrice = Convert.ToDecimal(element.Attributes["MinMFPrice"].Value, CultureInfo.InvariantCulture);
            }
            else
            {
                trigger.MinMFPrice = 7;
            }

            if (element.Attributes["UseFBAOffer"] != null)
            {
                trigger.UseFBAOffer = Convert.ToBoolean(
                    element.Attributes["UseFBAOffer"].Value, CultureInfo.InvariantCulture);
            }

            if (element.Attributes["FBAOfferIndex"] != null)
            {
                trigger.FBAOfferIndex = Convert.ToInt32(
                    element.Attributes["FBAOfferIndex"].Value, CultureInfo.InvariantCulture);
            }

            if (element.Attributes["IgnoreNewFBAOffers"] != null)
            {
                trigger.IgnoreNewFBAOffers = Convert.ToBoolean(
                    element.Attributes["IgnoreNewFBAOffers"].Value, CultureInfo.InvariantCulture);
            }

            if (element.Attributes["UseUsedOffer"] != null)
            {
                trigger.UseUsedOffer = Convert.ToBoolean(
                    element.Attributes["UseUsedOffer"].Value, CultureInfo.InvariantCulture);
            }

            if (element.Attributes["UsedOfferIndex"] != null)
            {
                trigger.UsedOfferIndex = Convert.ToInt32(
                    element.Attributes["UsedOfferIndex"].Value, CultureInfo.InvariantCulture);
            }

            // This covers an explicit "0" attribute. An absent attribute already keeps the
            // initializer value of 1.
            if (trigger.UsedOfferIndex == 0)
            {
                trigger.UsedOfferIndex = 1;
            }

            if (element.Attributes["UseLastUsedOffer"] != null)
            {
                trigger.UseLastUsedOffer = Convert.ToBoolean(
                    element.Attributes["UseLastUsedOffer"].Value, CultureInfo.InvariantCulture);
            }

            if (element.Attributes["UseNewOffer"] != null)
            {
                trigger.UseNewOffer = Convert.ToBoolean(
                    element.Attributes["UseNewOffer"].Value, CultureInfo.InvariantCulture);
            }

            if (element.Attributes["NewOfferIndex"] != null)
            {
                trigger.NewOfferIndex = Convert.ToInt32(
                    element.Attributes["NewOfferIndex"].Value, CultureInfo.InvariantCulture);
            }


            if (element.Attributes["UseUsedBbPrice"] != null)
            {
                // The private setter drops this value. The loaded UseUsedBbPrice comes from the
                // SelectUsedBB flags read below.
                trigger.UseUsedBbPrice = Convert.ToBoolean(
                    element.Attributes["UseUsedBbPrice"].Value, CultureInfo.InvariantCulture);
            }


          
            if (element.Attributes["SelectUsedBBWhenLower"] != null)
            {
                trigger.SelectUsedBBWhenLower = Convert.ToBoolean(element.Attributes["SelectUsedBBWhenLower"].Value,
                    CultureInfo.InvariantCulture);
            }


            if (element.Attributes["SkipBBDiscount"] != null)
            {
                trigger.SkipNewBBDiscount = Convert.ToBoolean(element.Attributes["SkipBBDiscount"].Value,
                    CultureInfo.InvariantCulture);
            }
            else
            {
                trigger.SkipNewBBDiscount = false;
            }

          

            if (element.Attributes["SelectUsedBBWhenHigher"] != null)
            {
                trigger.SelectUsedBBWhenHigher = Convert.ToBoolean(element.Attributes["SelectUsedBBWhenHigher"].Value,
                    CultureInfo.InvariantCulture);
            }
            else
            {
                // SelectUsedBBWhenHigher defaults to true while SelectUsedBBWhenLower stays false.
                // A record lacking both therefore reports UseUsedBbPrice as true.
                trigger.SelectUsedBBWhenHigher = true;
            }



            if (element.Attributes["NewBBDiscount"] != null)
            {
                trigger.NewBBDiscount = Convert.ToInt32(
                    element.Attributes["NewBBDiscount"].Value, CultureInfo.InvariantCulture);
            }

            if (element.Attributes["AmazonPriceDiscount"] != null)
            {
                trigger.AmazonPriceDiscount = Convert.ToInt32(
                    element.Attributes["AmazonPriceDiscount"].Value, CultureInfo.InvariantCulture);
            }

            if (element.Attributes["Profit"] != null)
            {
                trigger.Profit = Convert.ToDecimal(
                    element.Attributes["Profit"].Value, CultureInfo.InvariantCulture);
            }

            if (element.Attributes["UseFBAFormulaForProfit"] != null)
            {
                trigger.UseFBAFormulaForProfit = Convert.ToBoolean(
                    element.Attributes["UseFBAFormulaForProfit"].Value, CultureInfo.InvariantCulture);
            }



            string colorName = string.Empty;
            if (element.Attributes["Color"] != null)
            {
                colorName = element.Attributes["Color"].Value;

                if (!string.IsNullOrEmpty(colorName))
                {
                    // Only a non-empty name goes through the ColorName setter. A missing or empty
                    // attribute leaves Color as the constructor set it, and an unknown name is
                    // reported there rather than thrown.
                    trigger.ColorName = colorName;
                }
            }

            var color = trigger.Color; //we need this line to find and set Color coressponded to ColorName string variable.

            if (element.Attributes["AudioSound"] != null)
            {
                // AudioSound is parsed invariant as an integer, mirroring the parameterless
                // ToString used when saving.
                trigger.AudioSound = Convert.ToInt32(
                    element.Attributes["AudioSound"].Value, CultureInfo.InvariantCulture);
            }

          


            if (element.Attributes["Info"] != null)
            {
                trigger.Info = element.Attributes["Info"].Value;
            }

            // The fallback also applies when the attribute exists but is empty.
            if (string.IsNullOrEmpty(trigger.Info))
            {
                trigger.Info = "Accept";
            }

            if (element.Attributes["RecordVersion"] != null)
            {
                trigger.RecordVersion = Convert.ToInt32(element.Attributes["RecordVersion"].Value);
            }
            else
            {
                // 0 marks a record that lacks the attribute. A newly built instance carries 1.
                trigger.RecordVersion = 0;
            }


            return trigger;
        }

        /// <summary>
        /// Returns false on every failure. A null node or a missing key makes the .Value access
        /// throw, and unparsable text throws in Convert; all of these are caught. A false result
        /// therefore means false, absent or invalid. Unlike LoadFromXml, it parses with
        /// CurrentCulture.
        /// </summary>
        public static bool TryGetBoolValue(string key, XmlNode node)
        {
            try
            {
                return node.Attributes != null 
                    && Convert.ToBoolean(node.Attributes[key].Value, CultureInfo.CurrentCulture);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// A node without an attribute collection yields 0 whatever defaultVal is. A null node, a
        /// missing key or unparsable text yields defaultVal. For example, TryGetIntValue("X", node,
        /// 7) with X absent returns 7.
        /// </summary>
        public static int TryGetIntValue(string key, XmlNode node, int defaultVal=0)
        {
            try
            {
                if (node.Attributes != null)
                {
                    return Convert.ToInt32(node.Attributes[key].Value, CultureInfo.CurrentCulture);
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception)
            {
                return defaultVal;
            }
        }


        /// <summary>
        /// Each call builds twenty new presets, so callers get independent objects. The
        /// initializers set the values that differ per tier, and the loop below applies the shared
        /// settings, numbering and enabled state.
        /// </summary>
        public static List<ProfitTrigger> DefaultTriggers()
        {

            // The first thirteen entries step rank ranges upward with shared endpoints: 1–50000,
            // 50000–125000 and so on up to 6000000–10000000. Their count ranges step downward
            // without overlap: 151–186, 115–150, 71–114 and so on down to 0–0. Profit rises from 2
            // to 50 across them. The later seven entries add further ranges, some overlapping
            // earlier ones such as 3000000–9000000.
            ProfitTrigger[] triggers =
            {
                new ProfitTrigger
                {
                    // Only the first two entries set NewOfferIndex. The first five leave
                    // UsedOfferIndex at its initializer value of 1. Entries from the sixth on set
                    // UsedOfferIndex explicitly, between 5 and 1.
                    SalesCount=151,
                    SalesCount2=186,
                    SaleRank=1,
                    SaleRank2=50000,
                    FBAOfferIndex=5,
                    UseLastUsedOffer=true,
                    NewOfferIndex=2,
                    SelectUsedBBWhenLower=false,
                    SelectUsedBBWhenHigher=true,
                    NewBBDiscount=5,
                    AmazonPriceDiscount=10,
                    Profit=2,
                },
                new ProfitTrigger
                {
                    SalesCount=115,
                    SalesCount2=150,
                    SaleRank=50000,
                    SaleRank2=125000,
                    FBAOfferIndex=4,
                    UseLastUsedOffer=true,
                    NewOfferIndex=2,
                    SelectUsedBBWhenLower=false,
                    SelectUsedBBWhenHigher=true,
                    NewBBDiscount=5,
                    AmazonPriceDiscount=10,
                    Profit=2
                },
                new ProfitTrigger
                {
                    SalesCount=71,
                    SalesCount2=114,
                    SaleRank=125000,
                    SaleRank2=250000,
                    FBAOfferIndex=3,
                    UseLastUsedOffer=true,
                    SelectUsedBBWhenLower=false,
                    SelectUsedBBWhenHigher=true,
                    NewBBDiscount=5,
                    AmazonPriceDiscount=10,
                    Profit=2.5m
                },
                new ProfitTrigger
                {
                    SalesCount=55,
                    SalesCount2=70,
                    SaleRank=250000,
                    SaleRank2=400000,
                    FBAOfferIndex=3,
                    UseLastUsedOffer=true,
                    SelectUsedBBWhenLower=false,
                    SelectUsedBBWhenHigher=true,
                    NewBBDiscount=5,
                    AmazonPriceDiscount=10,
                    Profit=2.5m
                },
                new ProfitTrigger
                {
                    SalesCount=46,
                    SalesCount2=54,
                    SaleRank=400000,
                    SaleRank2=500000,
                    FBAOfferIndex=3,
                    UseLastUsedOffer=true,
                    SelectUsedBBWhenLower=false,
                    SelectUsedBBWhenHigher=true,
                    NewBBDiscount=5,
                    AmazonPriceDiscount=10,
                    Profit=2.5m
                },
                new ProfitTrigger
                {
                    SalesCount=35,
                    SalesCount2=45,
                    SaleRank=500000,
                    SaleRank2=700000,
                    FBAOfferIndex=2,
                    UsedOfferIndex=5,
                    SelectUsedBBWhenLower=true,
                    SelectUsedBBWhenHigher=true,
                    NewBBDiscount=5,
                    AmazonPriceDiscount=10,
                    Profit=3
                },
                new ProfitTrigger
                {
                    SalesCount=25,
                    SalesCount2=34,
                    SaleRank=700000,
                    SaleRank2=900000,
                    FBAOfferIndex=2,
                    UsedOfferIndex=5,
                    SelectUsedBBWhenLower=true,
                    SelectUsedBBWhenHigher=true,
                    NewBBDiscount=5,
                    AmazonPriceDiscount=10,
                    Profit=3
                },
                new ProfitTrigger
                {
                    SalesCount=20,
                    SalesCount2=24,
                    SaleRank=900000,
                    SaleRank2=1000000,
                    FBAOfferIndex=1,
                    UsedOfferIndex=5,
                    SelectUsedBBWhenLower=true,
                    SelectUsedBBWhenHigher=true,
                    NewBBDiscount=5,
                    AmazonPriceDiscount=10,
                    Profit=4
                },
                new ProfitTrigger
                {
                    SalesCount=13,
                    SalesCount2=19,
                    SaleRank=1000000,
                    SaleRank2=1400000,
                    FBAOfferIndex=1,
                    UsedOfferIndex=4,
                    SelectUsedBBWhenLower=true,
                    SelectUsedBBWhenHigher=true,
                    NewBBDiscount=5,
                    AmazonPriceDiscount=10,
                    Profit=4
                },
                new ProfitTrigger
                {
                    SalesCount=6,
                    SalesCount2=12,
                    SaleRank=1400000,
                    SaleRank2=2000000,
                    FBAOfferIndex=1,
                    UsedOfferIndex=4,
                    SelectUsedBBWhenLower=true,
                    SelectUsedBBWhenHigher=true,
                    NewBBDiscount=5,
                    AmazonPriceDiscount=10,
                    Profit=5
                },
                new ProfitTrigger
                {
                    SalesCount=3,
                    SalesCount2=5,
                    SaleRank=2000000,
                    SaleRank2=3000000,
                    FBAOfferIndex=1,
                    UsedOfferIndex=2,
                    SelectUsedBBWhenLower=true,
                    SelectUsedBBWhenHigher=false,
                    NewBBDiscount=5,
                    AmazonPriceDiscount=10,
                    Profit=10
                },
                new ProfitTrigger
                {
                    SalesCount=1,
                    SalesCount2=2,
                    SaleRank=3000000,
                    SaleRank2=6000000,
                    FBAOfferIndex=1,
                    UsedOfferIndex=1,
                    SelectUsedBBWhenLower=true,
                    SelectUsedBBWhenHigher=false,
                    NewBBDiscount=5,
                    AmazonPriceDiscount=20,
                    Profit=20
                },
                new ProfitTrigger
                {
                    SalesCount=0,
                    SalesCount2=0,
                    SaleRank=6000000,
                    SaleRank2=10000000,
                    FBAOfferIndex=1,
                    UsedOfferIndex=1,
                    SelectUsedBBWhenLower=true,
                    SelectUsedBBWhenHigher=false,
                    NewBBDiscount=5,
                    AmazonPriceDiscount=20,
                    Profit=50
                },
                new ProfitTrigger
                {
                    SalesCount=0,
                    SalesCount2=0,
                    SaleRank=10000000,
                    SaleRank2=30000000,
                    FBAOfferIndex=1,
                    UsedOfferIndex=1,
                    SelectUsedBBWhenLower=true,
                    NewBBDiscount=20,
                    AmazonPriceDiscount=20,
                    Profit=100
                },
                new ProfitTrigger
                {
                    SalesCount=2,
                    SalesCount2=2,
                    SaleRank=3000000,
                    SaleRank2=9000000,
                    FBAOfferIndex=1,
                    UsedOfferIndex=1,
                    SelectUsedBBWhenLower=true,
                    NewBBDiscount=20,
                    AmazonPriceDiscount=20,
                    Profit=300
                },
                new ProfitTrigger
                {
                    SalesCount=1,
                    SalesCount2=1,
                    SaleRank=4000000,
                    SaleRank2=6000000,
                    FBAOfferIndex=1,
                    UsedOfferIndex=1,
                    SelectUsedBBWhenLower=true,
                    NewBBDiscount=20,
                    AmazonPriceDiscount=25,
                    Profit=40
                },
                new ProfitTrigger
                {
                    SalesCount=0,
                    SalesCount2=0,
                    SaleRank=6000000,
                    SaleRank2=12000000,
                    FBAOfferIndex=1,
                    UsedOfferIndex=1,
                    SelectUsedBBWhenLower=true,
                    NewBBDiscount=20,
                    AmazonPriceDiscount=25,
                    Profit=60
                },
                new ProfitTrigger
                {
                    SalesCount=0,
                    SalesCount2=0,
                    SaleRank=12000000,
                    SaleRank2=20000000,
                    FBAOfferIndex=1,
                    UsedOfferIndex=1,
                    SelectUsedBBWhenLower=true,
                    NewBBDiscount=20,
                    AmazonPriceDiscount=25,
                    Profit=80
                },
                new ProfitTrigger
                {
                    SalesCount=0,
                    SalesCount2=0,
                    SaleRank=20000000,
                    SaleRank2=40000000,
                    FBAOfferIndex=1,
                    UsedOfferIndex=1,
                    SelectUsedBBWhenLower=true,
                    NewBBDiscount=20,
                    AmazonPriceDiscount=25,
                    Profit=100
                },
                new ProfitTrigger
                {
                    SalesCount=1,
                    SalesCount2=1,
                    SaleRank=5000000,
                    SaleRank2=6000000,
                    FBAOfferIndex=1,
                    UsedOfferIndex=1,
                    SelectUsedBBWhenLower=true,
                    NewBBDiscount=25,
                    AmazonPriceDiscount=30,
                    Profit=40
                }
            };


            // TriggerIndex becomes the array position, 0 to 19. Enabled is true for indices 0 to
            // 12, which are the thirteen tiered entries, and false for indices 13 to 19.
            var index = 0;
            foreach (var trigger in triggers)
            {
                trigger.TriggerIndex = index;
                trigger.Enabled = index <= 12;
                trigger.UseSaleCount = true;
                trigger.UseOnlySalesRank = false;
                trigger.UseAvgRank = true;
                trigger.RequireBothCountAndRank = false;
                // Every preset allows up to 999 offers counted as TotalAll. Every preset turns the
                // minimum price check off, with a threshold of 5.
                trigger.MaxOfferNumber = 999;
                trigger.MaxOfferNumberType = TotalOffersNumberType.TotalAll;
                trigger.UseFBAOffer = true;
                trigger.IgnoreNewFBAOffers = false;
                trigger.UseUsedOffer = true;
                trigger.UseNewOffer = true;
                trigger.CheckMinMFPrice = false;
                trigger.MinMFPrice = 5;
                // Entries that left NewOfferIndex at 0, which is all but the first two, get 1.
                if (trigger.NewOfferIndex == 0)
                {
                    trigger.NewOfferIndex = 1;
                }

                trigger.UseUsedBbPrice = index <= 9;
                trigger.UseFBAFormulaForProfit = true;


                trigger.Info = "Accept";
                // This indexer call is not wrapped the way the ColorName setter is, so the call
                // needs a "DarkGreen" key in Data.Colors. ColorName stays null for presets.
                // SaveToXml still writes a name because it derives the name from Color.
                trigger.Color = Data.Colors["DarkGreen"];
                var color = trigger.Color;
                trigger.AudioSound = 5;
                index++;
            }

            triggers[triggers.Length - 1].Enabled = false;
            // ToList copies the references into a new list that the caller owns.
            return triggers.ToList();
        }


    }
}
