/*
 * Lists the description text of each MediaType value, built once on the first read of
 * MediaTypeArray and then cached; values with no description are left out.
 */
namespace Interface {
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public static class MediaTypeExtension {
        private static IEnumerable<string> _array;

        public static IEnumerable MediaTypeArray {
            get { return _array ?? (_array = GetArrayItem()); }
        }

        private static IEnumerable<string> GetArrayItem() {
            var list = new List<string>();
            foreach (var m in Enum.GetValues(typeof(MediaType))) {
                var d = StaticHolder.DescriptionAttr((MediaType)m);

                // Unlike the MediaType2 lookup, repeated descriptions are kept here, once per
                // value that Enum.GetValues returns.
                if (!string.IsNullOrEmpty(d)) {
                    list.Add(d);
                }
            }

            return list;
        }

        public static string GetDescription(MediaType type) {
            return StaticHolder.DescriptionAttr(type);
        }
    }
}
