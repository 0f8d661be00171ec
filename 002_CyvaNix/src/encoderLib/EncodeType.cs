/*
 * Lists two encoding modes and sets their underlying values explicitly to 0 and 1.
 */
namespace encoderLib
{
    public enum EncodeType
    {
        Encode12UsedAnd4New = 0,
        Encode5UsedAnd3New = 1
    }; 
}
