/*
 * Json.NET helpers shared by the API layer: compact serialization that drops null-valued
 * properties, the matching deserialization, and a date helper.
 */
using System;
using Newtonsoft.Json;

namespace App.Classes.Managers
{
    public static class ConversionHelper
    {
        public static string SerializeToJson(object obj)
        {
            return JsonConvert.SerializeObject (obj, Formatting.None, new JsonSerializerSettings() 
            { 
                NullValueHandling = NullValueHandling.Ignore 
            });
        }

        public static T DeserializeFromJson<T>(string jsonObj)
        {
            return JsonConvert.DeserializeObject<T> (jsonObj, new JsonSerializerSettings () {
                NullValueHandling = NullValueHandling.Ignore
            });
        }

        /// <summary>
        /// Changes only the Kind flag, not the clock value. 10:00 marked Utc stays 10:00 but
        /// becomes Unspecified, so later local/UTC conversions treat it differently.
        /// </summary>
        public static DateTime RemoveTimeZone(DateTime original)
        {
            return DateTime.SpecifyKind(original, DateTimeKind.Unspecified);
        }
    }
}
