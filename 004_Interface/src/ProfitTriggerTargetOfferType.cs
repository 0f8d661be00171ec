/*
 * Nine offer kinds a profit trigger can target, values 0 to 8. Unknown is 0 and so the default,
 * and its label, Review, differs from its name.
 */
using System.ComponentModel;

namespace Interface
{
  public enum ProfitTriggerTargetOfferType
  {
    [Description("Review")]
    Unknown = 0,
    [Description("used BB")]
    IsUsedBb = 1,
    [Description("new BB")]
    IsNewBb = 2,
    [Description("Amazon")]
    IsAmazon = 3,
    [Description("used offer")]
    IsUsedOffer = 4,
    [Description("new offer")]
    IsNewOffer = 5,
    [Description("FBA")]
    IsFBA = 6,
    [Description("list price")]
    ListPrice = 7,
    [Description("buy box")]
    BuyBox = 8
  }
}
