/*
 * Builds the activation request and reads its reply: ActiveUserDTO wraps one UserActive under the
 * user-activate key, and every constructor creates that object, so it is never null after
 * construction. The login overload also stamps the device id and name from Global, while the token
 * overload sends only the active token.
 */
using Newtonsoft.Json;
using App.Classes.Managers;

namespace App.Classes.DTOs
{
    public class UserActive
    {
        public UserActive()
        {
        }

        [JsonProperty("user_name")]
        public string userName { get; set; }

        [JsonProperty("user_code")]
        public string userCode { get; set; }

        /// <summary>
        /// Sent as pwd; only the login constructor fills it.
        /// </summary>
        [JsonProperty("pwd")]
        public string password { get; set; }

        [JsonProperty("phone_id")]
        public string phoneId { get; set; }

        [JsonProperty("phone_name")]
        public string phoneName { get; set; }

        [JsonProperty("phone_number")]
        public string phoneNumber { get; set; }

        [JsonProperty("active_token")]
        public string activeToken { get; set; }

        [JsonProperty("store_code")]
        public string storeCode { get; set; }

        [JsonProperty("store_name")]
        public string storeName { get; set; }

        [JsonProperty("store_address")]
        public string storeAddress { get; set; }

        /// <summary>
        /// Filled from the reply; no constructor sets it, so it stays false on a new request.
        /// </summary>
        [JsonProperty("is_activated")]
        public bool isActivated { get; set; }
    }

    public class ActiveUserDTO : BaseApiDTO
    {
        public ActiveUserDTO()
        {
            userActivate = new UserActive();
        }

        /// <summary>
        /// Sends only the active token; user name and password stay null.
        /// </summary>
        public ActiveUserDTO(string activeToken)
        {
            userActivate = new UserActive();
            this.userActivate.activeToken = activeToken;
        }

        public ActiveUserDTO(string userName, string password)
        {
            userActivate = new UserActive();
            this.userActivate.userName = userName;
            this.userActivate.password = password;
            this.userActivate.phoneId = Global.Instance.DeviceId;
            this.userActivate.phoneName = Global.Instance.DeviceName;
        }

        [JsonProperty("user-activate")]
        public UserActive userActivate { get; set; }
    }
}
