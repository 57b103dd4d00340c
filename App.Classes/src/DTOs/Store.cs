/*
 * One store as returned by a store search: code, contact details, coordinates and two distance
 * fields read from the JSON.
 */
using Newtonsoft.Json;

namespace App.Classes.DTOs
{
    public class Store
    {
        public Store() { }

        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("phone_number")]
        public string PhoneNumber { get; set; }

        [JsonProperty("address")]
        public string Address { get; set; }

        [JsonProperty("longitude")]
        public double Longitude { get; set; }

        [JsonProperty("latitude")]
        public double Latitude { get; set; }

        /// <summary>
        /// Distance is numeric while DistanceValue is a string. Both are plain JSON fields, and
        /// nothing in this class derives one from the other.
        /// </summary>
        [JsonProperty("distance")]
        public double Distance { get; set; }

        [JsonProperty("distance_value")]
        public string DistanceValue { get; set; }
    }
}
