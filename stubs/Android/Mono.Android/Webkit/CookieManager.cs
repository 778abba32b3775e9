// Stand-in for Android's Android.Webkit.CookieManager, the cookie store of the device's web views. The
// stand-in device draws no web view and loads no page in one, so no cookie is ever stored here: removing
// all cookies finds none, and the callback hears false ("none removed") as it would on Android.
namespace Android.Webkit
{
    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public sealed class CookieManager : Java.Lang.Object
    {
        private CookieManager()
        {
        }

        public static CookieManager Instance { get; } = new CookieManager();

        public void RemoveAllCookies(IValueCallback callback)
        {
            callback?.OnReceiveValue(new Java.Lang.Boolean(false));
        }

        /// <summary>Writes the store to disk on Android; this one has nothing to write.</summary>
        public void Flush()
        {
        }
    }
}
