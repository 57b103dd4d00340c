/*
 * Fills in road distances for a list of stores from one origin by calling a distance matrix web
 * service over HTTP. CalculateDistance builds one query with all store coordinates,
 * ProcessResponse turns the reply into a DistanceDTO, and the results are written back onto the
 * same Store objects by position. Failures of any kind are swallowed, so callers get the list
 * back, possibly without distances.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using App.Classes.DTOs;

namespace App.Classes.Managers
{
	public class DistanceManager
	{
		private HttpClient _client;

		public static String APIUrl="https://maps.googleapis.com/maps/api/distancematrix/json";

		private static String APIKey = GoogleMapKeys.GOOGLE_MAPS_API_KEY;

		private static readonly Lazy<DistanceManager> _lazyInstance = new Lazy<DistanceManager>(() => new DistanceManager());

		public DistanceManager()
        {
			this._client = new HttpClient();
			this._client.BaseAddress = new Uri(APIUrl);
        }

		public static DistanceManager Instance
		{
			get { return _lazyInstance.Value; }
		}

		public async Task<List<Store>> CalculateDistance(double originLatitude, double originLongitude, List<Store> stores)
		{
			// Invariant culture keeps '.' as the decimal separator whatever the device locale;
			// e.g. stores at (10.5, 106.7) and (10.8, 106.6) give "10.5,106.7|10.8,106.6|".
			string destinations = "";
			for (var i = 0; i < stores.Count; i++)
			{
				var store = stores[i];
				destinations += string.Format(CultureInfo.InvariantCulture, "{0},{1}|", store.Latitude, store.Longitude);
			}

			string url = string.Format(CultureInfo.InvariantCulture, "{0}?units=metric&origins={1},{2}&destinations={3}&key={4}", APIUrl, originLatitude, originLongitude, destinations, APIKey);

			try
			{
				var response = await _client.GetAsync(url);

				var result = await this.ProcessResponse<DistanceDTO>(response);

				if (result != null && result.Rows != null && result.Rows.Count > 0)
				{
					// Only the first row is read because the request has a single origin; element
					// i is matched to stores[i], and elements beyond the store count are ignored.
					var row = result.Rows.FirstOrDefault();
					if (row != null)
					{
						if (row.elements?.Count > 0)
						{
							for (int i = 0; i < row.elements.Count; i++)
							{
								if (i < stores.Count)
								{
									var store = stores[i];

									var element = row.elements[i];

									// A missing distance leaves Distance at 0 and DistanceValue at
									// null.
									store.Distance = element.Distance?.value ?? 0;

									store.DistanceValue = element.Distance?.text;
								}
							}
						}
					}
				}
			}
			catch (Exception)
			{
			}

			return stores;
		}

		/// <summary>
		/// Returns default(T), null for reference types, when the status is unsuccessful or the
		/// body cannot be read or deserialized.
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
	}
}
