/*
 * Keeps the App Center secrets for Android and for iOS as compile-time constants.
 */
namespace Enhanced.Mobile.Forms.Analytics
{
    public static class AppCenterKeys
    {
        public const string AppCenterSecretAndroid = "<APP_CENTER_SECRET_ANDROID>";
        public const string AppCenterSecretIOS = "<APP_CENTER_SECRET_IOS>"; 
    }
}
