// Stand-in for Xamarin.Essentials' AppInfo: the app's package name, version and build as the
// stand-in Android device has them (from the app's manifest).
using System.Globalization;
using Android.App;

namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        public static string PackageName => AndroidDevice.PackageName;

        public static string VersionString => AndroidDevice.VersionName;

        public static string BuildString => AndroidDevice.VersionCode.ToString(CultureInfo.InvariantCulture);
    }
}
