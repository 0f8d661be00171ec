/*
 * Holds one product lookup result as display-ready strings: a decision and its colour, profit and
 * buyback prices with their colours, sales figures, offer and buy box prices, offer totals and the
 * title. NotFound flags a failed lookup, and PriceList starts as an empty list so callers can add
 * entries without a null check.
 */
using System;
using System.Collections.Generic;

namespace WearHelperLib
{

	[Serializable]
	public class ProductData
	{
		public const int MAX_PRICE_COUNT = 5;
		public string ID { get; set; }
		public bool IsBuyItem { get; set; }
		public string Decision { get; set; }
		public string DecisionColor { get; set; }
		public string ProfitPrice { get; set; }
		public string ProfitColor { get; set; }
		public string BuybackPrice { get; set; }
		public string BuybackColor { get; set; }
		public string SalesScore { get; set; }
		public string AvgSalesRank { get; set; }
		public string LowestOffer { get; set; }
		public string BuyboxOffer { get; set; }
		public string Title { get; set; }
		public bool NotFound { get; set; }
		public string BBNew { get; set; }
		public string BBUsed { get; set; }
		public string AmazonPrice { get; set; }
		public string TotalFba { get; set; }
		public string TotalUsed { get; set; }
		public string TotalNew { get; set; }
		public List<PriceItem> PriceList { get; set; } = new List<PriceItem>();
	}

}
