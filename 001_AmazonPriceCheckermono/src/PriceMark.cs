/*
 * Names three price kinds, declared in a different order from ColumnList.
 */
namespace AmazonPriceChecker_mono
{
	public enum PriceMark
	{
		Used,
		FBA,
		New
    }
}
