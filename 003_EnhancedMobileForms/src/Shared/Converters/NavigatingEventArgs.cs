using System;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.Converters
{
    /// <summary>
    /// A web view's navigating event as view models see it. Cancel stops the navigation, as long as
    /// it is called while the event is still being raised.
    /// </summary>
    public class NavigatingEventArgs : EventArgs, INavigatingEventArgs
    {
        private readonly WebNavigatingEventArgs _args;

        public NavigatingEventArgs(WebNavigatingEventArgs args)
        {
            _args = args;
        }

        public bool Cancelled => _args.Cancel;

        public string Url => _args.Url;

        public void Cancel()
        {
            _args.Cancel = true;
        }
    }
}
