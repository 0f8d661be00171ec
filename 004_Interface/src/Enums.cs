/*
 * Declares the shared enumerations for offer kinds, media kinds, sounds, lookup outcomes, themes,
 * ratings and buyback vendors. Many members carry a System.ComponentModel.Description attribute
 * whose text is the display name, and that text can differ from the member name. Members without
 * an explicit value are numbered by position from zero. Inserting one in the middle renumbers
 * every later member and changes what any stored number means. The enums with explicit values are
 * sparse and have gaps.
 */
using System.Collections.Generic;

namespace Interface
{
    /// <summary>
    /// Numbered by position: FBA is 0, UsedBB 3, Amazon 5, ListPrice 6 and BuyBox 7, so a new offer
    /// kind added anywhere but the end shifts the numbers of those after it.
    /// </summary>
    public enum ItemOfferType
    {
        [System.ComponentModel.Description("FBA")]
        FBA,
        [System.ComponentModel.Description("Used")]
        Used,
        [System.ComponentModel.Description("New")]
        New,
        [System.ComponentModel.Description("Used BB")]
        UsedBB,
        [System.ComponentModel.Description("New BB")]
        NewBB,
        [System.ComponentModel.Description("Amazon")]
        Amazon,
        // The scanner page's list-price and buy-box cells; no description, so they are no column choice.
        [System.ComponentModel.Description("")]
        ListPrice,
        [System.ComponentModel.Description("")]
        BuyBox
    }

    /// <summary>
    /// Has its own numbering: All is 0, FBA 1, Used 2 and New 3, while ItemOfferType.FBA is 0.
    /// Casting between the two enums by number therefore does not map same-named members; for
    /// example, DisplayItemOfferType.Used (2) becomes ItemOfferType.New.
    /// </summary>
    public enum DisplayItemOfferType
    {
        [System.ComponentModel.Description("Lowest of All")]
        All,
        [System.ComponentModel.Description("Lowest FBA")]
        FBA,
        [System.ComponentModel.Description("Lowest Used")]
        Used,
        [System.ComponentModel.Description("Lowest New")]
        New
    }

    /// <summary>
    /// The seven kinds run from Book (0) to Other (6), the empty-description markers All and Max2
    /// follow as 7 and 8, and Dvd2 takes 9.
    /// </summary>
    public enum MediaType
    {
        [System.ComponentModel.Description("Book")]
        Book,
        [System.ComponentModel.Description("DVD")]
        DVD,
        [System.ComponentModel.Description("VHS")]
        VHS,
        [System.ComponentModel.Description("CD")]
        CD,
        [System.ComponentModel.Description("Video Game")]
        VideoGame,
        [System.ComponentModel.Description("Software")]
        Software,
        [System.ComponentModel.Description("Other")]
        Other,
        [System.ComponentModel.Description("")]
        All,
        [System.ComponentModel.Description("")]
        Max2,
        /// <summary>
        /// A second DVD media type that IsMedia counts as media. It comes after the markers so the
        /// stored values above keep their numbers, and has no description so it is not listed.
        /// </summary>
        [System.ComponentModel.Description("")]
        Dvd2
    }

    #region FBAItemOfferType
    /// <summary>
    /// Values are explicit and None is 0, so an unassigned field of this type, or
    /// default(FBAItemOfferType), reads as None.
    /// </summary>
    public enum FBAItemOfferType
    {
        None = 0,
        Used = 1,
        New = 2,
        // How a highlighted offer is fulfilled on the scanner page: by Amazon, by the merchant, or either.
        FBA = 3,
        MFNMarketPlace = 4,
        Both = 5
    }
    #endregion
    

    /// <summary>
    /// Sound choices are numbered by position from Beep (0) to Buyback (29). Max is 30, equal to
    /// the count of sound members before it, and Voice follows at 31. Adding a sound before Max
    /// renumbers Max and every member after it.
    /// </summary>
    public enum AudioFilesType
    {
        [System.ComponentModel.Description("Beep")]
        Beep,
        [System.ComponentModel.Description("Beep 2")]
        Beep2,
        [System.ComponentModel.Description("Booyah")]
        Booyah,
        /// <summary>
        /// Shown to the user as "Accept" although the member is named Buy.
        /// </summary>
        [System.ComponentModel.Description("Accept")]
        Buy,
        [System.ComponentModel.Description("Camera")]
        Camera,
        [System.ComponentModel.Description("Cash")]
        Cash,
        [System.ComponentModel.Description("Chime")]
        Chime,
        [System.ComponentModel.Description("Click")]
        Click,
        [System.ComponentModel.Description("Click 2")]
        Click2,
        [System.ComponentModel.Description("Ding")]
        Ding,
        [System.ComponentModel.Description("Error")]
        Error,
        [System.ComponentModel.Description("Hammer")]
        Hammer,
        [System.ComponentModel.Description("Hit")]
        Hit,
        [System.ComponentModel.Description("Multiple")]
        Multiple,
        [System.ComponentModel.Description("Not Found")]
        NotFound,
        [System.ComponentModel.Description("Reject")]
        Reject,
        [System.ComponentModel.Description("Reminder")]
        Reminder,
        [System.ComponentModel.Description("Watch Listing")]
        WatchListing,
        [System.ComponentModel.Description("FBA")]
        FBA,
        [System.ComponentModel.Description("No FBA")]
        NoFBA,
        [System.ComponentModel.Description("No Non FBA")]
        NoNonFBA,
        [System.ComponentModel.Description("No Seller Listing")]
        NoSellerListing,
        [System.ComponentModel.Description("No Used")]
        NoUsed,
        [System.ComponentModel.Description("No New")]
        NoNew,
        [System.ComponentModel.Description("Invalid Barcode")]
        InvalidBarcode,
        [System.ComponentModel.Description("Invalid License")]
        InvalidLicense,
        [System.ComponentModel.Description("Restricted Item")]
        RestrictedItem,
        [System.ComponentModel.Description("Vibrate")]
        Vibrate,
        [System.ComponentModel.Description("No Sound")]
        NoSound,
        [System.ComponentModel.Description("Buyback")]
        Buyback,
        [System.ComponentModel.Description("")]
        Max,
        // The voice-command prompt; no description, so it is not offered as a sound choice.
        [System.ComponentModel.Description("")]
        Voice
    }

