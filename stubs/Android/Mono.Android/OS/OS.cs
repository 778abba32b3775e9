// Stand-in for Mono.Android's Android.OS types: Looper and Handler over the stand-in's MainLoop, Build (the
// stand-in device is API 28), Environment (public folders under the device's disk) and IParcelable.
using System;
using System.IO;

namespace Android.OS
{
    public interface IParcelable
    {
    }

    public sealed class Looper : Java.Lang.Object
    {
        private static readonly Looper Main = new Looper();

        private Looper()
        {
        }

        public static Looper MainLooper => Main;

        /// <summary>The main looper on the main loop's thread, null elsewhere.</summary>
        public static Looper MyLooper() => MainLoop.IsMainThread ? Main : null;

        public bool IsCurrentThread => MainLoop.IsMainThread;
    }

    public class Handler : Java.Lang.Object
    {
        public Handler()
        {
        }

        public Handler(Looper looper)
        {
        }

        public Looper Looper => Looper.MainLooper;

        public bool Post(Action action)
        {
            MainLoop.Enqueue(action, 0, this, action);
            return true;
        }

        public bool Post(Java.Lang.IRunnable runnable)
        {
            MainLoop.Enqueue(runnable.Run, 0, this, runnable);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            MainLoop.Enqueue(action, delayMillis, this, action);
            return true;
        }

        public bool PostDelayed(Java.Lang.IRunnable runnable, long delayMillis)
        {
            MainLoop.Enqueue(runnable.Run, delayMillis, this, runnable);
            return true;
        }

        public void RemoveCallbacks(Java.Lang.IRunnable runnable)
        {
            MainLoop.Remove(this, runnable);
        }

        public void RemoveCallbacks(Action action)
        {
            MainLoop.Remove(this, action);
        }

        /// <summary>With a null token, drops everything this handler has queued.</summary>
        public void RemoveCallbacksAndMessages(Java.Lang.Object token)
        {
            MainLoop.Remove(this, token);
        }
    }

    public enum BuildVersionCodes
    {
        Base = 1,
        IceCreamSandwich = 14,
        JellyBean = 16,
        Kitkat = 19,
        Lollipop = 21,
        LollipopMr1 = 22,
        M = 23,
        N = 24,
        NMr1 = 25,
        O = 26,
        OMr1 = 27,
        P = 28,
        Q = 29,
        R = 30,
    }

    public static class Build
    {
        public static string Manufacturer => "Google";
        public static string Model => "Android SDK built for x86";
        public static string Brand => "google";
        public static string Device => "generic_x86";
        public static string Product => "sdk_gphone_x86";

        public static class VERSION
        {
            /// <summary>API level of the stand-in device; a test may set another.</summary>
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.P;

            public static string Release => ((int)SdkInt >= 28) ? "9" : ((int)SdkInt).ToString();
        }
    }

    public static class Environment
    {
        public const string DirectoryDownloads = "Download";
        public const string DirectoryPictures = "Pictures";
        public const string DirectoryDcim = "DCIM";
        public const string DirectoryDocuments = "Documents";
        public const string MediaMounted = "mounted";

        public static string ExternalStorageState => MediaMounted;

        /// <summary>The shared storage ("/sdcard") of the stand-in device: a folder under its disk.</summary>
        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                var root = Path.Combine(App.AndroidDevice.DataDirectory, "sdcard");
                Directory.CreateDirectory(root);
                return new Java.IO.File(root);
            }
        }

        /// <summary>A public folder of shared storage; the standard ones exist from the start, as on a device.</summary>
        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            var path = Path.Combine(ExternalStorageDirectory.Path, type ?? string.Empty);
            if (type == DirectoryDownloads || type == DirectoryPictures || type == DirectoryDcim || type == DirectoryDocuments)
            {
                Directory.CreateDirectory(path);
            }

            return new Java.IO.File(path);
        }
    }

    public static class SystemClock
    {
        public static long UptimeMillis() => MainLoop.UptimeMillis;

        public static long ElapsedRealtime() => MainLoop.UptimeMillis;
    }
}
