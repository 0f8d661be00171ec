/*
 * Barcode kinds a config data file can carry; DataFiles uses ISBN10 when none is given.
 */
namespace CyvaNix.PELNELIN;

#region

internal enum BarcodeTypeEnum
{
    ISBN10 = 1,
    ISBN13 = 2,
    UPC = 3
}

#endregion
