/*
 * Enumerations used by the main screen: label kinds, popup kinds, the list to return to, and
 * button selection state.
 */
using Interface.Models;

namespace AmazonPriceChecker_mono
{
    public enum MainUILabelType
    {
        Title,
        HighlightPrice,
        BuyHeader,
        Profit,
        ListPrice,
        NewBuyBox,
        AmazonPrice,
        Trade,
        SalesRank,
        SalesCount,
        Weight,
        FairValue
    }

    public enum MainPopupType
    {
        SMG,
        WhatIsNew,
        RestrictionDialog,
        HasUpdate
    }

    /// <summary>
    /// Unknown covers a return target that is neither list.
    /// </summary>
    public enum GoBackActivityType
    {
        HistoryList,
        BuyList,
        Unknown
    }

    public enum ButtonColor
    {
        UnselectedColor,
        SelectedColor
    }
}
