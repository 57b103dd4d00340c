/*
 * Sends a Firebase token with the phone id and an optional device id under firebase-token; the
 * constructor leaves ActiveToken unset.
 */
using Newtonsoft.Json;
using App.Classes.Managers;

namespace App.Classes.DTOs
{
	public class FirebaseTokenDTO: BaseApiDTO
	{

		public FirebaseTokenDTO( )
		{
		}


		/// <summary>
		/// No session id is set; the token, phone id and device id go inside the nested
		/// FireBaseToken.
		/// </summary>
		public FirebaseTokenDTO(string token,string phoneId,string deviceId = null)
		{
			firebaseToken = new FireBaseToken();
			this.firebaseToken.Token = token;
			this.firebaseToken.PhoneId = phoneId;
			this.firebaseToken.DeviceId = deviceId;
		}
		[JsonProperty("firebase-token")]
		public FireBaseToken firebaseToken  { get; set; }

	}


	public class FireBaseToken
	{
		public FireBaseToken()
		{
		}

        [JsonProperty("active_token")]
        public string ActiveToken { get; set;}

		[JsonProperty("token")]
		public string Token { get; set; }

		[JsonProperty("phone_id")]
		public string PhoneId { get; set; }

		[JsonProperty("device_id")]
		public string DeviceId { get; set; }
	}

}
