/*
 * Carries device registration, live gas readings and the customer list, and turns a gas reading
 * into display text and icons. RegisterDeviceDTO, GasInfoDTO and CustomerDTO each wrap a nested
 * payload under one JSON key, with a session id or active token on the base envelope. GasInfo
 * holds the weight, total weight, temperature and leakage read from a reply. Its status and icon
 * methods fetch the AppConfig that StorageManager returns on each call and compare the reading
 * with that config's band bounds. CustomerDTO requests the customers for a user code.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using App.Classes.Managers;

namespace App.Classes.DTOs
{
    public class RegisterDevice
    {
        public RegisterDevice()
        {
        }

        /// <summary>
        /// Leaves store code, user code, phone id, phone name and customer unset; callers fill them
        /// or a reply does.
        /// </summary>
        public RegisterDevice(string deviceId, string customerCode = null, string phoneNumber = null)
        {
            this.deviceId = deviceId;
            this.customerCode = customerCode;
            this.phoneNumber = phoneNumber;
        }

        [JsonProperty("device_id")]
        public string deviceId { get; set; }
        
        [JsonProperty("customer_code")]
        public string customerCode { get; set; }

        [JsonProperty("phone_number")]
        public string phoneNumber { get; set; }

        [JsonProperty("store_code")]
        public string storeCode { get; set; }

        [JsonProperty("user_code")]
        public string userCode { get; set; }

        [JsonProperty("phone_id")]
        public string phoneId { get; set; }

        [JsonProperty("phone_name")]
        public string phoneName { get; set; }

        /// <summary>
        /// Customer record returned with a registration reply; no constructor sets it.
        /// </summary>
        [JsonProperty("customer")]
        public Customer customer { get; set; }
    }

    public class RegisterDeviceDTO : BaseApiDTO
    {
        public RegisterDeviceDTO()
        {
        }

        /// <summary>
        /// Session-based overload: the session id goes on the envelope, and the optional customer
        /// code and phone number go into the payload.
        /// </summary>
        public RegisterDeviceDTO(string _sessionId, string deviceId, string customerCode = null, string phoneNumber = null)
        {
            this.sessionID = _sessionId;
            deviceRegister = new RegisterDevice(deviceId, customerCode, phoneNumber);
        }

        /// <summary>
        /// Sets no session id; it registers the device with the phone id and name and leaves
        /// customer code and phone number null.
        /// </summary>
        public RegisterDeviceDTO(string deviceId, string phoneId = null, string phoneName = null)
        {
            deviceRegister = new RegisterDevice(deviceId);
            deviceRegister.phoneId = phoneId;
            deviceRegister.phoneName = phoneName;
        }        

        [JsonProperty("device-register")]
        public RegisterDevice deviceRegister { get; set; }
    }

    public class GasInfo
    { 
        public GasInfo()
        {

        }

        /// <summary>
        /// Only the device id and customer code are set; the readings stay zero until a reply fills
        /// them.
        /// </summary>
        public GasInfo(string deviceId, string customerCode)
        {
            this.deviceId = deviceId;
            this.customerCode = customerCode;
        }

        [JsonProperty("device_id")]
        public string deviceId { get; set; }
        [JsonProperty("gas_weight")]
        public float gasWeight { get; set; }
        /// <summary>
        /// Full capacity, used as the divisor in PercentRemain; a value that truncates to 0 falls
        /// back to 12.
        /// </summary>
        [JsonProperty("gas_total_weight")]
        public float gasTotalWeight { get; set; }
        [JsonProperty("temperature")]
        public float temperature { get; set; }
        [JsonProperty("gas_leakage")]
        public float gasLeakage { get; set; }
        [JsonProperty("customer_code")]
        public string customerCode { get; set; }
        [JsonProperty("last_update_time")]
        public DateTime lastUpdateTime { get; set; }

        /// <summary>
        /// Formats PercentRemain as a percentage string; e.g. 0.25 becomes 25 followed by a percent
        /// sign.
        /// </summary>
        public string Percent() {
            return (PercentRemain() * 100).ToString() + "%";
        }
        public float PercentRemain() {
            // Divides gas weight by total weight, using 12 instead when the total's integer part
            // is 0, and rounds to 3 decimals; e.g. 6 over 24 gives 0.25, and 6 with a total of 0.5
            // divides by 12 to give 0.5.
            return (float)Math.Round(gasWeight / (((int)gasTotalWeight == 0) ? 12f : gasTotalWeight), 3);
        }
        public string Temperature()
        {
            return $"{temperature} ⁰C";
        }
        public string GasWeight()
        {
            return $"{gasWeight} kg";
        }
        public string GasLeakage()
        {
            return $"{gasLeakage}";
        }
        /// <summary>
        /// Picks one of three levels from leakage alone: below the mid start is safe, below the
        /// high start is warning, and anything else, including values above the high end, is
        /// danger; the low bounds are not read.
        /// </summary>
        public string GasLeakageStatus()
        {
            AppConfig appConfig = StorageManager.Instance.AppConfig();
            var leakageVal = gasLeakage;
            if (leakageVal < appConfig.leakageMid_s)
            {
                return ThemeManager.leakage_safe;
            }
            else if (leakageVal < appConfig.leakageHig_s)
            {
                return ThemeManager.leakage_warning;
            }
            else
            {
                return ThemeManager.leakage_danger;
            }
        }
        /// <summary>
        /// Maps leakage to one of twelve icons: each of the three levels from GasLeakageStatus is
        /// cut into four equal steps, so icons 1 to 4 are safe, 5 to 8 warning and 9 to 12 danger.
        /// Values below the low start still give icon 1.
        /// </summary>
        public string GasLeakageImage()
        {
            AppConfig appConfig = StorageManager.Instance.AppConfig();
            var leakageVal = gasLeakage;
            if (leakageVal < appConfig.leakageMid_s)
            {
                // Steps are a quarter of the low start to mid start span, counted from low start.
                var delta = (appConfig.leakageMid_s - appConfig.leakageLow_s) / 4;
                if(leakageVal < appConfig.leakageLow_s + delta)
                {
                    return ThemeManager.Ic_Rorigas_1;
                }
                else if (leakageVal < appConfig.leakageLow_s + delta * 2)
                {
                    return ThemeManager.Ic_Rorigas_2;
                }
                else if (leakageVal < appConfig.leakageLow_s + delta * 3)
                {
                    return ThemeManager.Ic_Rorigas_3;
                }
                else
                {
                    return ThemeManager.Ic_Rorigas_4;
                }
            }
            else if (leakageVal < appConfig.leakageHig_s)
            {
                // Steps are a quarter of the mid start to high start span, counted from mid start;
                // e.g. mid 100, high 200 gives 25-unit steps.
                var delta = (appConfig.leakageHig_s - appConfig.leakageMid_s) / 4;
                if (leakageVal < appConfig.leakageMid_s + delta)
                {
                    return ThemeManager.Ic_Rorigas_5;
                }
                else if (leakageVal < appConfig.leakageMid_s + delta * 2)
                {
                    return ThemeManager.Ic_Rorigas_6;
                }
                else if (leakageVal < appConfig.leakageMid_s + delta * 3)
                {
                    return ThemeManager.Ic_Rorigas_7;
                }
                else
                {
                    return ThemeManager.Ic_Rorigas_8;
                }
            }
            else
            {
                // Steps are a quarter of the high start to high end span; e.g. a high start of 200
                // and an end of 400 give 50-unit steps, so 260 lands on icon 10, and anything from
                // 350 up, even past the end, lands on icon 12.
                var delta = (appConfig.leakageHig_e - appConfig.leakageHig_s) / 4;
                if (leakageVal < appConfig.leakageHig_s + delta)
                {
                    return ThemeManager.Ic_Rorigas_9;
                }
                else if (leakageVal < appConfig.leakageHig_s + delta * 2)
                {
                    return ThemeManager.Ic_Rorigas_10;
                }
                else if (leakageVal < appConfig.leakageHig_s + delta * 3)
                {
                    return ThemeManager.Ic_Rorigas_11;
                }
                else
                {
                    return ThemeManager.Ic_Rorigas_12;
                }
            }
        }
        /// <summary>
        /// Uses only the mid band: below its start gives the low icon, above its end the high icon,
        /// and the bounds themselves count as medium.
        /// </summary>
        public string TemperatureImage()
        {
            AppConfig appConfig = StorageManager.Instance.AppConfig();
            if (temperature < appConfig.tempMid_s)
            {
                return ThemeManager.Ic_Nhietke_Low;
            }
            else if (temperature > appConfig.tempMid_e)
            {
                return ThemeManager.Ic_Nhietke_High;
            }
            else
            {
                return ThemeManager.Ic_Nhietke_Medium;
            }
        }
        /// <summary>
        /// Depends only on its argument, a fraction such as PercentRemain returns. Scaled to
        /// percent, it is cut into 8-point bands, so 0.25 gives 25, which is below 32 and picks
        /// Ic_Gas_3, while 88 or more picks Ic_Gas_11. The default of 0 gives Ic_Gas_0.
        /// </summary>
        public string GasWeightImage(float per = 0.0f)
        {
            var percent = per * 100;
            var deltaPer = 8;
            if (percent < deltaPer)
            {
                return ThemeManager.Ic_Gas_0;
            }
            else if (percent < deltaPer * 2)
            {
                return ThemeManager.Ic_Gas_1;
            }
            else if (percent < deltaPer * 3)
            {
                return ThemeManager.Ic_Gas_2;
            }
            else if (percent < deltaPer * 4)
            {
                return ThemeManager.Ic_Gas_3;
            }
            else if (percent < deltaPer * 5)
            {
                return ThemeManager.Ic_Gas_4;
            }
            else if (percent < deltaPer * 6)
            {
                return ThemeManager.Ic_Gas_5;
            }
            else if (percent < deltaPer * 7)
            {
                return ThemeManager.Ic_Gas_6;
            }
            else if (percent < deltaPer * 8)
            {
                return ThemeManager.Ic_Gas_7;
            }
            else if (percent < deltaPer * 9)
            {
                return ThemeManager.Ic_Gas_8;
            }
            else if (percent < deltaPer * 10)
            {
                return ThemeManager.Ic_Gas_9;
            }
            else if (percent < deltaPer * 11)
            {
                return ThemeManager.Ic_Gas_10;
            }
            else
            {
                return ThemeManager.Ic_Gas_11;
            }
        }

    }

    public class GasInfoDTO : BaseApiDTO
    {
        public GasInfoDTO()
        {

        }

        /// <summary>
        /// The active token is sent as the envelope's session id, with the device id and customer
        /// code in the payload.
        /// </summary>
        public GasInfoDTO(string activeToken, string deviceId, string customerCode)
        {
            this.sessionID = activeToken;
            gasInfo = new GasInfo(deviceId, customerCode);
        }

        [JsonProperty("device-info")]
        public GasInfo gasInfo { get; set; }
    }

    public class CustomerListResult
    {
        public CustomerListResult()
        {
        }

        [JsonProperty("user_code")]
        public string userCode { get; set; }

        /// <summary>
        /// Customers returned for the user code; null on a freshly built request.
        /// </summary>
        [JsonProperty("customer")]
        public List<Customer> Customer { get; set; }
    }

    public class CustomerDTO : BaseApiDTO
    {
        public CustomerDTO()
        {

        }
        /// <summary>
        /// Sends the session id and the user code whose customers are wanted.
        /// </summary>
        public CustomerDTO(string _sessionId, string _userCode)
        {
            this.sessionID = _sessionId;
            CustomerListResult = new CustomerListResult();
            this.CustomerListResult.userCode = _userCode;
        }

        [JsonProperty("customer-list")]
        public CustomerListResult CustomerListResult { get; set; }
    }
}
