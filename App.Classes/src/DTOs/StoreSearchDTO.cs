/*
 * Sends a coordinate pair to search for stores and reads back a store list under the store key; no
 * session id is set.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using App.Classes.Managers;

namespace App.Classes.DTOs
{
    public class StoreSearchDTO : BaseApiDTO
    {
        public StoreSearchDTO()
        {
        }

        /// <summary>
        /// Takes longitude first, then latitude.
        /// </summary>
        public StoreSearchDTO(double longitude, double latitude)
        {
            this.Longitude = longitude;
            this.Latitude = latitude;
        }

        [JsonProperty("longitude")]
        public double Longitude { get; set; }
        [JsonProperty("latitude")]
        public double Latitude { get; set; }

        [JsonProperty("store")]
        public List<Store> Stores { get; set; }
    }
}
