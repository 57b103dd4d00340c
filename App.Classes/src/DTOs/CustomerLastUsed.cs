/*
 * Asks for and returns what a customer last used: the request sets only the customer code, and the
 * reply fills the gas, bottle and regulator names, codes and weights along with the last used
 * date, all nested under customer-last-used.
 */
using System;
using Newtonsoft.Json;
using App.Classes.Managers;

namespace App.Classes.DTOs
{
    public class CustomerLastUsed
    {
        public CustomerLastUsed()
        {
        }

        public CustomerLastUsed(string customerCode)
        {
            this.CustomerCode = customerCode;           
        }

        [JsonProperty("customer_code")]
        public string CustomerCode { get; set; }

        [JsonProperty("gas_name")]
        public string GasName { get; set; }

        [JsonProperty("gas_code")]
        public string GasCode { get; set; }

        [JsonProperty("gas_bottle_name")]
        public string GasBottleName { get; set; }

        [JsonProperty("gas_bottle_code")]
        public string GasBottleCode { get; set; }

		[JsonProperty("gas_weight")]
		public float GasWeight { get; set; }

		[JsonProperty("gas_bottle_weight")]
		public float GasBottleWeight { get; set; }

		[JsonProperty("regulator_weight")]
		public float GasRegulatorWeight { get; set; }

		/// <summary>
		/// Filled from the reply; DateTime.MinValue until then.
		/// </summary>
		[JsonProperty("last_used_date")]
		public DateTime LastUsedDate { get; set; }
    }

    public class CustomerLastUsedDTO : BaseApiDTO
    {
        public CustomerLastUsedDTO()
        {
        }

        /// <summary>
        /// Sets no session id; only the base constructor's version and client fields travel with
        /// the customer code.
        /// </summary>
        public CustomerLastUsedDTO(string customerCode)
        {
            this.CustomerLastUsed = new CustomerLastUsed(customerCode);
        }

        [JsonProperty("customer-last-used")]
        public CustomerLastUsed CustomerLastUsed { get; set; }
    }
}
