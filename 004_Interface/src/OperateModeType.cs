/*
 * Two run modes with fixed values: Local is 0, Live is 1.
 */
namespace Interface
{
  public enum OperateModeType
  {
    Local = 0,
    Live = 1,
  }
}
