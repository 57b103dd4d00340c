// Stand-in for Mono.Android's Android.OS: Bundle (saved state, empty here) and Build (answered from this machine).
using System;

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
    }
}
