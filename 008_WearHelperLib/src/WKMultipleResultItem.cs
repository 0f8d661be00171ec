/*
 * Describes one candidate product for when a lookup returns several matches, each instance getting
 * a fresh Guid ID; IncomingMessageType numbers three payload kinds.
 */
using System;

namespace WearHelperLib
{

	public enum IncomingMessageType { ProductData = 0, MultipleResult = 1, TitleResult = 2 }

	public class WKMultipleResultItem
	{
		public Guid ID { get; set; } = Guid.NewGuid();

		public string FullTitle { get; set; }
		public string SalesRank { get; set; }
		public string Category { get; set; }
		public string ASIN { get; set; }
		public string ImageUrl { get; set; }
		public int SalesCount { get; set; }
		public string Weight { get; set; }
		public string LowPrice { get; set; }
	}
}
