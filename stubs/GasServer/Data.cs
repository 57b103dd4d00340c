// Stand-in for the supplier's database: the seed file's contents, changed in memory while the server runs.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace SupplierServer
{
    public sealed class Data
    {
        public List<StoreData> Stores { get; set; } = new List<StoreData>();
        public List<UserData> Users { get; set; } = new List<UserData>();
        public List<CustomerData> Customers { get; set; } = new List<CustomerData>();
        public List<DeviceData> Devices { get; set; } = new List<DeviceData>();
        public List<PlaceData> Places { get; set; } = new List<PlaceData>();
        public JObject AppConfig { get; set; } = new JObject();
        public double StoreSearchRadiusKm { get; set; } = 20;

        public static Data Load(string json)
        {
            var settings = new JsonSerializerSettings
            {
                ContractResolver = new DefaultContractResolver { NamingStrategy = new SnakeCaseNamingStrategy() },
                DateParseHandling = DateParseHandling.None
            };
            var data = JsonConvert.DeserializeObject<Data>(json, settings);
            var now = DateTime.Now;
            foreach (var d in data.Devices)
            {
                d.Time = d.LastUpdateTime ?? now.AddMinutes(-(d.AgeMin ?? 0));
            }
            foreach (var c in data.Customers)
            {
                if (c.LastUsed != null)
                {
                    c.LastUsed.Date = now.Date.AddDays(-c.LastUsed.LastUsedDaysAgo);
                }
            }
            return data;
        }
    }

    public sealed class StoreData
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string PhoneNumber { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public sealed class UserData
    {
        public string UserName { get; set; }
        public string Pwd { get; set; }
        public string UserCode { get; set; }
        public string PhoneNumber { get; set; }
        public string StoreCode { get; set; }
    }

    public sealed class CustomerData
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string PhoneNumber1 { get; set; }
        public string PhoneNumber2 { get; set; }
        public string PhoneNumber3 { get; set; }
        public string PhoneNumber4 { get; set; }
        public string TaxCode { get; set; }
        public string StoreCode { get; set; }
        public LastUsedData LastUsed { get; set; }
        public List<JObject> History { get; set; } = new List<JObject>();

        public string[] Phones => new[] { PhoneNumber1, PhoneNumber2, PhoneNumber3, PhoneNumber4 };
    }

    public sealed class LastUsedData
    {
        public string GasName { get; set; }
        public string GasCode { get; set; }
        public string GasBottleName { get; set; }
        public string GasBottleCode { get; set; }
        public float GasWeight { get; set; }
        public float GasBottleWeight { get; set; }
        public float RegulatorWeight { get; set; }
        public int LastUsedDaysAgo { get; set; }
        [JsonIgnore]
        public DateTime Date { get; set; }
    }

    // A sensor: the gross weight on its scale (gas + cylinder + regulator), temperature and leakage.
    public sealed class DeviceData
    {
        public string DeviceId { get; set; }
        public string CustomerCode { get; set; }
        public float GrossWeight { get; set; }
        public float Temperature { get; set; }
        public float GasLeakage { get; set; }
        public double? AgeMin { get; set; }
        public DateTime? LastUpdateTime { get; set; }
        [JsonIgnore]
        public DateTime Time { get; set; }
    }

    public sealed class PlaceData
    {
        public string PlaceId { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public double Lat { get; set; }
        public double Lng { get; set; }
    }
}
