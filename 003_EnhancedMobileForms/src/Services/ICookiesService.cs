/*
 * A single call to clear stored cookies; it returns void, so there is nothing to await.
 */
namespace Enhanced.Mobile.Forms.Services
{
    public interface ICookiesService
    {
        void ClearCookies();
    }
}
