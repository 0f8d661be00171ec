/*
 * Turns description text back into a MediaType2 value: Types builds a description-to-value
 * dictionary on its first read and caches it, while GetDescription reads the same text forward
 * through StaticHolder.
 */
namespace Interface {
    using System;
    using System.Collections.Generic;

    public static class MediaType2Extension {
        private static IDictionary<string, MediaType2> types;

        public static IDictionary<string, MediaType2> Types {
            get { return types ?? (types = GetArrayItem()); }
        }

        private static IDictionary<string, MediaType2> GetArrayItem() {
            var list = new Dictionary<string, MediaType2>();
            // Enum.GetValues returns values sorted by their unsigned underlying numbers, so the
            // lowest-numbered value wins a shared description.
            foreach (MediaType2 m in Enum.GetValues(typeof(MediaType2))) {
                var d = StaticHolder.DescriptionAttr(m);

                // Where two MediaType2 values share one description, the first one keeps it.
                if (!string.IsNullOrEmpty(d) && !list.ContainsKey(d)) {
                    list.Add(d, m);
                }
            }

            return list;
        }

        public static string GetDescription(MediaType2 type) {
            return StaticHolder.DescriptionAttr(type);
        }
    }
}
