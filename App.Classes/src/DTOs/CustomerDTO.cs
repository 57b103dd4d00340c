/*
 * Describes customers and the phone-number search. CustomerSearchDTO sends a session id and phone
 * number under customer-search, and the reply returns matching Customer records in the same nested
 * object's customer list. Customer.phoneNumber picks one usable number out of four slots.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using App.Classes.Managers;

namespace App.Classes.DTOs
{
    public class Customer
    {
        public Customer()
        {
        }

        [JsonProperty("device_id")]
        public string deviceId { get; set; }

        [JsonProperty("code")]
        public string code { get; set; }

        [JsonProperty("name")]
        public string name { get; set; }

        [JsonProperty("address")]
        public string address { get; set; }

        [JsonProperty("phone_number1")]
        public string phoneNumber1 { get; set; }

        [JsonProperty("phone_number2")]
        public string phoneNumber2 { get; set; }

        [JsonProperty("phone_number3")]
        public string phoneNumber3 { get; set; }

        [JsonProperty("phone_number4")]
        public string phoneNumber4 { get; set; }

        [JsonProperty("tax_code")]
        public string taxCode { get; set; }

        [JsonProperty("last_update_time")]
        public DateTime lastUpdateTime { get; set; }

        /// <summary>
        /// Returns the first of phone numbers 1 to 4 that is neither null nor empty, or null when
        /// all are; e.g. 1 empty, 2 null and 3 set gives number 3.
        /// </summary>
        public string phoneNumber() {
            if (!string.IsNullOrEmpty(phoneNumber1))
            {
                return phoneNumber1;
            }
            else if (!string.IsNullOrEmpty(phoneNumber2))
            {
                return phoneNumber2;
            }
            else if (!string.IsNullOrEmpty(phoneNumber3))
            {
                return phoneNumber3;
            }
            else if (!string.IsNullOrEmpty(phoneNumber4))
            {
                return phoneNumber4;
            }
            return null;
        }
    }

    public class CustomerSearchDTO : BaseApiDTO
    {
        /// <summary>
        /// Leaves customerSearchResult null until JSON fills it.
        /// </summary>
        public CustomerSearchDTO()
        {

        }

        public CustomerSearchDTO(string _sessionId, string _phoneNumber)
        {
            this.sessionID = _sessionId;
            customerSearchResult = new CustomerSearchResult();
            // The session id goes on the envelope and the phone number inside the payload.
            this.customerSearchResult.phoneNumber = _phoneNumber;

        }

        [JsonProperty("customer-search")]
        public CustomerSearchResult customerSearchResult { get; set; }
    }

    public class CustomerSearchResult
    {
        public CustomerSearchResult()
        {
        }

        [JsonProperty("phone_number")]
        public string phoneNumber { get; set; }

        /// <summary>
        /// Not set by the constructor, so it is null until a reply fills it.
        /// </summary>
        [JsonProperty("customer")]
        public List<Customer> customers { get; set; }
    }
}
