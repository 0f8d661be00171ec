/*
 * Defines a public contract with one method, GetLicense, which returns a license string.
 */
namespace Pricing.Interface
{
    public interface ILicense
    {
        string GetLicense();
    }
}
