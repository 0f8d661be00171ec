/*
 * Lists product categories, each tagged with a DescriptionAttribute label from
 * System.ComponentModel. No member sets a value, so values run by position: Books is 0, Other is
 * 69, Max is 70 and Paperback is 71. Inserting or moving a member shifts every later value. Labels
 * often differ from member names (Toy carries "Toys"), so ToString() gives the name and the label
 * must be read from the attribute. Some labels sit on more than one member, so a label does not
 * lead back to a single member.
 */
using System.ComponentModel;

namespace Interface
{
  public enum MediaType2
  {
    [Description("Books")] Books,
    [Description("CD")] CD,
    [Description("VHS")] VHS,
    [Description("DVD")] DVD,
    [Description("Software")] Software,
    [Description("VideoGames")] VideoGames,
    [Description("Toys")] Toy,
    [Description("Grocery")] Grocery,
    /// <summary>
    /// HomeImprovement below carries the same HomeGarden label, so matching by label cannot tell
    /// the two apart.
    /// </summary>
    [Description("HomeGarden")] Home,
    [Description("HealthPersonalCare")] HealthAndBeauty,
    [Description("PreIsbn")] PreIsbnBook,
    [Description("Apparel")] Apparel,
    [Description("OfficeProducts")] OfficeProduct,
    [Description("LawnPatio")] LawnPatio,
    /// <summary>
    /// CE and PersonalComputer both carry the Electronics label.
    /// </summary>
    [Description("Electronics")] CE,
    [Description("SingleDetailPageMisc")] SingleDetailPageMisc,
    [Description("Jewelry")] Jewelry,
    /// <summary>
    /// The singular Book label is distinct from the Books label that Books and Paperback share.
    /// </summary>
    [Description("Book")] Book_UPC,
    [Description("SportingGoods")] Sports,
    [Description("Wireless")] Wireless,
    [Description("Photo")] Photography,
    [Description("NetworkMediaPlayer")] NetworkMediaPlayer,
    [Description("Shoes")] Shoes,
    [Description("HomeGarden")] HomeImprovement,
    [Description("Electronics")] PersonalComputer,
    [Description("DigitalVideoGame")] DigitalVideoGames,
    [Description("AlcoholicBeverage")] AlcoholicBeverage,
    [Description("Lighting")] Lighting,
    [Description("AmazonCertifiedUsedVideoGame")] AmazonCertifiedUsedVideoGames,
    [Description("Speaker")] Speakers,
    [Description("MusicalInstruments")] MusicalInstruments,
    [Description("ArtSupply")] ArtandCraftSupply,
    /// <summary>
    /// CarAudioorTheater and AutomotivePartsandAccessories both carry the Automotive label.
    /// </summary>
    [Description("Automotive")] CarAudioorTheater,
    [Description("GPS")] GPSorNavigationSystem,
    [Description("Kitchen")] Kitchen,
    [Description("Furniture")] Furniture,
    [Description("Automotive")] AutomotivePartsandAccessories,
    [Description("BISS")] BISS,
    [Description("ReceiverorAmplifier")] ReceiverorAmplifier,
    [Description("PetSupplies")] PetProducts,
    [Description("Baby")] BabyProduct,
    [Description("GiftCard")] GiftCard,
    [Description("Wine")] Wine,
    [Description("HomeTheater")] HomeTheater,
    [Description("DigitalSoftware")] DigitalSoftware,
    [Description("MajorAppliance")] MajorAppliances,
    [Description("WirelessPhoneAccessory")] WirelessPhoneAccessory,
    [Description("Watches")] Watch,
    [Description("DownloadableSoftware")] DownloadableSoftware,
    [Description("DigitalMusicTrack")] DigitalMusicTrack,
    [Description("DigitalMusicAlbum")] DigitalMusicAlbum,
    [Description("Gourmet")] Gourmet,
    [Description("Collectible")] Collectibles,
    [Description("Classical")] Classical,
    [Description("AuthorityNonBuyable")] AuthorityNonBuyable,
    [Description("PCAccessory")] PCAccessory,
    [Description("Luggage")] Luggage,
    [Description("AE")] AE,
    [Description("Gift")] Gift,
    [Description("PaperCatalog")] PaperCatalog,
    [Description("EntertainmentMemorabilia")] EntertainmentMemorabilia,
    [Description("Movie")] Movie,
    [Description("TVSeriesEpisodeVideoonDemand")] TVSeriesEpisodeVideoonDemand,
    [Description("MotorCycle")] MotorCycle,
    [Description("DigitalDeviceAccessory")] DigitalDeviceAccessory,
    [Description("eBook")] eBooks,
    [Description("WirelessPlan")] WirelessPlan,
    [Description("Phone")] WirelessPhone,
    [Description("Hobby")] Hobby,
    [Description("Other")] Other,
    /// <summary>
    /// Max stays after the real categories so it equals their count; new categories go above it.
    /// </summary>
    [Description("All")] Max,
    /// <summary>
    /// Not a category: title search looks for paperbacks and hardcovers among books with it.
    /// </summary>
    [Description("Books")] Paperback,
  };
}
