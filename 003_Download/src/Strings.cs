namespace Download
{
    /// <summary>
    /// The library's resource strings, by the names its classes use.
    /// </summary>
    internal static class Strings
    {
        /// <summary>Reported when a download run is stopped before it finishes.</summary>
        internal static string CancelDownload => "Download cancelled.";
    }
}
