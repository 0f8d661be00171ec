/*
 * Turns PricingTriggerType values into display strings and short codes. PricingArray builds a list
 * of every value's description once and reuses it. One GetAnnotation overload cuts a two-letter
 * code out of a description string. The other maps each enum value straight to its code.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Interface
{
    public static class PricingTriggerTypeExtension
    {
        /// <summary>
        /// Stays null until PricingArray is first read, and is filled once after that.
        /// </summary>
        private static IEnumerable<string> _array = null;
        public static IEnumerable PricingArray
        {
            get
            {
                if (_array == null)
                {
                    _array = GetArrayItem();
                }
                return _array;
            }
        }

        /// <summary>
        /// Values whose description is null or empty are skipped, so the list can be shorter than
        /// the enum. The order follows what Enum.GetValues returns.
        /// </summary>
        private static IEnumerable<string> GetArrayItem()
        {
            List<string> items = new List<string>();
            foreach (PricingTriggerType el in System.Enum.GetValues(typeof(PricingTriggerType)))
            {
                string s = StaticHolder.DescriptionAttr(el);
                if (!string.IsNullOrEmpty(s))
                    items.Add(s);
            }
            return items;
        }

        public static string GetAnnotation(string type)
        {
            // The buffer is two chars and both are filled, so the result is the two-letter code.
            char[] val = new char[2];
            // Starts three characters from the end, so the last character is skipped. For example,
            // "ABCDE" gives "CD". A string shorter than three characters makes the start index
            // negative, and CopyTo throws.
            type.CopyTo(type.Length - 3, val, 0, 2);
            return new string(val);
        }

        public static string GetAnnotation(this PricingTriggerType type)
        {
            // Any integer outside 0 to 13 returns an empty string before the switch runs.
            if ((int)type < 0 || (int)type >= 14) return string.Empty;
            PricingTriggerType triggerType = (PricingTriggerType)Enum.ToObject(typeof(PricingTriggerType), type);
            switch (triggerType)
            {
                case PricingTriggerType.LowestAll:
                    return "LA";
                case PricingTriggerType.SecondLowestUsed:
                    return "2U";
                case PricingTriggerType.ThridLowestUsed:
                    return "3U";

                case PricingTriggerType.LowestNew:
                    return "LN";
                case PricingTriggerType.SecondLowestNew:
                    return "2N";
                case PricingTriggerType.ThridLowestNew:
                    return "3N";

                case PricingTriggerType.AvgLowest3Used:
                    return "AU";
                case PricingTriggerType.AvgLowest3New:
                    return "AN";

                case PricingTriggerType.LowestFBA:
                    return "LF";
                case PricingTriggerType.SecondLowestFBA:
                    return "2F";
                case PricingTriggerType.ThridLowestFBA:
                    return "3F";
                case PricingTriggerType.LowestAllProfit: return "AP";
                case PricingTriggerType.LowestNewProfit: return "NP";
                case PricingTriggerType.LowestFBAProfit: return "FP";

                // An in-range integer that matches none of the 14 named cases ends up here.
                default: return string.Empty;
            }
        }
    }
}
