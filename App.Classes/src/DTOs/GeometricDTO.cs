/*
 * Reads a coordinate pair nested as geometry, then location, with the lat and lng keys mapped to
 * Latitude and Longitude.
 */
using Newtonsoft.Json;

namespace App.Classes.DTOs
{
    public class LocationDTO
    {
        public LocationDTO()
        {
        }

        [JsonProperty("lat")]
        public double Latitude { get; set; }
        [JsonProperty("lng")]
        public double Longitude { get; set; }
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
