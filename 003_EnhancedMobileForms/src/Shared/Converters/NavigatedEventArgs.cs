using System;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.Converters
{
    /// <summary>
    /// A web view's navigated event as view models see it: the page's address and whether it loaded.
    /// </summary>
    public class NavigatedEventArgs : EventArgs
    {
        public NavigatedEventArgs(WebNavigatedEventArgs args)
        {
            Url = args.Url;
            Successful = args.Result == WebNavigationResult.Success;
        }

        public string Url { get; }

        public bool Successful { get; }
    }
}
