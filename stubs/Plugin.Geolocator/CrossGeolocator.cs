// Stand-in for Plugin.Geolocator: the phone's GPS; no position until the phone sets one.
using System;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator
{
	public static class CrossGeolocator
	{
		public static GeolocatorImplementation Current { get; } = new GeolocatorImplementation();
	}

	public class GeolocatorImplementation
	{
		volatile Position _currentPosition;

		/// <summary>
		/// Never read in this stub, unlike the plugin, which requests fixes at this accuracy.
		/// </summary>
		public double DesiredAccuracy { get; set; }

		public Position CurrentPosition
		{
			get { return _currentPosition; }
			set { _currentPosition = value; }
		}

		public bool IsGeolocationAvailable
		{
			get { return true; }
		}

		public bool IsGeolocationEnabled
		{
			// True only once a position is set, unlike the plugin, which reports whether location
			// services are on.
			get { return CurrentPosition != null; }
		}

		public Task<Position> GetLastKnownLocationAsync()
		{
			return Task.FromResult(CurrentPosition);
		}

		// Waits for a fix like a receiver would; gives up (TaskCanceledException) at the timeout or on the token.
		public async Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
		{
			var deadline = timeout.HasValue ? DateTime.UtcNow + timeout.Value : DateTime.MaxValue;
			Position position;
			while ((position = CurrentPosition) == null)
			{
				if (DateTime.UtcNow >= deadline)
					throw new TaskCanceledException("No position within the timeout");
				await Task.Delay(100, token ?? CancellationToken.None).ConfigureAwait(false);
			}
			return position;
		}
	}
}

namespace Plugin.Geolocator.Abstractions
{
	public class Position
	{
		public Position(double latitude, double longitude)
		{
			Latitude = latitude;
			Longitude = longitude;
			Timestamp = DateTimeOffset.Now;
		}

		public DateTimeOffset Timestamp { get; set; }
		public double Latitude { get; set; }
		public double Longitude { get; set; }
		public double Altitude { get; set; }
		public double AltitudeAccuracy { get; set; }
		public double Accuracy { get; set; }
		public double Heading { get; set; }
		public double Speed { get; set; }
	}
}
