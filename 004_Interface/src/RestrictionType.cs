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
    Restricted = 3
  }
}
