/*
 * Single shared HTTP gateway to the backend. Each public method wraps its arguments in a request
 * DTO, serializes it with ConversionHelper and POSTs it to the one endpoint URL. ProcessResponse
 * then turns the reply into a typed result. The operation is selected by the JSON body, not by the
 * path. Most calls read the stored active token from StorageManager, and some write results back
 * to it. Network, HTTP and parse failures are swallowed, so callers get null, false, an empty list
 * or a default config instead of exceptions.
 */
using App.Classes.DTOs;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Net.Http.Headers;
using Newtonsoft.Json;

namespace App.Classes.Managers
{
    public class ApiManager
    {
        /// <summary>
        /// Lazy defers construction until the first Instance access and, in its default mode,
        /// builds exactly one instance even under concurrent access.
        /// </summary>
        private static readonly Lazy<ApiManager> _lazyInstance = new Lazy<ApiManager>(() => new ApiManager());
        /// <summary>
        /// One HttpClient is reused for every request. Its default headers are shared state, so
        /// AddHeader and RemoveHeader affect all later calls from every caller.
        /// </summary>
        private HttpClient _client;

        /// <summary>
        /// These static fields are public and writable. The URL is re-read on every POST, but the
        /// base address and auth headers are copied only once, in the constructor. Changes made
        /// after the first Instance access therefore reach the URL but not the headers.
        /// </summary>
        public static string APIUrl = "http://gas-service.example:8080/client-gate";
        public static string APIAppId = "YOUR_APP_ID";
        public static string APIAppIdCustomer = "YOUR_CUSTOMER_APP_ID";
        public static string APIVersion = "1.0";
        public static string APIClientVersion = "0.1";

        public static string APIUser = "YOUR_API_USER";
        public static string APIPassword = "YOUR_API_PASSWORD";
        public static string APIKey = "YOUR_API_KEY";

        /// <summary>
        /// Runs once. Credentials travel in custom default headers on every request, not in the
        /// body.
        /// </summary>
        private ApiManager()
        {
            _client = new HttpClient();
            _client.BaseAddress = new Uri(ApiManager.APIUrl);
            _client.DefaultRequestHeaders.Add("tv-auth-usr", ApiManager.APIUser);
            _client.DefaultRequestHeaders.Add("tv-auth-pwd", ApiManager.APIPassword);
            _client.DefaultRequestHeaders.Add("tv-api-key", ApiManager.APIKey);
            _client.DefaultRequestHeaders.Add("Accept", "application/json");
        }

        public static ApiManager Instance
        {
            get
            {
                return _lazyInstance.Value;
            }
        }

        /// <summary>
        /// HttpHeaders.Add appends another value when the key already exists. It throws for names
        /// the request-header collection refuses, such as content headers.
        /// </summary>
        public void AddHeader(string key, string keyValue)
        {
            _client.DefaultRequestHeaders.Add(key, keyValue);
        }

        /// <summary>
        /// Removes every value stored for the key. When the key is absent it does nothing, and the
        /// bool result is dropped.
        /// </summary>
        public void RemoveHeader(string key)
        {
            _client.DefaultRequestHeaders.Remove(key);
        }

        /// <summary>
        /// Returns default(T), which is null for the DTO types used here, on a non-success status
        /// or a body that fails to parse. For T of bool, a success status alone yields true and the
        /// body is never read. Deserialization runs on the thread pool through Task.Run.
        /// </summary>
        private async Task<T> ProcessResponse<T>(HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode)
            {
                if (typeof(T) == typeof(bool))
                {
                    return (T)(object)true;
                }

                try
                {
                    var responseContent = await response.Content.ReadAsStringAsync();

                    return await Task.Run(() => JsonConvert.DeserializeObject<T>(responseContent));
                }
                catch (JsonSerializationException)
                {
                    return default(T);
                }
                catch (Exception)
                {
                    return default(T);
                }
            }

            return default(T);
        }

        /// <summary>
        /// Posts the username and password and returns the parsed reply as-is, so callers must
        /// check its fields themselves. Unlike IsActived, nothing is stored.
        /// </summary>
        public async Task<ActiveUserDTO> ActiveUser(string username, string password)
        {
            var activeUser = default(ActiveUserDTO);

            StringContent content = new StringContent(
                ConversionHelper.SerializeToJson(new ActiveUserDTO(username, password)), Encoding.UTF8, "application/json");

            try
            {
                var response = await _client.PostAsync(ApiManager.APIUrl, content);
                activeUser = await ProcessResponse<ActiveUserDTO>(response);
            }
            catch (Exception)
            {

            }

            return activeUser;
        }

        /// <summary>
        /// Returns true only when the reply parses, its responseCode is 200 and
        /// userActivate.isActivated is set; only then is the user saved through StorageManager. If
        /// userActivate is null, the resulting exception is caught and false is returned.
        /// </summary>
        public async Task<bool> IsActived(string activeToken)
        {
            var isActived = false;
            StringContent content = new StringContent(
                ConversionHelper.SerializeToJson(new ActiveUserDTO(activeToken)), Encoding.UTF8, "application/json");

            try
            {
                var response = await _client.PostAsync(APIUrl, content);
                var activeUser = await ProcessResponse<ActiveUserDTO>(response);

                if (activeUser != null && activeUser.responseCode == 200)
                {
                    isActived = activeUser.userActivate.isActivated;
                    if (isActived)
                    {
                        StorageManager.Instance.SaveActivedUser(activeUser.userActivate);
                    }
                }
            }
            catch (Exception)
            {

            }
            return isActived;
        }

