// Stand-in for the supplier's client-gate: each request object of the app's DTOs answered from the data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace SupplierServer
{
    public sealed class ClientGate
    {
        sealed class Session
        {
            public UserData User;
            public string PhoneId;
            public string PhoneName;
            public string FirebaseToken;
        }

        sealed class Refusal : Exception
        {
            public readonly int Code;
            public Refusal(int code, string message) : base(message) { Code = code; }
        }

        public static readonly string[] Kinds =
        {
            "user-activate", "customer-search", "customer-list", "device-register", "device-unregister", "device-info",
            "customer-last-used", "customer-history-sync", "gas-info-update", "app-config", "store-search", "firebase-token"
        };

        readonly Data _data;
        readonly DateTime _started = DateTime.Now;
        readonly Dictionary<string, Session> _sessions = new Dictionary<string, Session>();
        readonly Dictionary<string, string> _firebaseTokens = new Dictionary<string, string>();
        readonly object _lock = new object();

        public ClientGate(Data data)
        {
            _data = data;
        }

        public string FirebaseTokenFor(string phoneIdOrActiveToken)
        {
            lock (_lock)
            {
                if (_sessions.TryGetValue(phoneIdOrActiveToken ?? "", out var s))
                {
                    return s.FirebaseToken;
                }
                return _firebaseTokens.TryGetValue(phoneIdOrActiveToken ?? "", out var t) ? t : null;
            }
        }

        // Answers a parsed envelope; null when it holds no single known request object (HTTP 400).
        public JObject Answer(JObject request)
        {
            var kinds = Kinds.Where(k => request[k] is JObject).ToList();
            if (kinds.Count != 1)
            {
                return null;
            }
            var kind = kinds[0];
            var body = (JObject)request[kind].DeepClone();
            var session = Str(request, "sessionID");
            int code = 200;
            string message = "Thành công";
            lock (_lock)
            {
                try
                {
                    message = Handle(kind, session, body) ?? message;
                }
                catch (Refusal r)
                {
                    code = r.Code;
                    message = r.Message;
                    body = (JObject)request[kind].DeepClone();
                }
            }
            return new JObject
            {
                ["version"] = request["version"],
                ["responseCode"] = code,
                ["responseMsg"] = message,
                ["client"] = request["client"],
                ["clientVersion"] = request["clientVersion"],
                ["sessionID"] = request["sessionID"],
                [kind] = body
            };
        }

        string Handle(string kind, string session, JObject body)
        {
            switch (kind)
            {
                case "user-activate": return UserActivate(body);
                case "customer-search": return CustomerSearch(SessionOf(session), body);
                case "customer-list": return CustomerList(SessionOf(session), body);
                case "device-register": return DeviceRegister(session, body);
                case "device-unregister": return DeviceUnregister(SessionOf(session), body);
                case "device-info": return DeviceInfo(SessionOf(session), body);
                case "customer-last-used": return CustomerLastUsed(body);
                case "customer-history-sync": return CustomerHistory(body);
                case "gas-info-update": return GasInfoUpdate(body);
                case "app-config": return AppConfig(body);
                case "store-search": return StoreSearch(body);
                default: return FirebaseToken(body);
            }
        }

        string UserActivate(JObject body)
        {
            var name = Str(body, "user_name");
            var active = Str(body, "active_token");
            if (!string.IsNullOrEmpty(name) || string.IsNullOrEmpty(active))
            {
                var user = _data.Users.FirstOrDefault(u => string.Equals(u.UserName, name, StringComparison.OrdinalIgnoreCase));
                if (user == null || user.Pwd != Str(body, "pwd"))
                {
                    throw new Refusal(401, "Sai tên đăng nhập hoặc mật khẩu");
                }
                var token = Guid.NewGuid().ToString("N");
                _sessions[token] = new Session { User = user, PhoneId = Str(body, "phone_id"), PhoneName = Str(body, "phone_name") };
                FillUser(body, token);
                return "Kích hoạt thành công";
            }
            if (_sessions.ContainsKey(active))
            {
                FillUser(body, active);
            }
            else
            {
                body["is_activated"] = false;
            }
            return null;
        }

        void FillUser(JObject body, string token)
        {
            var s = _sessions[token];
            var store = StoreOf(s.User.StoreCode);
            body["user_name"] = s.User.UserName;
            body["user_code"] = s.User.UserCode;
            body["pwd"] = null;
            body["phone_id"] = s.PhoneId;
            body["phone_name"] = s.PhoneName;
            body["phone_number"] = s.User.PhoneNumber;
            body["active_token"] = token;
            body["store_code"] = store?.Code;
            body["store_name"] = store?.Name;
            body["store_address"] = store?.Address;
            body["is_activated"] = true;
        }

        string CustomerSearch(Session s, JObject body)
        {
            var phone = Digits(Str(body, "phone_number"));
            body["customer"] = new JArray(_data.Customers
                .Where(c => c.StoreCode == s.User.StoreCode && phone.Length > 0 && c.Phones.Any(p => Digits(p).Contains(phone)))
                .Select(CustomerJson));
            return null;
        }

        string CustomerList(Session s, JObject body)
        {
            var userCode = Str(body, "user_code") ?? s.User.UserCode;
            var user = _data.Users.FirstOrDefault(u => u.UserCode == userCode)
                ?? throw new Refusal(407, "Không tìm thấy nhân viên " + userCode);
            body["customer"] = new JArray(_data.Customers.Where(c => c.StoreCode == user.StoreCode).Select(CustomerJson));
            return null;
        }

        string DeviceRegister(string session, JObject body)
        {
            var customerCode = Str(body, "customer_code");
            bool staff = !string.IsNullOrEmpty(session) || !string.IsNullOrEmpty(customerCode);
            var s = staff ? SessionOf(session) : null;
            var device = DeviceOf(Str(body, "device_id"));
            CustomerData customer;
            if (staff)
            {
                var phone = Digits(Str(body, "phone_number"));
                customer = string.IsNullOrEmpty(customerCode)
                    ? _data.Customers.FirstOrDefault(c => phone.Length > 0 && c.Phones.Any(p => Digits(p) == phone))
                    : _data.Customers.FirstOrDefault(c => c.Code == customerCode);
                if (customer == null)
                {
                    throw new Refusal(405, "Không tìm thấy khách hàng " + (customerCode ?? Str(body, "phone_number")));
                }
                if (device.CustomerCode != null && device.CustomerCode != customer.Code)
                {
                    throw new Refusal(406, "Thiết bị " + device.DeviceId + " đã được đăng ký cho khách hàng khác");
                }
                foreach (var other in _data.Devices.Where(d => d.CustomerCode == customer.Code))
                {
                    other.CustomerCode = null;
                }
                device.CustomerCode = customer.Code;
                body["user_code"] = s.User.UserCode;
            }
            else
            {
                customer = _data.Customers.FirstOrDefault(c => c.Code == device.CustomerCode)
                    ?? throw new Refusal(409, "Thiết bị " + device.DeviceId + " chưa được đăng ký cho khách hàng nào");
            }
            body["device_id"] = device.DeviceId;
            body["customer_code"] = customer.Code;
            body["phone_number"] = Str(body, "phone_number") ?? customer.Phones.FirstOrDefault(p => !string.IsNullOrEmpty(p));
            body["store_code"] = customer.StoreCode;
            body["customer"] = CustomerJson(customer);
            return "Đăng ký thiết bị thành công";
        }

        string DeviceUnregister(Session s, JObject body)
        {
            var device = DeviceOf(Str(body, "device_id"));
            if (device.CustomerCode == null)
            {
                throw new Refusal(409, "Thiết bị " + device.DeviceId + " chưa được đăng ký cho khách hàng nào");
            }
            device.CustomerCode = null;
            return "Hủy đăng ký thiết bị thành công";
        }

        string DeviceInfo(Session s, JObject body)
        {
            var device = DeviceOf(Str(body, "device_id"));
            var lastUsed = _data.Customers.FirstOrDefault(c => c.Code == device.CustomerCode)?.LastUsed;
            var gas = device.GrossWeight - (lastUsed?.GasBottleWeight ?? 0) - (lastUsed?.RegulatorWeight ?? 0);
            body["device_id"] = device.DeviceId;
            body["customer_code"] = device.CustomerCode;
            body["gas_weight"] = Math.Round(Math.Max(0, gas), 1);
            body["gas_total_weight"] = lastUsed?.GasWeight ?? 12;
            body["temperature"] = device.Temperature;
            body["gas_leakage"] = device.GasLeakage;
            body["last_update_time"] = Time(device.Time);
            return null;
        }

        string CustomerLastUsed(JObject body)
        {
            var u = CustomerOf(Str(body, "customer_code")).LastUsed;
            if (u != null)
            {
                body["gas_name"] = u.GasName;
                body["gas_code"] = u.GasCode;
                body["gas_bottle_name"] = u.GasBottleName;
                body["gas_bottle_code"] = u.GasBottleCode;
                body["gas_weight"] = u.GasWeight;
                body["gas_bottle_weight"] = u.GasBottleWeight;
                body["regulator_weight"] = u.RegulatorWeight;
                body["last_used_date"] = Time(u.Date);
            }
            return null;
        }

        string CustomerHistory(JObject body)
        {
            body["customer_history"] = new JArray(CustomerOf(Str(body, "customer_code")).History.Select(h => h.DeepClone()));
            return null;
        }

        string GasInfoUpdate(JObject body)
        {
            var code = Str(body, "customer_code");
            if (string.IsNullOrEmpty(code))
            {
                code = DeviceOf(Str(body, "device_id")).CustomerCode;
            }
            var customer = CustomerOf(code);
            var weights = new[] { "gas_weight", "gas_bottle_weight", "regulator_weight" };
            if (weights.Any(w => body[w] != null && (float)body[w] < 0))
            {
                throw new Refusal(422, "Khối lượng không hợp lệ");
            }
            var u = customer.LastUsed ??= new LastUsedData { Date = DateTime.Now.Date };
            u.GasWeight = (float?)body["gas_weight"] ?? u.GasWeight;
            u.GasBottleWeight = (float?)body["gas_bottle_weight"] ?? u.GasBottleWeight;
            u.RegulatorWeight = (float?)body["regulator_weight"] ?? u.RegulatorWeight;
            body["customer_code"] = customer.Code;
            body["gas_weight"] = u.GasWeight;
            body["gas_bottle_weight"] = u.GasBottleWeight;
            body["regulator_weight"] = u.RegulatorWeight;
            return "Cập nhật thành công";
        }

        string AppConfig(JObject body)
        {
            body.Merge(_data.AppConfig);
            body["last_update_time"] = Time(_started);
            return null;
        }

        string StoreSearch(JObject body)
        {
            double lat = (double?)body["latitude"] ?? 0, lng = (double?)body["longitude"] ?? 0;
            body["store"] = new JArray(_data.Stores
                .Select(st => new { st, m = Maps.Haversine(lat, lng, st.Latitude, st.Longitude) })
                .Where(x => x.m <= _data.StoreSearchRadiusKm * 1000)
                .OrderBy(x => x.m)
                .Select(x => new JObject
                {
                    ["code"] = x.st.Code,
                    ["name"] = x.st.Name,
                    ["phone_number"] = x.st.PhoneNumber,
                    ["address"] = x.st.Address,
                    ["latitude"] = x.st.Latitude,
                    ["longitude"] = x.st.Longitude,
                    ["distance"] = Math.Round(x.m),
                    ["distance_value"] = Maps.DistanceText(x.m)
                }));
            return null;
        }

        string FirebaseToken(JObject body)
        {
            var active = Str(body, "active_token");
            if (!string.IsNullOrEmpty(active))
            {
                SessionOf(active).FirebaseToken = Str(body, "token");
                return null;
            }
            var deviceId = Str(body, "device_id");
            if (!string.IsNullOrEmpty(deviceId))
            {
                DeviceOf(deviceId);
            }
            _firebaseTokens[Str(body, "phone_id") ?? deviceId ?? ""] = Str(body, "token");
            return null;
        }

        Session SessionOf(string token)
        {
            if (token != null && _sessions.TryGetValue(token, out var s))
            {
                return s;
            }
            throw new Refusal(403, "Phiên đăng nhập không hợp lệ, vui lòng đăng nhập lại");
        }

        DeviceData DeviceOf(string id)
        {
            return _data.Devices.FirstOrDefault(d => string.Equals(d.DeviceId, id?.Trim(), StringComparison.OrdinalIgnoreCase))
                ?? throw new Refusal(404, "Không tìm thấy thiết bị " + id);
        }

        CustomerData CustomerOf(string code)
        {
            return _data.Customers.FirstOrDefault(c => c.Code == code)
                ?? throw new Refusal(405, "Không tìm thấy khách hàng " + code);
        }

        StoreData StoreOf(string code)
        {
            return _data.Stores.FirstOrDefault(st => st.Code == code);
        }

        JObject CustomerJson(CustomerData c)
        {
            var device = _data.Devices.FirstOrDefault(d => d.CustomerCode == c.Code);
            return new JObject
            {
                ["device_id"] = device?.DeviceId,
                ["code"] = c.Code,
                ["name"] = c.Name,
                ["address"] = c.Address,
                ["phone_number1"] = c.PhoneNumber1,
                ["phone_number2"] = c.PhoneNumber2,
                ["phone_number3"] = c.PhoneNumber3,
                ["phone_number4"] = c.PhoneNumber4,
                ["tax_code"] = c.TaxCode,
                ["last_update_time"] = Time(device?.Time ?? _started)
            };
        }

        static string Str(JObject body, string key)
        {
            var t = body[key];
            return t == null || t.Type == JTokenType.Null ? null : t.ToString();
        }

        static string Digits(string s)
        {
            return new string((s ?? "").Where(char.IsDigit).ToArray());
        }

        static string Time(DateTime t)
        {
            return t.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
