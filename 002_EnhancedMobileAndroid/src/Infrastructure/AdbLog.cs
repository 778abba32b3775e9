using Android.Util;

namespace Enhanced.Mobile.Android.Infrastructure
{
    /// <summary>
    /// Writes the app's start-up trace to the Android log (adb logcat), all under one tag.
    /// </summary>
    public static class AdbLog
    {
        private const string Tag = "Enhanced.Mobile";

        /// <summary>
        /// The message is a composite format string, as string.Format takes it.
        /// </summary>
        public static void Info(string format, params object[] args)
        {
            Log.Info(Tag, format, args);
        }
    }
}
