using System.Collections.Generic;

namespace AmazonPriceChecker_mono.Levels.Models
{
    /// <summary>
    /// Badges must be set and sorted by ascending ScanCount before any lookup.
    /// </summary>
    public class LevelConfiguration
    {
        /// <summary>One badge a level, in rank order; the first thresholds are the ones the comment below names.</summary>
        public static List<Badge> Badges { get; set; } = new List<Badge>
        {
            new Badge { LevelType = LevelType.Rookie, ScanCount = 0 },
            new Badge { LevelType = LevelType.Copper, ScanCount = 100 },
            new Badge { LevelType = LevelType.Bronze, ScanCount = 500 },
            new Badge { LevelType = LevelType.Silver, ScanCount = 1000 },
            new Badge { LevelType = LevelType.Gold, ScanCount = 5000 },
            new Badge { LevelType = LevelType.Platinum, ScanCount = 10000 },
            new Badge { LevelType = LevelType.Diamond, ScanCount = 50000 },
            new Badge { LevelType = LevelType.Onyx, ScanCount = 100000 },
        };

        /// <summary>
        /// Index of the last badge whose ScanCount is at most scanCount; e.g. thresholds 0,100,500
        /// with 150 scans gives 1. Past the top threshold the result is the last badge's
        /// index.
        /// </summary>
        public static int GetBadgeIndexFromScan (int scanCount)
        {
            var bagde = Badges.FindIndex (s => s.ScanCount > scanCount);
            if (bagde < 0) bagde = Badges.Count;

            return bagde -1;
        }
     

        /// <summary>
        /// Below the first threshold the index is -1 and the indexer throws.
        /// </summary>
        public static LevelType GetLevelFromScan ( int scanCount )
        {
            var badge = Badges [ GetBadgeIndexFromScan(scanCount) ];
            return badge.LevelType;
        }
    }
}
