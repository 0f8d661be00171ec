/*
 * Describes one trigger's JSON-mapped settings: an enabled flag, a sound number and info text. The
 * Android Color is left out of serialization.
 */
using Android.Graphics;
using Newtonsoft.Json;

namespace Interface.Models
{
    public class RootTriggerModel
    {
        [JsonProperty("Enabled")]
        public bool Enabled { get; set; }

        [JsonIgnore]
        public Color Color { get; set; }

        [JsonProperty("AudioSound")]
        public int AudioSound { get; set; }

        [JsonProperty("Info")]
        public string Info { get; set; }
    }
}
