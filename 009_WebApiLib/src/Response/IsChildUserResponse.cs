/*
 * Response that UserWebService.IdentifyUser maps into a UserIdentityResult.
 */
namespace WebApiLib.Response
{
    public class IsChildUserResponse : ResponseBase
    {
        public bool IsChildUser { get; set; }
        public string ParentUsername { get; set; }
        public string MessagingChannelSufix { get; set; }
    }
}
