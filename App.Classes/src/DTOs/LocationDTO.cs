/*
 * Maps a place-search reply: PlaceResultsDTO holds a results list, and each PlaceDTO carries the
 * formatted address, name, ids, icon and geometry with its coordinates. AddressCellViewModel shows
 * FormattedAddress, falling back to Name.
 */
using System.Collections.Generic;
using App.Classes.Managers;
using Newtonsoft.Json;

namespace App.Classes.DTOs
{
    public class PlaceDTO  
    {
        public PlaceDTO()
        {
        }

        [JsonProperty("formatted_address")]
        public string FormattedAddress { get; set; }
        [JsonProperty("geometry")]
        public GeometryDTO Geometry { get; set; }
        [JsonProperty("icon")]
        public string Icon { get; set; }
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("place_id")]
        public string PlaceId { get; set; }
        [JsonProperty("reference")]
        public string Reference { get; set; }
    }
    public class PlaceResultsDTO
    {
        public PlaceResultsDTO()
        {
        }

        /// <summary>
        /// Null when the reply has no results key.
        /// </summary>
        [JsonProperty("results")]
        public List<PlaceDTO> Results { get; set; }
    }
}
