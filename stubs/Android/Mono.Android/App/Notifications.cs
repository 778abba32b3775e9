// Stand-in for Android's NotificationManager, Notification and PendingIntent: notifications are kept by id
// (the status bar), and a PendingIntent starts its intent when sent (a tap on the notification).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Android.App
{
    [Flags]
    public enum PendingIntentFlags
    {
        OneShot = 0x40000000,
        NoCreate = 0x20000000,
        CancelCurrent = 0x10000000,
        UpdateCurrent = 0x08000000,
        Immutable = 0x04000000,
    }

    public sealed class PendingIntent : Java.Lang.Object
    {
        private readonly Context _context;
        private bool _sent;

        private PendingIntent(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            _context = context;
            RequestCode = requestCode;
            Intent = new Intent(intent);
            Flags = flags;
        }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return new PendingIntent(context, requestCode, intent, flags);
        }

        public int RequestCode { get; }

        public Intent Intent { get; }

        public PendingIntentFlags Flags { get; }

        /// <summary>Starts the intent as the system would on a tap; a one-shot intent only once.</summary>
        public void Send()
        {
            if (_sent && Flags.HasFlag(PendingIntentFlags.OneShot))
            {
                throw new CanceledException("PendingIntent was already sent");
            }

            _sent = true;
            var intent = new Intent(Intent);
            intent.AddFlags(ActivityFlags.NewTask);
            _context.ApplicationContext.StartActivity(intent);
        }

        public class CanceledException : Java.Lang.Exception
        {
            public CanceledException(string message) : base(message)
            {
            }
        }
    }

    public class Notification : Java.Lang.Object
    {
        public int SmallIcon { get; internal set; }

        public string ContentTitle { get; internal set; }

        public string ContentText { get; internal set; }

        public bool AutoCancel { get; internal set; }

        public PendingIntent ContentIntent { get; internal set; }

        public string ChannelId { get; internal set; }

        public override string ToString() => $"Notification(title={ContentTitle}, text={ContentText})";
    }

    /// <summary>The status bar: the notifications posted, by id.</summary>
    public class NotificationManager : Java.Lang.Object
    {
        private readonly Dictionary<(string Tag, int Id), Notification> _active = new Dictionary<(string, int), Notification>();

        internal NotificationManager()
        {
        }

        public IReadOnlyList<Notification> ActiveNotifications => _active.Values.ToList();

        /// <summary>Posts a notification; one already shown with the same id is replaced.</summary>
        public void Notify(int id, Notification notification) => Notify(null, id, notification);

        public void Notify(string tag, int id, Notification notification) => _active[(tag, id)] = notification;

        public void Cancel(int id) => _active.Remove((null, id));

        public void CancelAll() => _active.Clear();

        /// <summary>A tap on the notification: sends its content intent and, when auto-cancel, removes it.</summary>
        public void Tap(int id)
        {
            if (!_active.TryGetValue((null, id), out var notification))
            {
                throw new KeyNotFoundException("No notification with id " + id);
            }

            if (notification.AutoCancel)
            {
                _active.Remove((null, id));
            }

            notification.ContentIntent?.Send();
        }
    }
}
