/*
 * Account kinds. None is the default, and IdentifyUser sets ParentUser or ChildUser.
 */
namespace WebApiLib
{
    public enum UserIdentity
    {
        None,
        ParentUser,
        ChildUser,
    }
}
