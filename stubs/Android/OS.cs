// Stand-in for Mono.Android's Android.OS: Bundle (saved state, empty here) and Build (answered from this machine).
using System;
using System.IO;

namespace Android.OS
{
    public class Bundle
    {
    }

    public static class Build
    {
        public static string Model
        {
            get { return Environment.MachineName; }
        }

        public static string Manufacturer
        {
            get
            {
                const string vendorFile = "/sys/class/dmi/id/sys_vendor";
                var vendor = File.Exists(vendorFile) ? File.ReadAllText(vendorFile).Trim() : null;
                return string.IsNullOrEmpty(vendor) ? "unknown" : vendor;
            }
        }
    }
}
