namespace Interface
{
  /// <summary>
  /// NotCheckYet is the default 0, so fresh values read as not yet checked.
  /// </summary>
  public enum RestrictionType
  {
    NotCheckYet = 0,
    Unknown = 1,
    Allow = 2,
    Restricted = 3,
    // Kinds of restriction the app's screens tell apart.
    Both = 4,
    BrandSpecial = 5,
    Manual = 6,
    SpecialBuy = 7,
    RISKY = 8,
    AlwaysRestricted = 9
  }
}
