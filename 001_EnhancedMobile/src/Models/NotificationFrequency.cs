namespace Enhanced.Mobile.Models
{
    /// <summary>
    /// How often the server sends notifications to the device.
    /// </summary>
    public enum NotificationFrequency
    {
        Immediately = 0,
        Hourly = 1,
        Daily = 2
    }
}
