/*
 * Request for the full Inv3 item list, with ReturnOption selecting the response shape.
 */
namespace MFStorageTypes.Request.Inv
{
    public class GetAllInvItems3Request : RequestBase
    {
        public GetInvItems3ReturnOption ReturnOption { get; set; }
    }
}
