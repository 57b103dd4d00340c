/*
 * Geocodes addresses through a web service, reads the device position through the Geolocator
 * plugin, and strips Vietnamese diacritics from text. GetPlaceInfo and SearchPlaceInfo send the
 * same URL-encoded address query and share ProcessResponse, which yields null on any HTTP or
 * parsing failure; both then return null rather than throwing. GetCurrentPosition prefers a cached
 * fix before asking for a new one, and LocDau is static.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using App.Classes.DTOs;

namespace App.Classes.Managers
{
	public class LocationManager
	{
		public static String APIUrl = "https://maps.googleapis.com/maps/api/geocode/json";

		private static String APIKey = GoogleMapKeys.GOOGLE_MAPS_API_KEY;

		private HttpClient _client;

		private static readonly Lazy<LocationManager> _lazyInstance = new Lazy<LocationManager>(() => new LocationManager());

        public LocationManager()
        {
			this._client = new HttpClient();
			this._client.BaseAddress = new Uri(APIUrl);
        }

		public static LocationManager Instance
		{
			get { return _lazyInstance.Value; }
		}

		public async Task<LocationDTO> GetPlaceInfo(string address)
		{
			string url = string.Format("{0}?address={1}&key={2}", APIUrl, WebUtility.UrlEncode(address), APIKey);

			LocationDTO location = null;

			try
			{
				var response = await _client.GetAsync(url);

				var result = await this.ProcessResponse<PlaceResultsDTO>(response);

				// Only the first match's coordinates are returned; the result stays null when
				// there are no results, no geometry, or the request failed.
				if (result != null && result.Results != null && result.Results.Count > 0)
				{
					var place = result.Results.First();
					if (place.Geometry != null)
					{
						location = place.Geometry.Location;
					}
				}
			}
			catch (Exception)
			{
			}

			return location;
		}

		public async Task<List<PlaceDTO>> SearchPlaceInfo(string address)
		{
			string url = string.Format("{0}?address={1}&key={2}", APIUrl, WebUtility.UrlEncode(address), APIKey);

			List<PlaceDTO> results = null;

			try
			{
				var response = await _client.GetAsync(url);

				var result = await this.ProcessResponse<PlaceResultsDTO>(response);

				// An empty result set yields null, not an empty list, so callers must check for
				// null.
				if (result != null && result.Results != null && result.Results.Count > 0)
				{
					results = result.Results;
				}
			}
			catch (Exception)
			{
			}

			return results;
		}

		public async Task<String> CalculateDistance(double originLongitude, double originLatitude, double desLongitude, double desLatitude)
		{
			return null;
		}

	    public async Task<Plugin.Geolocator.Abstractions.Position> GetCurrentPosition()
	    {
		    Plugin.Geolocator.Abstractions.Position result = null;

		    try
		    {
			    var locator = Plugin.Geolocator.CrossGeolocator.Current;
			    locator.DesiredAccuracy = 100;

			    // The last known location is used before availability is checked, so a cached fix
			    // can be returned even while geolocation is disabled.
			    result = await locator.GetLastKnownLocationAsync();

			    if (result != null)
			    {
				    return result;
			    }

			    if (!locator.IsGeolocationAvailable || !locator.IsGeolocationEnabled)
			    {
				    return null;
			    }

			    // Requests a fresh fix with a 10-second timeout; any exception thrown here is
			    // caught and the method returns null.
			    result = await locator.GetPositionAsync(TimeSpan.FromSeconds(10), null, true);

		    }
		    catch (Exception)
		    {

		    }

		    if (result == null)
		    {
			    return null;
		    }

		    return result;
	    }



		/// <summary>
		/// Returns default(T) when the status is unsuccessful or deserialization fails; a bool T
		/// yields true on success without reading the body.
		/// </summary>
		private async Task<T> ProcessResponse<T>(HttpResponseMessage response)
		{
			if (response.IsSuccessStatusCode)
			{
				// Special case for bool (since serialization doesn't work well with raw boolean values)
				if (typeof(T) == typeof(bool))
					return (T)(object)true;

				// Process JSON response
				try
				{
					var responseContent = await response.Content.ReadAsStringAsync();

					return await Task.Run(() => JsonConvert.DeserializeObject<T>(responseContent));
				}
				catch (JsonSerializationException)
				{
				}
				catch (Exception)
				{
				}
			}

			return default(T);
		}

		/// <summary>
		/// Row 0 lists the plain letters; each later row holds accented forms of one of them, in
		/// the same order.
		/// </summary>
		static readonly string[] VietNamChar = new string[]{
			"aAeEoOuUiIdDyY",
			"áàạảãâấầậẩẫăắằặẳẵ",
			"ÁÀẠẢÃÂẤẦẬẨẪĂẮẰẶẲẴ",
			"éèẹẻẽêếềệểễ",
			"ÉÈẸẺẼÊẾỀỆỂỄ",
			"óòọỏõôốồộổỗơớờợởỡ",
			"ÓÒỌỎÕÔỐỒỘỔỖƠỚỜỢỞỠ",
			"úùụủũưứừựửữ",
			"ÚÙỤỦŨƯỨỪỰỬỮ",
			"íìịỉĩ",
			"ÍÌỊỈĨ",
			"đ",
			"Đ",
			"ýỳỵỷỹ",
			"ÝỲỴỶỸ"
		};

		//Function to remove sign in Vietnamese
		public static string LocDau(string str)
		{
			//Tiến hành thay thế , lọc bỏ dấu cho chuỗi
			for (int i = 1; i < VietNamChar.Length; i++)
			{
				// Each character of row i is replaced by character i-1 of row 0: row 1 maps to
				// 'a', row 2 to 'A', row 11 ('đ') to 'd'; row 0 is skipped because the outer loop
				// starts at 1.
				for (int j = 0; j < VietNamChar[i].Length; j++)
				{
					str = str.Replace(VietNamChar[i][j], VietNamChar[0][i - 1]);
				}
			}

			return str;
		}
	}
}
