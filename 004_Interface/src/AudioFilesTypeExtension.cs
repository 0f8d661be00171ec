/*
 * Builds the description string of each AudioFilesType value, skipping values whose description is
 * null or empty, and serves the list through SoundArray.
 */
using System.Collections.Generic;

namespace Interface
{
    public static class AudioFilesTypeExtension
    {
        private static IEnumerable<string> _array;
        private static IEnumerable<string> GetArrayItem()
        {
            List<string> soundArray = new List<string>();

            foreach (var value in typeof(AudioFilesType).GetEnumValues())
            {
                var desc = StaticHolder.DescriptionAttr((AudioFilesType)value);
                if (!string.IsNullOrEmpty(desc))
                    soundArray.Add(desc);
            }

            return soundArray;
        }

        /// <summary>
        /// The list is built on first read and kept in _array, so later reads return the same
        /// instance.
        /// </summary>
        public static IEnumerable<string> SoundArray { get { if (_array == null) _array = GetArrayItem(); return _array; } }
    }
}
