/*
 * A plain holder for the settings of one repeat scan entry.
 */
namespace Interface
{
    public class RepeatScanItem
    {
        public bool IsScanEnabled { get; set; }
        public bool PlayVoice { get; set; }
        public bool PerformLiveScan { get; set; }
        public StaticHolder.SupportedCountry SelectedCountry { get; set; }

        public bool OpenCustomUrl { get; set; }
        public int CustomUrlIndex { get; set; }
    }
}
