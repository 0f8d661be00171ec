/*
 * Explicit start at 1 makes AllExceptTitle 2 and AsinAndSkuOnly 3; an unset value of 0 names no
 * member.
 */
namespace MFStorageTypes.Request.Inv
{
    public enum GetInvItems3ReturnOption
    {
        All = 1,
        AllExceptTitle,
        AsinAndSkuOnly
    }
}
