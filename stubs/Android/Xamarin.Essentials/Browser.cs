// Stand-in for Xamarin.Essentials' Browser: the stand-in device has no browser, so each address
// asked to be opened is kept in OpenedUris (oldest first) and written to the log.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum BrowserLaunchMode
    {
        SystemPreferred
    }

    public static class Browser
    {
        private static readonly List<Uri> Opened = new List<Uri>();

        public static IReadOnlyList<Uri> OpenedUris
        {
            get
            {
                lock (Opened)
                {
                    return Opened.ToArray();
                }
            }
        }

        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode) => OpenAsync(new Uri(uri), launchMode);

        public static Task OpenAsync(Uri uri, BrowserLaunchMode launchMode)
        {
            lock (Opened)
            {
                Opened.Add(uri);
            }

            Trace.WriteLine($"Open {uri} ({launchMode})", "Browser");
            return Task.CompletedTask;
        }
    }
}
