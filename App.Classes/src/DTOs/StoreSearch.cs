/*
 * Envelope under the "store-search" key, used both to send coordinates and to read back the store
 * list.
 */
using Newtonsoft.Json;

namespace App.Classes.DTOs
{
    public class StoreSearch : BaseApiDTO
    {
        public StoreSearch() { }

        public StoreSearch(double longitude, double latitude)
        {
            this.StoreSearchDTO = new StoreSearchDTO(longitude, latitude);
        }

        [JsonProperty("store-search")]
        public StoreSearchDTO StoreSearchDTO { get; set; }
    }
}
