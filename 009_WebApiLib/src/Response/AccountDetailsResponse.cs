/*
 * Server response adding the parent account name and child flag to ResponseBase.
 */
namespace WebApiLib.Response
{
    public class AccountDetailsResponse : ResponseBase
    {
        public string ParentUserName { get; set; }
        public bool IsChildUser { get; set; }
    }
}
