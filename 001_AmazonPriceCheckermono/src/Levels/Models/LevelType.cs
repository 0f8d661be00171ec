/*
 * Ordered levels from Rookie to Onyx, each carrying a Description attribute with its display name.
 */
using System.ComponentModel;

namespace AmazonPriceChecker_mono.Levels.Models
{
    /// <summary>
    /// Declaration order gives the eight levels underlying values 0 through 7.
    /// </summary>
    public enum LevelType
    {
        [Description("Rookie")]
        Rookie,
        [Description("Copper")]
        Copper,
        [Description("Bronze")]
        Bronze,
        [Description("Silver")]
        Silver,
        [Description("Gold")]
        Gold,
        [Description("Platinum")]
        Platinum,
        [Description("Diamond")]
        Diamond,
        [Description("Onyx")]
        Onyx
    }
}
