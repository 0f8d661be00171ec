using System.ComponentModel;

namespace MFStorageTypes.Inv
{
    /// <summary>
    /// Enum descriptions are the exact Amazon Codes, see
    /// https://sellercentral.amazon.com/gp/help/external/GHC2BG45HPLUR273?language=en-US&is=Y for additional details.
    /// 
    /// To allow manual overriding of numbers from imports, new item shall be the highest value, condition would be higher as value goes higher.
    /// This allow us to do condition improvements and never intentionally does condition downgrades.
    /// </summary>
    public enum ConditionType
    {
        /// <summary>
        /// Numbers rise with condition so that an import override only moves toward a better
        /// condition; New must stay the highest value.
        /// </summary>
        [Description("UsedLikeNew")]
        LikeNew = 1,

        [Description("UsedVeryGood")]
        VeryGood = 2,

        [Description("UsedGood")]
        Good = 3,

        [Description("UsedAcceptable")]
        Acceptable = 4,

        [Description("CollectibleLikeNew")]
        CollectibleLikeNew = 5,

        [Description("CollectibleVeryGood")]
        CollectibleVeryGood = 6,

        [Description("CollectibleGood")]
        CollectibleGood = 7,

        [Description("CollectibleAcceptable")]
        CollectibleAcceptable = 8,

        [Description("UsedRefurbished")]
        UsedRefurbished = 9,

        /// <summary>
        /// Ranked above UsedRefurbished and below New, because higher numbers mean better
        /// condition.
        /// </summary>
        [Description("Refurbished")]
        Refurbished = 10,

        [Description("NewItem")]
        New = 11
    }
}
