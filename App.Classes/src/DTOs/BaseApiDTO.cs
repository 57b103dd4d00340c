/*
 * Common envelope for the API DTOs: the constructor stamps the API version, client id and client
 * version from ApiManager, and replies fill responseCode and responseMsg.
 */
using Newtonsoft.Json;
using App.Classes.Managers;

namespace App.Classes.DTOs
{
    public class BaseApiDTO
    {
        public BaseApiDTO()
        {
            
            version = ApiManager.APIVersion;
            // The admin application sends ApiManager.APIAppId; otherwise the customer app id is
            // used.
            client = Global.Instance.IsAdminApplication() ? ApiManager.APIAppId : ApiManager.APIAppIdCustomer;
            clientVersion = ApiManager.APIClientVersion;
        }

        [JsonProperty("version")]
        public string version { get; set; }
        [JsonProperty("responseCode")]
        public int responseCode { get; set; }
        [JsonProperty("responseMsg")]
        public string responseMsg { get; set; }
        [JsonProperty("client")]
        public string client { get; set; }
        [JsonProperty("clientVersion")]
        public string clientVersion { get; set; }
        [JsonProperty("sessionID")]
        public string sessionID { get; set; }
    }
}
