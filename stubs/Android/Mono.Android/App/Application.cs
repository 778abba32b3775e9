// Stand-in for Android's Application (the app's process-wide context, Application.Context) and, not an
// Android type, AndroidDevice: the stand-in device's settings a host or test may change (its disk folder,
// the package name, the user's answer to permission requests).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.OS;

namespace Android.App
{
    public class Application : ContextWrapper
    {
        private static readonly object Gate = new object();
        private static Application s_current;
        private readonly List<IActivityLifecycleCallbacks> _callbacks = new List<IActivityLifecycleCallbacks>();

        public Application() : base(null)
        {
        }

        /// <summary>The application's context; the application is created (and its OnCreate run) on first use.</summary>
        public static Context Context => Current;

        internal static Application Current
        {
            get
            {
                lock (Gate)
                {
                    if (s_current == null)
                    {
                        s_current = new Application();
                        s_current.Attach(DeviceContext.Instance);
                        s_current.OnCreate();
                    }

                    return s_current;
                }
            }
        }

        public override Context ApplicationContext => this;

        public virtual void OnCreate()
        {
        }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            lock (_callbacks)
            {
                _callbacks.Add(callback);
            }
        }

        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
        {
            lock (_callbacks)
            {
                _callbacks.Remove(callback);
            }
        }

        internal void Dispatch(Action<IActivityLifecycleCallbacks> call)
        {
            IActivityLifecycleCallbacks[] callbacks;
            lock (_callbacks)
            {
                callbacks = _callbacks.ToArray();
            }

            foreach (var callback in callbacks)
            {
                call(callback);
            }
        }

        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);

            void OnActivityStarted(Activity activity);

            void OnActivityResumed(Activity activity);

            void OnActivityPaused(Activity activity);

            void OnActivityStopped(Activity activity);

            void OnActivitySaveInstanceState(Activity activity, Bundle outState);

            void OnActivityDestroyed(Activity activity);
        }
    }

    /// <summary>Not an Android type: the settings of the stand-in device.</summary>
    public static class AndroidDevice
    {
        private static readonly object Gate = new object();
        private static readonly HashSet<string> Granted = new HashSet<string> { Manifest.Permission.Internet, Manifest.Permission.AccessNetworkState };
        private static string s_dataDirectory;
        private static string s_packageName;

        /// <summary>The device's disk: app files, cache and shared storage live under it. A temporary folder by default.</summary>
        public static string DataDirectory
        {
            get => s_dataDirectory ?? (s_dataDirectory = Path.Combine(Path.GetTempPath(), "android-stand-in"));
            set => s_dataDirectory = value;
        }

        /// <summary>The app's package name: the manifest's package, else the app assembly's name in lower case.</summary>
        public static string PackageName
        {
            get
            {
                if (s_packageName == null)
                {
                    var manifest = Content.Res.ResourceStore.Manifest;
                    s_packageName = (string)manifest?.Root?.Attribute("package")
                                    ?? Content.Res.ResourceStore.AppAssembly?.GetName().Name.ToLowerInvariant()
                                    ?? "app";
                }

                return s_packageName;
            }

            set => s_packageName = value;
        }

        /// <summary>The app's version name: the manifest's android:versionName, else "1.0".</summary>
        public static string VersionName => (string)Content.Res.ResourceStore.Manifest?.Root?.Attribute(AndroidXml + "versionName") ?? "1.0";

        /// <summary>The app's version code: the manifest's android:versionCode, else 1.</summary>
        public static int VersionCode => (int?)Content.Res.ResourceStore.Manifest?.Root?.Attribute(AndroidXml + "versionCode") ?? 1;

        private static readonly XNamespace AndroidXml = "http://schemas.android.com/apk/res/android";

        /// <summary>How the user answers runtime permission requests: true taps "Allow".</summary>
        public static bool AnswerPermissionRequests { get; set; } = true;

        public static IReadOnlyCollection<string> GrantedPermissions
        {
            get
            {
                lock (Gate)
                {
                    return Granted.ToList();
                }
            }
        }

        public static bool IsGranted(string permission)
        {
            lock (Gate)
            {
                return Granted.Contains(permission);
            }
        }

        public static void Grant(string permission)
        {
            lock (Gate)
            {
                Granted.Add(permission);
            }
        }

        public static void Revoke(string permission)
        {
            lock (Gate)
            {
                Granted.Remove(permission);
            }
        }

        /// <summary>The user's answers to a permission request, as the system dialog would give them.</summary>
        internal static Content.PM.Permission[] Answer(string[] permissions)
        {
            return permissions.Select(p =>
            {
                if (AnswerPermissionRequests)
                {
                    Grant(p);
                }

                return IsGranted(p) ? Content.PM.Permission.Granted : Content.PM.Permission.Denied;
            }).ToArray();
        }
    }
}
