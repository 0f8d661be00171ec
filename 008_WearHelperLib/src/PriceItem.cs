/*
 * Holds three prices as plain strings, with no parsing or validation.
 */
namespace WearHelperLib
{
    public class PriceItem
    {
        public string FbaPrice { get; set; }
        public string UsedPrice { get; set; }
        public string NewPrice { get; set; }
    }
}
