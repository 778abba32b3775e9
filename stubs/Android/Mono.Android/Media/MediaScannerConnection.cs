// Stand-in for Android's MediaScannerConnection: files handed to ScanFile are kept in ScannedFiles and the
// listener hears of each one on the main loop (scanning completes asynchronously).
using System.Collections.Generic;
using Android.Content;
using Android.OS;

namespace Android.Media
{
    public class MediaScannerConnection : Java.Lang.Object
    {
        private static readonly List<string> Scanned = new List<string>();

        /// <summary>Not an Android member: the paths scanned so far.</summary>
        public static IReadOnlyList<string> ScannedFiles => Scanned.ToArray();

        public static void ScanFile(Context context, string[] paths, string[] mimeTypes, IOnScanCompletedListener callback)
        {
            foreach (var path in paths)
            {
                var file = path;
                MainLoop.Post(() =>
                {
                    Scanned.Add(file);
                    callback?.OnScanCompleted(file, new Java.IO.File(file).Exists() ? Net.Uri.FromFile(new Java.IO.File(file)) : null);
                });
            }
        }

        public interface IOnScanCompletedListener
        {
            void OnScanCompleted(string path, Net.Uri uri);
        }
    }
}
