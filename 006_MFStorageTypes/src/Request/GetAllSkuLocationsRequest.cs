/*
 * Request with no fields of its own; only the inherited user setting is sent.
 */
namespace MFStorageTypes.Request
{
    public class GetAllSkuLocationsRequest : RequestBase
    {

    }
}