        public async Task<CustomerSearchDTO> SearchCustomer(string phoneNumber)
        {
            var searchResult = default(CustomerSearchDTO);

            // Embeds the stored active token, so the request carries whatever activation
            // StorageManager holds when the body is built.
            StringContent content = new StringContent(
                ConversionHelper.SerializeToJson(new CustomerSearchDTO(StorageManager.Instance.ActiveToken(), phoneNumber)), Encoding.UTF8, "application/json");

            try
            {
                var response = await _client.PostAsync(APIUrl, content);
                searchResult = await ProcessResponse<CustomerSearchDTO>(response);
            }
            catch (Exception)
            {

            }

            return searchResult;
        }

        /// <summary>
        /// Employee-app variant: carries the active token plus the device, customer and phone
        /// number.
        /// </summary>
        public async Task<RegisterDeviceDTO> RegisterDeviceForEmployeeApp(string deviceId, string customerCode, string phoneNumber)
        {
            var result = default(RegisterDeviceDTO);

            StringContent content = new StringContent(
                ConversionHelper.SerializeToJson(new RegisterDeviceDTO(StorageManager.Instance.ActiveToken(), deviceId, customerCode, phoneNumber)), Encoding.UTF8, "application/json");

            try
            {
                var response = await _client.PostAsync(APIUrl, content);
                result = await ProcessResponse<RegisterDeviceDTO>(response);
            }
            catch (Exception)
            {

            }

            return result;
        }

        /// <summary>
        /// Customer-app variant: sends no active token, and the phone's own id and name identify
        /// the caller.
        /// </summary>
        public async Task<RegisterDeviceDTO> RegisterDeviceForCustomerApp(string deviceId, string phoneId, string phoneName)
        {
            var result = default(RegisterDeviceDTO);

            StringContent content = new StringContent(
                ConversionHelper.SerializeToJson(new RegisterDeviceDTO(deviceId, phoneId, phoneName)), Encoding.UTF8, "application/json");

            try
            {
                var response = await _client.PostAsync(APIUrl, content);
                result = await ProcessResponse<RegisterDeviceDTO>(response);
            }
            catch (Exception)
            {

            }

            return result;
        }

        public async Task<UnregisterDeviceDTO> UnregisterDevice(string deviceId)
        {
            var result = default(UnregisterDeviceDTO);

            StringContent content = new StringContent(
                ConversionHelper.SerializeToJson(new UnregisterDeviceDTO(StorageManager.Instance.ActiveToken(), deviceId)), Encoding.UTF8, "application/json");

            try
            {
                var response = await _client.PostAsync(APIUrl, content);
                result = await ProcessResponse<UnregisterDeviceDTO>(response);
            }
            catch (Exception)
            {

            }

            return result;
        }

        /// <summary>
        /// Any failure returns null, which DisplayGasInfo.LoadData treats as missing gas data.
        /// </summary>
        public async Task<GasInfoDTO> GetCustomerGasInfo(string deviceId, string customerCode)
        {
            GasInfoDTO result = null;

            StringContent content = new StringContent(
                ConversionHelper.SerializeToJson(new GasInfoDTO(StorageManager.Instance.ActiveToken(), deviceId, customerCode)), Encoding.UTF8, "application/json");

            try
            {
                var response = await _client.PostAsync(APIUrl, content);
                result = await ProcessResponse<GasInfoDTO>(response);
            }
            catch (Exception)
            {

            }

            return result;
        }

        /// <summary>
        /// Unlike the calls above, the session id comes from the caller instead of StorageManager.
        /// </summary>
        public async Task<CustomerDTO> GetListCustomer(string sessionId, string userCode)
        {
            var result = default(CustomerDTO);

            StringContent content = new StringContent(
                ConversionHelper.SerializeToJson(new CustomerDTO(sessionId, userCode)), Encoding.UTF8, "application/json");

            try
            {
                var response = await _client.PostAsync(APIUrl, content);
                result = await ProcessResponse<CustomerDTO>(response);
            }
            catch (Exception)
            {

            }

            return result;
        }

        public async Task<CustomerHistoryDTO> GetListPurchaseHistory(string customerCode)
        {
            var result = default(CustomerHistoryDTO);

            StringContent content = new StringContent(
                ConversionHelper.SerializeToJson(new CustomerHistoryDTO(customerCode)), Encoding.UTF8, "application/json");

            try
            {
                var response = await _client.PostAsync(APIUrl, content);
                result = await ProcessResponse<CustomerHistoryDTO>(response);
            }
            catch (Exception)
            {

            }

            return result;
        }

