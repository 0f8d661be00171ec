/*
 * Selects the used, new or all offer total, with values 0, 1 and 2.
 */
namespace Interface
{
  public enum TotalOffersNumberType
  {
    TotalUsed = 0,
    TotalNew = 1,
    TotalAll = 2
  };
}
