/*
 * Holds server configuration and the device-unregister request. AppConfig carries start and end
 * bounds for low, mid and high gas leakage and temperature bands, plus a polling period, contact
 * numbers and a website. GasInfo in DeviceDTO reads these bounds to pick its status texts and
 * icons. UnregisterDeviceDTO sends a session id with the id of the device to remove.
 */
using System;
using Newtonsoft.Json;
using App.Classes.Managers;

namespace App.Classes.DTOs
{
    public class AppConfigDTO : BaseApiDTO
    {
        public AppConfigDTO()
        {
            appConfig = new AppConfig();
        }

        [JsonProperty("app-config")]
        public AppConfig appConfig { get; set; }
    }

    public class AppConfig
    {
        public AppConfig()
        {
        }

        /// <summary>
        /// Each band has an _s start and an _e end; GasInfo compares leakage against the low, mid
        /// and high starts and, for the top band, the high end.
        /// </summary>
        [JsonProperty("leakage_low_s")]
        public float leakageLow_s { get; set; }

        [JsonProperty("leakage_low_e")]
        public float leakageLow_e { get; set; }


        [JsonProperty("leakage_mid_s")]
        public float leakageMid_s { get; set; }

        [JsonProperty("leakage_mid_e")]
        public float leakageMid_e { get; set; }


        [JsonProperty("leakage_hig_s")]
        public float leakageHig_s { get; set; }

        [JsonProperty("leakage_hig_e")]
        public float leakageHig_e { get; set; }



        /// <summary>
        /// Only tempMid_s and tempMid_e are read by GasInfo.TemperatureImage: readings below the
        /// start show low, and readings above the end show high.
        /// </summary>
        [JsonProperty("temp_low_s")]
        public float tempLow_s { get; set; }

        [JsonProperty("temp_low_e")]
        public float tempLow_e { get; set; }


        [JsonProperty("temp_mid_s")]
        public float tempMid_s { get; set; }

        [JsonProperty("temp_mid_e")]
        public float tempMid_e { get; set; }


        [JsonProperty("temp_hig_s")]
        public float tempHig_s { get; set; }

        [JsonProperty("temp_hig_e")]
        public float tempHig_e { get; set; }



        [JsonProperty("pooling_period_m")]
        public float poolingPeriod_m { get; set; }



        [JsonProperty("phone_contact_1")]
        public string phoneContact_1 { get; set; }

        [JsonProperty("phone_contact_2")]
        public string phoneContact_2 { get; set; }

        [JsonProperty("website")]
        public string website { get; set; }

        [JsonProperty("last_update_time")]
        public DateTime lastUpdateTime { get; set; }
    }

    public class UnregisterDeviceDTO : BaseApiDTO
    {
        public UnregisterDeviceDTO()
        {
        }

        /// <summary>
        /// Puts the session id on the base envelope and the device id inside the nested payload.
        /// </summary>
        public UnregisterDeviceDTO(string _sessionId, string deviceId)
        {
            this.sessionID = _sessionId;
            this.deviceUnregister = new UnregisterDevice(deviceId);
        }

        [JsonProperty("device-unregister")]
        public UnregisterDevice deviceUnregister { get; set; }
    }

    public class UnregisterDevice
    {
        public UnregisterDevice()
        {
        }

        public UnregisterDevice(string deviceId)
        {
            this.deviceId = deviceId;
        }

        [JsonProperty("device_id")]
        public string deviceId { get; set; }
    }
}
