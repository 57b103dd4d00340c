/*
 * Requests a customer's purchase history sync by customer code and reads back a list of HistoryDTO
 * records under customer-history-sync, each with an invoice date, goods code and name, and
 * quantity.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using App.Classes.Managers;

namespace App.Classes.DTOs
{
    public class CustomerHistorySyncDTO
    {
        public CustomerHistorySyncDTO()
        {
        }

        [JsonProperty("customer_code")]
        public string customerCode { get; set; }


        [JsonProperty("customer_history")]
        public List<HistoryDTO> customerHistory { get; set; }
    }

    public class CustomerHistoryDTO : BaseApiDTO
    {
        public CustomerHistoryDTO()
        {

        }

        public CustomerHistoryDTO(string customerCode)
        {
            customerHistorySyncDTO = new CustomerHistorySyncDTO();
            this.customerHistorySyncDTO.customerCode = customerCode;
        }

        [JsonProperty("customer-history-sync")]
        public CustomerHistorySyncDTO customerHistorySyncDTO { get; set; }
    }

    public class HistoryDTO
    {
        /// <summary>
        /// Starts with a preset date, goods code, name and a quantity of 1. When Json.NET
        /// deserializes a record, it calls this constructor and then overwrites only the fields
        /// present in the JSON, so a missing field keeps its preset.
        /// </summary>
        public HistoryDTO()
        {
            this.invoiceDate = "2017-12-22";
            this.goodsCode = "GMAGICFLAMEXANH12KG_VANNGANG";
            this.goodName = "Gas Magic Flame xanh 12kg van ngang";
            this.goodsQuantity = 1;
        }

        /// <summary>
        /// Kept as a string; PurchaseHistoryDataCellViewModel shows it unchanged.
        /// </summary>
        [JsonProperty("invoice_date")]
        public string invoiceDate { get; set; }

        [JsonProperty("goods_code")]
        public string goodsCode { get; set; }

        [JsonProperty("goods_name")]
        public string goodName { get; set; }

        [JsonProperty("goods_quantity")]
        public int goodsQuantity { get; set; }
    }
}
