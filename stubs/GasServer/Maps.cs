// Stand-in for the Google geocoding and distance matrix web services, answered from the data's places and stores.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace SupplierServer
{
    public static class Maps
    {
        /// <summary>
        /// Addresses are matched only as folded substrings of the seed places and stores, while
        /// Google's geocoding service resolves any real address, so an address outside the seed
        /// data gives ZERO_RESULTS here.
        /// </summary>
        public static JObject Geocode(Data data, string address)
        {
            var q = Fold(address);
            // Closest in length first, so an exact address comes before the places that contain it.
            var places = data.Places.Concat(data.Stores.Select(st => new PlaceData
            {
                PlaceId = st.Code, Name = st.Name, Address = st.Address, Lat = st.Latitude, Lng = st.Longitude
            }));
            var results = q.Length == 0 ? new List<PlaceData>() : places
                .Where(p => Fold(p.Address).Contains(q) || q.Contains(Fold(p.Address)) || Fold(p.Name).Contains(q))
                .OrderBy(p => Math.Abs(Fold(p.Address).Length - q.Length))
                .ToList();
            return new JObject
            {
                ["results"] = new JArray(results.Select(p => new JObject
                {
                    ["formatted_address"] = p.Address,
                    ["name"] = p.Name,
                    ["place_id"] = p.PlaceId,
                    ["geometry"] = new JObject { ["location"] = new JObject { ["lat"] = p.Lat, ["lng"] = p.Lng } }
                })),
                ["status"] = q.Length == 0 ? "INVALID_REQUEST" : results.Count > 0 ? "OK" : "ZERO_RESULTS"
            };
        }

        /// <summary>
        /// Google's distance matrix gives distance and travel time along routes and geocodes
        /// address entries. Here the distance is the straight great-circle line, and any entry that
        /// is not "LAT,LNG" gives a NOT_FOUND element.
        /// </summary>
        public static JObject DistanceMatrix(string origins, string destinations)
        {
            var from = Points(origins);
            var to = Points(destinations);
            var rows = new JArray(from.Select(o => new JObject
            {
                ["elements"] = new JArray(to.Select(d => o == null || d == null
                    ? new JObject { ["status"] = "NOT_FOUND" }
                    : Element(Haversine(o[0], o[1], d[0], d[1]))))
            }));
            return new JObject
            {
                ["origin_addresses"] = new JArray(Entries(origins)),
                ["destination_addresses"] = new JArray(Entries(destinations)),
                ["rows"] = rows,
                ["status"] = from.Count == 0 || to.Count == 0 ? "INVALID_REQUEST" : "OK"
            };
        }

        static JObject Element(double metres)
        {
            // Travel time at an assumed 30 km/h through town.
            var seconds = Math.Round(metres / (30000.0 / 3600));
            var minutes = Math.Max(1, (int)Math.Round(seconds / 60));
            return new JObject
            {
                ["distance"] = new JObject { ["value"] = Math.Round(metres), ["text"] = DistanceText(metres) },
                ["duration"] = new JObject { ["value"] = seconds, ["text"] = minutes + (minutes == 1 ? " min" : " mins") },
                ["status"] = "OK"
            };
        }

        public static string DistanceText(double metres)
        {
            return metres < 1000
                ? Math.Round(metres).ToString(CultureInfo.InvariantCulture) + " m"
                : (metres / 1000).ToString("0.#", CultureInfo.InvariantCulture) + " km";
        }

        public static double Haversine(double lat1, double lng1, double lat2, double lng2)
        {
            const double R = 6371000;
            double rad = Math.PI / 180;
            double dLat = (lat2 - lat1) * rad, dLng = (lng2 - lng1) * rad;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(lat1 * rad) * Math.Cos(lat2 * rad) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
            return 2 * R * Math.Asin(Math.Min(1, Math.Sqrt(a)));
        }

        static string[] Entries(string list)
        {
            return (list ?? "").Split('|').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
        }

        // Each "LAT,LNG" entry as a pair, or null when it is not one.
        static List<double[]> Points(string list)
        {
            return Entries(list).Select(e =>
            {
                var parts = e.Split(',');
                return parts.Length == 2
                    && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
                    && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lng)
                    ? new[] { lat, lng } : null;
            }).ToList();
        }

        // Lower case without accents (đ as d), punctuation as single spaces.
        static string Fold(string s)
        {
            var sb = new StringBuilder();
            foreach (var ch in (s ?? "").Replace('đ', 'd').Replace('Đ', 'D').Normalize(NormalizationForm.FormD))
            {
                if (CharUnicodeInfo.GetUnicodeCategory(ch) == UnicodeCategory.NonSpacingMark)
                {
                    continue;
                }
                var c = char.IsLetterOrDigit(ch) ? char.ToLowerInvariant(ch) : ' ';
                if (c != ' ' || (sb.Length > 0 && sb[sb.Length - 1] != ' '))
                {
                    sb.Append(c);
                }
            }
            return sb.ToString().Trim();
        }
    }
}
