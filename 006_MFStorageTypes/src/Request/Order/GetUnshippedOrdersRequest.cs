/*
 * Request for unshipped orders with no fields beyond the inherited user setting.
 */
namespace MFStorageTypes.Request.Order
{
    public class GetUnshippedOrdersRequest : RequestBase
    {
    }
}
