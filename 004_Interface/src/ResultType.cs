/*
 * Three result kinds; 0 is ISBN, so an unset value reads as ISBN.
 */
namespace Interface
{
  public enum ResultType
  {
    ISBN = 0,
    Title = 1,
    None = 2
  }
}
