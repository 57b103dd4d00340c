// Stand-in for Mono.Android's Android.Util.Log (the log goes nowhere: stdout is the phone's screen) and
// Android.Provider.Settings.Secure (the Android id: a stable id kept in the app's private folder).
using System;
using System.IO;

namespace Android.Util
{
    public static class Log
    {
        public static int Debug(string tag, string msg)
        {
            return 0;
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            public static string GetString(Android.Content.ContentResolver resolver, string name)
            {
                if (name != AndroidId)
                    return null;
                var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ".android_id");
                if (!File.Exists(path))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.WriteAllText(path, Guid.NewGuid().ToString("N").Substring(0, 16));
                }
                return File.ReadAllText(path).Trim();
            }
        }
    }
}
