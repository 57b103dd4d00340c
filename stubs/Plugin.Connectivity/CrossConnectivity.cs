// Stand-in for Plugin.Connectivity: the phone's network switch, on until the phone turns it off.
namespace Plugin.Connectivity
{
	public static class CrossConnectivity
	{
		public static ConnectivityImplementation Current { get; } = new ConnectivityImplementation();
	}

	public class ConnectivityImplementation
	{
		volatile bool _isConnected = true;

		public bool IsConnected
		{
			get { return _isConnected; }
			set { _isConnected = value; }
		}
	}
}
