/*
 * Json.NET mapping for a distance reply. It has top-level lists of origin and destination
 * addresses, an overall status string, and rows whose elements each carry a distance, a duration
 * and their own status.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace App.Classes.DTOs
{
    public class DistanceDTO
    {
        public DistanceDTO() { }

        [JsonProperty("origin_addresses")]
        public List<string> OriginAddresses { get; set; }

        [JsonProperty("destination_addresses")]
        public List<string> DestinationAddresses { get; set; }

        [JsonProperty("rows")]
        public List<DistanceRowDTO> Rows { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }
    }

    public class DistanceRowDTO
    {
        public DistanceRowDTO() { }

        [JsonProperty("elements")]
        public List<DistanceElementDTO> elements { get; set; }
    }

    /// <summary>
    /// Each element has its own status, so one entry can fail while the top-level status reports
    /// success. Check both before reading Distance or Duration, which stay null when the JSON omits
    /// them.
    /// </summary>
    public class DistanceElementDTO
    {
        public DistanceElementDTO() { }

        [JsonProperty("distance")]
        public DistanceElement Distance { get; set; }

        [JsonProperty("duration")]
        public DurationElement Duration { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }
    }

    /// <summary>
    /// value is a plain number and text is a ready-made label. Both are read separately from the
    /// JSON, and nothing here keeps them consistent.
    /// </summary>
    public class DurationElement 
    {
        public DurationElement() { }

        [JsonProperty("value")]
        public double value { get; set; }

        [JsonProperty("text")]
        public string text { get; set; }
    }

    /// <summary>
    /// Same layout as DurationElement: numeric value and text label are independent fields.
    /// </summary>
    public class DistanceElement
    {
        public DistanceElement() { }

        [JsonProperty("value")]
        public double value { get; set; }

        [JsonProperty("text")]
        public string text { get; set; }
    }
}
