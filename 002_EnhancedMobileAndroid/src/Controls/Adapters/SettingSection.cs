/*
 * Enumerates three section kinds, in order: user, push notifications and legal.
 */
namespace Enhanced.Mobile.Android.Controls.Adapters
{
    internal enum SettingSection
    {
        User,
        PushNotifications,
        Legal,
    }
}
