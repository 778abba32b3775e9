/*
 * Declares the user's push notification settings: three on/off switches and a frequency, each read
 * as a plain property and changed only through an async, cancellable setter.
 */
using System.Threading;
using System.Threading.Tasks;
using Enhanced.Mobile.Models;

namespace Enhanced.Mobile.Contracts
{
    public interface IPushNotificationService
    {
        bool DailyJournalNotifications { get; }

        bool ObservationNotifications { get; }

        bool CasualBookingAvailabilityNotifications { get; }

        NotificationFrequency NotificationFrequency { get; }

        Task SetDailyJournalNotificationsAsync(bool dailyJournalNotifications, CancellationToken cancellationToken);

        Task SetObservationNotificationsAsync(bool observationNotifications, CancellationToken cancellationToken);

        Task SetCasualBookingAvailabilityNotificationsAsync(bool casualBookingAvailabilityNotifications, CancellationToken cancellationToken);

        /// <summary>
        /// Unlike the other setters, this one also takes a delayTask alongside the new value.
        /// </summary>
        Task SetNotificationFrequencyAsync(Task delayTask, NotificationFrequency notificationFrequency, CancellationToken cancellationToken);
    }
}
