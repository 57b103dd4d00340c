/*
 * Request and reply envelope for updating a device's stored weights. The payload sits under the
 * "gas-info-update" key, and ApiManager.UpdateGasInfo both sends and deserializes this type.
 */
using Newtonsoft.Json;

namespace App.Classes.DTOs
{
    public class GasInfoUpdateDTO : BaseApiDTO
    {
        public GasInfoUpdateDTO() { }

        public GasInfoUpdateDTO(GasInfoUpdate gasInfoUpdate)
        {
            this.GasInfoUpdate = gasInfoUpdate;
        }

        [JsonProperty("gas-info-update")]
        public GasInfoUpdate GasInfoUpdate { get; set; }
    }

    /// <summary>
    /// The weights are plain floats, not nullable, so unset weights are serialized as 0; dropping
    /// nulls does not remove them.
    /// </summary>
    public class GasInfoUpdate
    {
        public GasInfoUpdate() { }

        [JsonProperty("customer_code")]
        public string CustomerCode { get; set; }

        [JsonProperty("device_id")]
        public string DeviceId { get; set; }

        [JsonProperty("gas_weight")]
        public float GasWeight { get; set; }

        [JsonProperty("gas_bottle_weight")]
        public float GasBottleWeight { get; set; }

        [JsonProperty("regulator_weight")]
        public float RegulatorWeight { get; set; }
    }
}
