using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.Controls
{
    /// <summary>
    /// The app's web view for the hosted payment pages; the platform draws it as a WebView.
    /// </summary>
    public class QkWebView : WebView
    {
    }
}
