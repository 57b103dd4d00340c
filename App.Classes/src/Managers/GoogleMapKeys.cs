/*
 * Holds the Google Maps API key as a compile-time constant string.
 */
namespace App.Classes.Managers
{
    public static class GoogleMapKeys
    {
        public const string GOOGLE_MAPS_API_KEY = "YOUR_GOOGLE_MAPS_API_KEY";
    }
}
