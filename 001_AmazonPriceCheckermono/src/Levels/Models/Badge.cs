/*
 * A level badge: its LevelType, the scan count that reaches it, and a name read from the level's
 * description.
 */
using Interface;

namespace AmazonPriceChecker_mono.Levels.Models
{
    public class Badge
    {
        public string Name => StaticHolder.DescriptionAttr<LevelType>(LevelType);
       
        public LevelType LevelType { get; set; }

        public int ScanCount { get; set; }
    }
}
