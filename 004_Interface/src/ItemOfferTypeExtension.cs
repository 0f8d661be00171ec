/*
 * Turns the ItemOfferType enum into text. The descriptions of its values, minus any null or empty
 * ones, are built once in enum order and then cached for later reads. Single values are looked up
 * through the same StaticHolder call.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.OS;

namespace Interface
{
    public static class ItemOfferTypeExtension
    {
        private static IEnumerable<string> _array;

        public static IEnumerable ItemOfferTypeArray => _array ?? (_array = GetArrayItem());

        private static IEnumerable<string> GetArrayItem()
        {
            return (from ItemOfferType type in System.Enum.GetValues(typeof(ItemOfferType))
                    select StaticHolder.DescriptionAttr(type)
                into description
                    where !string.IsNullOrEmpty(description)
                    select description).ToList();
        }

        public static string GetDescription(ItemOfferType type)
        {
            return StaticHolder.DescriptionAttr(type);
        }
    }
}
