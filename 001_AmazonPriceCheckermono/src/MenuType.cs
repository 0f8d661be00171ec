namespace AmazonPriceChecker_mono
{
    /// <summary>
    /// The rows of the menu screen, in the order of the "menu" string array that fills it.
    /// </summary>
    public enum MenuType
    {
        LockScreen,
        Download,
        History,
        BuyItemsList,
        RepeatScanning,
        Mode,
        Settings,
        ProfitTriggers,
        PricingColumnOrder,
        SalesRankColor,
        Account,
        LogOut,
        Audio,
        SBYBBulkSettings,
        ZiffitBuyBackCart,
        Turbolister,
        Listing,
        Purchase,
        Manual
    }
}
