/*
 * Mutable pair of int coordinates; the default value is (0, 0).
 */
namespace Interface
{
  public struct PriceCellLocation
  {
    public int x;
    public int y;
  }
}
