/*
 * Adds GetDescription to enum values, returning the DescriptionAttribute text or else the member's
 * name.
 */
using System;
using System.ComponentModel;

namespace Interface
{
    public static class EnumExtensions
    {
        public static string GetDescription(this Enum value)
        {
            DescriptionAttribute[] attributes = (DescriptionAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes != null && attributes.Length > 0)
            {
                return attributes[0].Description;
            }
            else
            {
                // Members without a Description attribute fall back to their declared name.
                return value.ToString();
            }
        }
    }
}
