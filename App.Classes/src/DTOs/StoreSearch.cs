using Newtonsoft.Json;

namespace App.Classes.DTOs
{
    public class StoreSearch : BaseApiDTO
    {
        public StoreSearch() { }

        public StoreSearch(double longtitude, double latitude)
        {
            this.StoreSearchDTO = new StoreSearchDTO(longtitude, latitude);
        }

        [JsonProperty("store-search")]
        public StoreSearchDTO StoreSearchDTO { get; set; }
    }
}
