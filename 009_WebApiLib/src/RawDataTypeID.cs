/*
 * Kinds of raw data, with None as the zero default.
 */
namespace WebApiLib
{
    public enum RawDataTypeID
    {
        None,
        Settings,
        SalesRank,
        ProfitTriggers,
        CustomAction,
        DisplaySettings,
        Audio,
        Other,
    }
}