    /// <summary>
    /// Every member has an explicit value, so moving lines does not change the numbers. The default
    /// value, 0, is Buy rather than Unknown (-1), so an unassigned field of this type reads as a
    /// basic accept.
    /// </summary>
    public enum LookupReturnValue
    {
        [System.ComponentModel.Description("Review")]
        Unknown = -1,
        [System.ComponentModel.Description("Basic Trigger Accept")]
        Buy = 0,
        [System.ComponentModel.Description("Reject")]
        Reject = 1,
        [System.ComponentModel.Description("Invalid Barcode")]
        InvalidBarcode = 2,
        [System.ComponentModel.Description("Error")]
        ProgramError = 3,
        [System.ComponentModel.Description("Invalid License")]
        InvalidLicense = 4,
        [System.ComponentModel.Description("No Seller Listing")]
        NoSellerListing = 5,
        [System.ComponentModel.Description("Watch List")]
        WatchListing = 6,
        [System.ComponentModel.Description("No New Offer")]
        NoNewOffer = 7,
        [System.ComponentModel.Description("Not Found")]
        NotFound = 8,
        [System.ComponentModel.Description("No Used Offer")]
        NoUsedOffer = 9,
        [System.ComponentModel.Description("Multiple Items")]
        Multiple = 10,
        [System.ComponentModel.Description("No FBA Offer")]
        NoFBAOffer = 11,
        [System.ComponentModel.Description("FBA as Accept")]
        FBABuy = 12,
        [System.ComponentModel.Description("No Non FBA Offer")]
        NoNonFBAOffer = 13,
        [System.ComponentModel.Description("Restricted Item")]
        RestrictedItem = 14,
        [System.ComponentModel.Description("SBYB Bulk")]
        SBYBBulk = 15,
        /// <summary>
        /// Max is 16, one past SBYBBulk (15), the last member of the first block, and unlike its
        /// neighbours it has no Description attribute at all.
        /// </summary>
        Max = 16,
        // The profit-trigger decisions (DataLog): a trigger accepted the item (a trigger's reject is
        // Reject), no trigger is enabled, or the tapped price does not make a trigger's profit.
        [System.ComponentModel.Description("Accept")]
        AcceptLookupResult = 17,
        /// <summary>
        /// No member has the value 18, so casting 18 gives an unnamed value whose ToString is "18".
        /// </summary>
        [System.ComponentModel.Description("No Trigger")]
        NoTriggerSelected = 19,
        [System.ComponentModel.Description("Not Profitable")]
        NotProfitable = 20,
        // Outcomes the app's screens name that the list above had no member for (the sound-only
        // names MagicWand, EmptyName and Buttons have no audio slot).
        [System.ComponentModel.Description("Accept (bad fee)")]
        QualifyWithBadFee = 21,
        [System.ComponentModel.Description("Accept (Amazon trigger 0)")]
        QualifiedByAmazonTriggerZero = 22,
        [System.ComponentModel.Description("")]
        MagicWand = 23,
        [System.ComponentModel.Description("Accept with price drop")]
        AcceptWithPriceDrop = 24,
        [System.ComponentModel.Description("")]
        EmptyName = 25,
        [System.ComponentModel.Description("")]
        Buttons = 26,
        [System.ComponentModel.Description("Not Loaded")]
        NotLoaded = 27,
        [System.ComponentModel.Description("Advanced Trigger Accept")]
        ProfitablePassedAdvancedTrigger = 28,
        [System.ComponentModel.Description("Script Accept")]
        ScriptPassed = 29,
        [System.ComponentModel.Description("Lock Accept")]
        ProfitablePassedLock = 30,
        [System.ComponentModel.Description("Buyback Found")]
        FoundBuyBackViaBarcode = 31,
        [System.ComponentModel.Description("Filtered by Trigger")]
        FilteredByTrigger = 32,
        [System.ComponentModel.Description("Lookup Locked")]
        LockLookup = 33,
        [System.ComponentModel.Description("Network Error")]
        NetworkError = 34,
        [System.ComponentModel.Description("Parsing Error")]
        ParsingError = 35,
        /// <summary>
        /// The display text is the short "Server Busy"; anything that shows this outcome by member
        /// name instead would show the long identifier.
        /// </summary>
        [System.ComponentModel.Description("Server Busy")]
        IsServerBusyServiceUnavailable = 36,
        [System.ComponentModel.Description("Risky")]
        RISKY = 37,
        [System.ComponentModel.Description("Profit Test")]
        PROFIT_TEST = 38,
        [System.ComponentModel.Description("Not Amazon")]
        NotAmazon = 39,
        [System.ComponentModel.Description("Check Trifecta")]
        CheckTrifecta = 40,
        [System.ComponentModel.Description("Check Rock")]
        CheckRock = 41,
        [System.ComponentModel.Description("Check Amazon")]
        CheckAmazon = 42
    }

