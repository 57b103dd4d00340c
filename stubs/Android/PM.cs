// Stand-in for Mono.Android's Android.Content.PM: the package manager answers from AndroidManifest.xml; the flags
// that the Activity attribute takes.
using System;
using Android.Content;

namespace Android.Content.PM
{
    public class PackageManager
    {
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            var manifest = Manifest.Read();
            // Only the manifest's own package is known; Android looks up any installed package.
            if (manifest.Attribute("package")?.Value != packageName)
                throw new InvalidOperationException("Package not found: " + packageName);
            return new PackageInfo
            {
                VersionName = manifest.Attribute(Manifest.Android + "versionName")?.Value
            };
        }
    }

    public class PackageInfo
    {
        public string VersionName { get; set; }
    }

    [Flags]
    public enum PackageInfoFlags
    {
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }
}
