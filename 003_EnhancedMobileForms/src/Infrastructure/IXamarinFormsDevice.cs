/*
 * Wraps device services behind an interface: main-thread dispatch, idiom and platform, opening a
 * URI, internet availability, and a device Guid fetched asynchronously with cancellation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Infrastructure
{
    public interface IXamarinFormsDevice
    {
        void BeginInvokeOnMainThread(Action action);

        TargetIdiom Idiom { get; }

        void OpenUri(Uri uri);

        string RuntimePlatform { get; }

        bool HasInternetAccess { get; }

        Task<Guid> GetDeviceIdentifier(CancellationToken token);
    }
}
