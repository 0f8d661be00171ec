/*
 * Four lookup modes with fixed values 0 to 3, each carrying a display label in a
 * DescriptionAttribute.
 */
using System.ComponentModel;

namespace Interface
{
  public enum OperationModeType
  {
    [Description("DB (Database Only)")]
    DB = 0,
    [Description("NF (Database + Live on Not Found)")]
    NF = 1,
    [Description("MR (Database + Live on Not Found or Accept)")]
    MR = 2,
    [Description("LV (Live Only)")]
    LV = 3,
  }
}
