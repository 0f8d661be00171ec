namespace Interface
{
  /// <summary>
  /// Zxing is 0 and therefore the default scanner.
  /// </summary>
  public enum ScannerTypeEnum
  {
    Zxing = 0,
    Redlaser = 1,
    // No camera scanner: barcodes are typed or come from a hardware scanner.
    UnAbile = 2
  }
}