        /// <summary>
        /// Never returns null. A failed request, or a reply without appConfig, yields a new
        /// AppConfig, so a fetch failure looks like server defaults to callers.
        /// </summary>
        public async Task<AppConfig> GetAppConfig()
        {
            AppConfig result;
            AppConfigDTO responseData = null;

            StringContent content = new StringContent(
                ConversionHelper.SerializeToJson(new AppConfigDTO()), Encoding.UTF8, "application/json");

            try
            {
                var response = await _client.PostAsync(APIUrl, content);
                responseData = await ProcessResponse<AppConfigDTO>(response);
            }
            catch (Exception)
            {

            }

            if (responseData == null || responseData.appConfig == null)
            {
                result = new AppConfig();
            }
            else
            {
                result = responseData.appConfig;
            }

            return result;
        }

        /// <summary>
        /// Unwraps the envelope. Returns null when the request fails or the reply lacks the inner
        /// object.
        /// </summary>
        public async Task<CustomerLastUsed> GetCustomerLastUsedInfo(string customerCode)
        {
            CustomerLastUsedDTO result = null;

            StringContent content = new StringContent(
                ConversionHelper.SerializeToJson(new CustomerLastUsedDTO(customerCode)), Encoding.UTF8, "application/json");

            try
            {
                var response = await _client.PostAsync(APIUrl, content);
                result = await ProcessResponse<CustomerLastUsedDTO>(response);
            }
            catch (Exception)
            {

            }

            return result?.CustomerLastUsed;
        }

        /// <summary>
        /// Never returns null. The server's stores go to DistanceManager with latitude first, the
        /// reverse of this method's own parameter order. If that step throws, result still holds
        /// the server's list, which is returned as received. No stores gives an empty list.
        /// </summary>
        public async Task<List<Store>> SearchStore(double longitude, double latitude)
        {
            var result = default(List<Store>);

            StringContent content = new StringContent(
                ConversionHelper.SerializeToJson(new StoreSearch(longitude, latitude)), Encoding.UTF8, "application/json");

            try
            {
                var response = await _client.PostAsync(APIUrl, content);
                var searchResult = await ProcessResponse<StoreSearch>(response);

                if (searchResult != null)
                {
                    result = searchResult.StoreSearchDTO?.Stores;

                    if (result != null)
                    {
                        result = await DistanceManager.Instance.CalculateDistance(latitude, longitude, result);
                    }
                }
            }
            catch (Exception)
            {

            }

            return result ?? new List<Store>();
        }

        /// <summary>
        /// Wraps the caller's update in the "gas-info-update" envelope. The reply parses into the
        /// same type.
        /// </summary>
        public async Task<GasInfoUpdateDTO> UpdateGasInfo(GasInfoUpdate gasInfoUpdate)
        {
            var result = default(GasInfoUpdateDTO);

            StringContent content = new StringContent(
                ConversionHelper.SerializeToJson(new GasInfoUpdateDTO(gasInfoUpdate)), Encoding.UTF8, "application/json");

            try
            {
                var response = await _client.PostAsync(APIUrl, content);
                result = await ProcessResponse<GasInfoUpdateDTO>(response);
            }
            catch (Exception)
            {

            }

            return result;
        }

        /// <summary>
        /// A supplied token is saved first, so it persists even if the upload below is skipped or
        /// fails. With no argument the saved token is reused, and with none saved no request is
        /// sent.
        /// </summary>
        public async Task<FirebaseTokenDTO> UpdateFirebaseToken(string token = null)
        {
            var result = default(FirebaseTokenDTO);

            if (token != null)
            {
                StorageManager.Instance.SaveFirebaseToken(token);
            }
            else
            {
                token = StorageManager.Instance.FirebaseToken();
            }

            if (token == null)
            {
                return result;
            }

            FirebaseTokenDTO dtoData = null;

            // The customer app identifies itself by the registered device's phone and device ids
            // and skips the call if either is empty. The admin app uses the activated user's phone
            // id plus the active token, and checks those only for null.
            if (!Global.Instance.IsAdminApplication())
            {
                var phoneId = StorageManager.Instance.RegisterDevice().phoneId;
                var deviceId = StorageManager.Instance.RegisterDevice().deviceId;

                if (string.IsNullOrEmpty(phoneId) || string.IsNullOrEmpty(deviceId))
                {
                    return result;
                }

                dtoData = new FirebaseTokenDTO(token, phoneId, deviceId);
            }
            else
            {
                var phoneId = StorageManager.Instance.ActivedUser().phoneId;
                var activeToken = StorageManager.Instance.ActiveToken();

                if (phoneId == null || activeToken == null)
                {
                    return result;
                }

                dtoData = new FirebaseTokenDTO(token, phoneId, null);
                dtoData.firebaseToken.ActiveToken = activeToken;
            }

            StringContent content = new StringContent(
                ConversionHelper.SerializeToJson(dtoData), Encoding.UTF8, "application/json");

            try
            {
                var response = await _client.PostAsync(APIUrl, content);
                result = await ProcessResponse<FirebaseTokenDTO>(response);
            }
            catch (Exception) { }

            return result;
        }
    }
}
