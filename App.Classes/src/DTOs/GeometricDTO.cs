using Newtonsoft.Json;

namespace App.Classes.DTOs
{
    /// <summary>
    /// Latitude and longitude of a place, as "lat" and "lng".
    /// </summary>
    public class LocationDTO
    {
        public LocationDTO()
        {
        }

        [JsonProperty("lat")]
        public double Latitude { get; set; }
        /// <summary>
        /// The property keeps its spelling; the JSON key is "lng".
        /// </summary>
        [JsonProperty("lng")]
        public double Longtitude { get; set; }
    }

    public class GeometryDTO
    {
        public GeometryDTO()
        {
        }

        [JsonProperty("location")]
        public LocationDTO Location { get; set; }
    }
}
