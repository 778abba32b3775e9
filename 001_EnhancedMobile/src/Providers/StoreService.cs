using System;
using System.Globalization;
using Enhanced.Mobile.Contracts;
using JetBrains.Annotations;
using Xamarin.Essentials;

namespace Enhanced.Mobile.Providers
{
    /// <summary>
    /// The app's version as the device has it installed, and its page in the Google Play store.
    /// </summary>
    [UsedImplicitly]
    internal sealed class StoreService : IStoreService
    {
        public string VersionName => AppInfo.VersionString;

        public int VersionCode => int.Parse(AppInfo.BuildString, CultureInfo.InvariantCulture);

        /// <summary>
        /// Compares dotted version numbers part by part, a missing part counting as 0 (so "2.1"
        /// and "2.1.0" are the same). A minimum that is not a version number stops nothing.
        /// </summary>
        public bool IsMinimumAppVersion(string minimumAppVersion)
        {
            if (!Version.TryParse(minimumAppVersion, out var minimumVersion) ||
                !Version.TryParse(VersionName, out var version))
            {
                return true;
            }

            return Complete(version) >= Complete(minimumVersion);
        }

        public void Show()
        {
            Browser.OpenAsync(new Uri("https://play.google.com/store/apps/details?id=" + Uri.EscapeDataString(AppInfo.PackageName)), BrowserLaunchMode.SystemPreferred);
        }

        private static Version Complete(Version version)
        {
            return new Version(version.Major, version.Minor, Math.Max(version.Build, 0), Math.Max(version.Revision, 0));
        }
    }
}