    /// <summary>
    /// Black is 0, so it is the default value of a ColorTheme field.
    /// </summary>
    public enum ColorTheme
    {
        Black = 0,
        White = 1
    }

    /// <summary>
    /// Unknown has no explicit value and follows PasswordConfirm, so it is 2.
    /// </summary>
    public enum HiddenModeDialog
    {
        PasswordCreate = 0,
        PasswordConfirm = 1,
        Unknown
    }

    /// <summary>
    /// Values rise as the rating worsens, from Excellent (0) to VeryBad (4), and Unknown is 5. A
    /// numeric test such as rating &gt;= Bad therefore also counts Unknown.
    /// </summary>
    public enum BirdViewMetricsRating
    {
        Excellent = 0,
        Good = 1,
        Neutral = 2,
        Bad = 3,
        VeryBad = 4,
        Unknown = 5
    }
    
    /// <summary>
    /// Values are explicit and sparse, from 0 up to 872 with many gaps, so they cannot be used as
    /// dense indexes or a loop range. A number not listed casts to an unnamed value. Enum.GetValues
    /// returns the members in ascending numeric order.
    /// </summary>
    public enum BsVendorEnum
    {
        [System.ComponentModel.Description("BookScouter")]
        BookScouteR = 0,

        [System.ComponentModel.Description("BookByte")]
        Bookbyte = 2,

        [System.ComponentModel.Description("SellBackBooks")]
        SellBackBooks = 4,

        [System.ComponentModel.Description("ECampus")]
        ECampus = 6,

        [System.ComponentModel.Description("CollegeBooksDirect")]
        CollegeBooksDirect = 7,

        [System.ComponentModel.Description("BooksIntoCash")]
        BooksIntoCash = 10,

        [System.ComponentModel.Description("ValoreBooks")]
        ValoreBooks = 16,

        [System.ComponentModel.Description("TextBookRush")]
        TextbookRush = 19,

        [System.ComponentModel.Description("Powells")]
        Powells = 24,

        [System.ComponentModel.Description("SellBackYourBook")]
        SellBackYourBook = 25,

        [System.ComponentModel.Description("Chegg")]
        Chegg = 43,

        [System.ComponentModel.Description("BlueRocketBooks")]
        BlueRocketBooks = 48,

        [System.ComponentModel.Description("MyBookCart")]
        MyBookCart = 49,

        [System.ComponentModel.Description("BookStores")]
        Bookstores = 50,

        [System.ComponentModel.Description("TextbookRecycling")]
        TextbookRecycling = 53,

        [System.ComponentModel.Description("Amazon")]
        Amazon = 54,

        [System.ComponentModel.Description("Buyback101")]
        Buyback101 = 57,

        [System.ComponentModel.Description("TopDollar4Books")]
        TopDollar4Books = 67,

        [System.ComponentModel.Description("TextbookAgent")]
        TextbookAgent = 70,

        [System.ComponentModel.Description("RentText")]
        RentText = 73,

        [System.ComponentModel.Description("TextbookManiac")]
        TextbookManiac = 77,

        [System.ComponentModel.Description("BookMonster")]
        BookMonster = 103,

        [System.ComponentModel.Description("BooksRun")]
        BooksRun = 809,

        [System.ComponentModel.Description("BookCashFast")]
        BookCashFast = 819,

        [System.ComponentModel.Description("TextbookCashback")]
        TextbookCashback = 823,

        [System.ComponentModel.Description("CommicBlessing")]
        CommicBlessing = 824,

        [System.ComponentModel.Description("BeerMoneyBooks")]
        BeerMoneyBooks = 825,

        [System.ComponentModel.Description("WinyaBooks")]
        WinyaBooks = 832,

        [System.ComponentModel.Description("Ziffit")]
        Ziffit = 836,

        [System.ComponentModel.Description("EmpireText")]
        EmpireText = 841,

        [System.ComponentModel.Description("BookToCrash")]
        BookToCrash = 853,

        [System.ComponentModel.Description("PiggyBook")]
        PiggyBook = 854,

        [System.ComponentModel.Description("RyeBerryBooks")]
        RyeBerryBooks = 872
    }
}
