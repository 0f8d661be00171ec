/*
 * Response holding the Inv3 item list returned for a GetAllInvItems3Request.
 */
using MFStorageTypes.Inv;

using System.Collections.Generic;

namespace MFStorageTypes.Response.Inv
{
    public class GetAllInvItems3Response : ResponseBase
    {
        public IList<Inv3> InvItemList { get; set; }
    }
}
