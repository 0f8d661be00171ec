namespace Interface
{
  /// <summary>
  /// Zxing is 0 and therefore the default scanner.
  /// </summary>
  public enum ScannerTypeEnum
  {
    Zxing = 0,
    Redlaser = 1
  }
}
