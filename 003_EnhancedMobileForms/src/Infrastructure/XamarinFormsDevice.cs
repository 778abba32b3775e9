/*
 * Forwards main-thread dispatch, the idiom, URI opening and the platform name straight to
 * Xamarin.Forms' static Device. Connectivity comes from NetworkInterface.GetIsNetworkAvailable.
 * GetDeviceIdentifier reads a GUID from a file in local app data, and writes a fresh one when the
 * file is missing or cannot be parsed.
 */
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Infrastructure
{
    /// <summary>
    /// IXamarinFormsDevice over Xamarin.Forms' Device. The device identifier is made once per
    /// installation and kept in the app's local data folder.
    /// </summary>
    public class XamarinFormsDevice : IXamarinFormsDevice
    {
        private const string DeviceIdentifierFileName = "device-identifier";

        public void BeginInvokeOnMainThread(Action action)
        {
            Device.BeginInvokeOnMainThread(action);
        }

        public TargetIdiom Idiom => Device.Idiom;

        public void OpenUri(Uri uri)
        {
            Device.OpenUri(uri);
        }

        public string RuntimePlatform => Device.RuntimePlatform;

        public bool HasInternetAccess => NetworkInterface.GetIsNetworkAvailable();

        public async Task<Guid> GetDeviceIdentifier(CancellationToken token)
        {
            // SpecialFolderOption.Create makes the folder if it does not exist yet, so the write
            // below has somewhere to go.
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            var path = Path.Combine(folder, DeviceIdentifierFileName);
            // A file that exists but holds no valid GUID falls through and is overwritten with a
            // new identifier, so a corrupt file resets the identifier rather than throwing.
            if (File.Exists(path) && Guid.TryParse(await File.ReadAllTextAsync(path, token), out var identifier))
            {
                return identifier;
            }

            identifier = Guid.NewGuid();
            await File.WriteAllTextAsync(path, identifier.ToString(), token);
            return identifier;
        }
    }
}
