/*
 * Lists the price and profit triggers with values 0 to 13, each labelled with a display name
 * ending in a two-letter code, then Max, then detector and sensor triggers with fixed values from
 * 15. Max is derived from the last price trigger, so it counts the price triggers and bounds any
 * loop over them. The explicit numbers after Max keep the later members stable whatever Max
 * becomes.
 */
using System.ComponentModel;

namespace Interface
{
  public enum PricingTriggerType
  {
    [Description("Lowest Price of All (LA)")]
    LowestAll = 0,

    [Description("2nd Used Price (2U)")]
    SecondLowestUsed = 1,

    [Description("3rd Used Price (3U)")]
    ThridLowestUsed = 2,

    [Description("Lowest New Price (LN)")]
    LowestNew = 3,

    [Description("2nd New Price (2N)")]
    SecondLowestNew = 4,

    [Description("3rd New Price (3N)")]
    ThridLowestNew = 5,

    [Description("Avg 3 Used Price (AU)")]
    AvgLowest3Used = 6,

    [Description("Avg 3 New Price (AN)")]
    AvgLowest3New = 7,

    [Description("Lowest FBA Price (LF)")]
    LowestFBA = 8,

    [Description("2nd FBA Price (2F)")]
    SecondLowestFBA = 9,

    [Description("3rd FBA Price (3F)")]
    ThridLowestFBA = 10,

    [Description("Lowest All Profit (AP)")]
    LowestAllProfit = 11,

    [Description("Lowest New Profit (NP)")]
    LowestNewProfit = 12,

    [Description("Lowest FBA Profit (FP)")]
    LowestFBAProfit = 13,

    /// <summary>
    /// LowestFBAProfit is 13, so Max is 14, the one value the detectors leave free. A new price
    /// trigger added after LowestFBAProfit would push Max to 15, the same value as
    /// IMAGE_PRICE_TAG_DETECTOR.
    /// </summary>
    [Description("")]
    Max = LowestFBAProfit + 1,

    // What starts a lookup on the trigger screen (TriggerActivity): detectors and sensors, not
    // prices, so they come after Max with no description and are not listed as price triggers.
    [Description("")]
    IMAGE_PRICE_TAG_DETECTOR = 15,
    [Description("")]
    IMAGE_UPC_DETECTOR = 16,
    [Description("")]
    VIBRATION_SENSOR = 17,
    [Description("")]
    MIC_LOUD_NOISE = 18,
    [Description("")]
    PIEZO_SENSOR = 19,
    [Description("")]
    LIGHT_SENSOR = 20,
    [Description("")]
    MOTION_SENSOR = 21,
    [Description("")]
    CAPACITIANCE_SENSOR = 22,
    [Description("")]
    BUTTON_TEST = 23,
    [Description("")]
    MOCK_ONE = 24,
    [Description("")]
    MOCK_TWO = 25
  }
}
