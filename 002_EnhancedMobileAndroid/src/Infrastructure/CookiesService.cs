using Android.Webkit;
using Enhanced.Mobile.Forms.Services;

namespace Enhanced.Mobile.Android.Infrastructure
{
    /// <summary>
    /// Clears the cookies of the app's web views (Android keeps them for all web views in its
    /// CookieManager), so a sign-in page starts with no earlier web session.
    /// </summary>
    public class CookiesService : ICookiesService
    {
        public void ClearCookies()
        {
            CookieManager.Instance.RemoveAllCookies(null);
            CookieManager.Instance.Flush();
        }
    }
}
