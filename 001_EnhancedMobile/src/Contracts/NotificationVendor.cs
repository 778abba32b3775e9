namespace Enhanced.Mobile.Contracts
{
    /// <summary>
    /// The push service that issued a device token.
    /// </summary>
    public enum NotificationVendor
    {
        Apns = 0,
        Fcm = 1
    }
}
