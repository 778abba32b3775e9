// Stand-in for Xamarin.Essentials' DeviceInfo: the description of the stand-in device; the version
// is the one of the system the app runs on.
using System;

namespace Xamarin.Essentials
{
    public static class DeviceInfo
    {
        public static string Manufacturer => "Stand-in";

        public static string Model => "Stand-in device";

        public static string VersionString => Environment.OSVersion.Version.ToString();
    }
}
