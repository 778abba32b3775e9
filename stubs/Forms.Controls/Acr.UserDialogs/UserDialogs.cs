// Stand-in for Acr.UserDialogs' UserDialogs: Init takes the host (an Android activity in the app)
// and Instance shows alerts and action sheets. Nobody is there to read them, so each one is
// recorded in Alerts (for tests and logs), written to the log and answered at once, as if its OK
// button (an action sheet's first button) was pressed.
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        void Alert(string message, string title);

        Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);

        /// <summary>The text of the button pressed.</summary>
        Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons);
    }

    public class AlertRecord
    {
        public AlertRecord(string title, string message)
        {
            Title = title;
            Message = message;
        }

        public string Title { get; }

        public string Message { get; }
    }

    public static class UserDialogs
    {
        private static readonly List<AlertRecord> RecordedAlerts = new List<AlertRecord>();

        public static object Host { get; private set; }

        public static IUserDialogs Instance { get; } = new RecordingUserDialogs();

        /// <summary>A copy of the alerts shown so far, oldest first.</summary>
        public static IReadOnlyList<AlertRecord> Alerts
        {
            get
            {
                lock (RecordedAlerts)
                {
                    return RecordedAlerts.ToArray();
                }
            }
        }

        public static void Init(object host)
        {
            Host = host;
        }

        private sealed class RecordingUserDialogs : IUserDialogs
        {
            public void Alert(string message, string title)
            {
                lock (RecordedAlerts)
                {
                    RecordedAlerts.Add(new AlertRecord(title, message));
                }

                Trace.WriteLine($"Alert: {title}: {message}", "UserDialogs");
            }

            public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
            {
                Alert(message, title);
                return Task.CompletedTask;
            }

            public Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons)
            {
                var choices = new List<string>(buttons);
                choices.Add(destructive);
                choices.Add(cancel);
                choices.RemoveAll(string.IsNullOrEmpty);
                Alert(string.Join(" | ", choices), title);
                return Task.FromResult(choices.Count > 0 ? choices[0] : null);
            }
        }
    }
}
