/*
 * Kinds of add-on button, with Unknown for none of the others.
 */
namespace AmazonPriceChecker_mono.Utils
{
    public enum AddonButtonType
    {
        B_978,
        DecimalPoint,
        B_ABC,
        Unknown
    }
}
