/*
 * Turns each value of an enum into its description text, in Enum.GetValues order (ascending
 * underlying value), skipping values whose description is null or empty; the adapter uses this for
 * its section labels.
 */
using System;
using System.Collections.Generic;
using Interface;

namespace AmazonPriceChecker_mono.Levels.Models
{
    public class EnumHelper
    {
        public static List<string> GetAsStrings<T> ()
        {
            var names = new List<string> ();

            foreach ( LevelType val in Enum.GetValues (typeof (T)) )
            {
                var name =StaticHolder.DescriptionAttr<LevelType>( val );
                if ( !string.IsNullOrEmpty(name) )
                {
                    names.Add (name);
                }          
            }

            return names;
        }
    }
}
