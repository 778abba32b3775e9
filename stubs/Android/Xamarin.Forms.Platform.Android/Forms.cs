// Stand-in for Xamarin.Forms' Android Forms.Init: puts plain platform services for the stand-in Android
// device into Xamarin.Forms (main-thread calls onto the device's main loop, timers, named sizes, the device's
// screen) and the system styles provider into DependencyService, so that real Forms pages are built and bound
// (no pixels are drawn). Init(null, null) sets Forms up without an activity (for tests).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        private static readonly object Gate = new object();

        public static bool IsInitialized { get; private set; }

        /// <summary>The context Forms was last initialised with (the activity), or null.</summary>
        public static Context Context { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            lock (Gate)
            {
                Context = activity;
                if (IsInitialized)
                {
                    return;
                }

                Device.PlatformServices = new Platform.Android.AndroidPlatformServices();
                Device.Info = new Platform.Android.AndroidDeviceInfo();
                // The idiom is always Phone and the flow direction always left to right in this
                // stub, unlike Forms' Android platform, which picks the idiom from the device's
                // smallest screen width and UI mode and takes the flow direction from the device's
                // layout direction.
                Device.SetIdiom(TargetIdiom.Phone);
                Device.SetFlowDirection(FlowDirection.LeftToRight);
                DependencyService.Register<ISystemResourcesProvider, Platform.Android.AndroidSystemResourcesProvider>();
                IsInitialized = true;
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    using Context = global::Android.Content.Context;
    using MainLoop = global::Android.OS.MainLoop;

    /// <summary>Xamarin.Forms' platform services on the stand-in device.</summary>
    internal sealed class AndroidPlatformServices : IPlatformServices
    {
        private static readonly HttpClient Http = new HttpClient();

        public bool IsInvokeRequired => !MainLoop.IsMainThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light in this stub, unlike Forms' Android platform, which reads the night mode of
        /// the context's configuration and can give Dark or Unspecified.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => MainLoop.Post(action);

        public Ticker CreateTicker() => new LoopTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).ToArray();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }
        }

        /// <summary>Android's text sizes (sp) for the named sizes.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Default:
                    return typeof(Button).IsAssignableFrom(targetElementType) ? 14 : typeof(Label).IsAssignableFrom(targetElementType) ? 14 : 18;
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default: throw new ArgumentOutOfRangeException(nameof(size));
            }
        }

        /// <summary>
        /// Every name gives Color.Default in this stub, unlike Forms' Android platform, which
        /// resolves its known named platform colours from Android resources.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await Http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            // A failed status throws here, unlike Forms' Android platform, which logs a warning
            // and returns a null stream.
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStorage(global::Android.App.Application.Context.FilesDir.Path);

        /// <summary>Opens the URI in another app (a view intent; see ActivityStack.ExternalIntents).</summary>
        public void OpenUriAction(Uri uri)
        {
            var intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri.AbsoluteUri));
            intent.AddFlags(ActivityFlags.NewTask);
            global::Android.App.Application.Context.StartActivity(intent);
        }

        /// <summary>Calls back on the main loop every interval while the callback returns true.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            var delay = (long)Math.Max(0, interval.TotalMilliseconds);
            void Tick()
            {
                if (callback())
                {
                    MainLoop.PostDelayed(Tick, delay);
                }
            }

            MainLoop.PostDelayed(Tick, delay);
        }

        public void QuitApplication()
        {
            foreach (var activity in global::Android.App.ActivityStack.Activities.Reverse())
            {
                activity.Finish();
            }
        }

        /// <summary>No view is measured (nothing is drawn).</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);
    }

    /// <summary>Animation frames every 16 ms on the main loop while enabled.</summary>
    internal sealed class LoopTicker : Ticker
    {
        private bool _enabled;

        protected override void EnableTimer()
        {
            if (_enabled)
            {
                return;
            }

            _enabled = true;
            MainLoop.PostDelayed(Frame, 16);
        }

        protected override void DisableTimer() => _enabled = false;

        private void Frame()
        {
            if (!_enabled)
            {
                return;
            }

            SendSignals();
            MainLoop.PostDelayed(Frame, 16);
        }
    }

    /// <summary>The device's screen as Forms sees it.</summary>
    internal sealed class AndroidDeviceInfo : DeviceInfo
    {
        private static global::Android.Util.DisplayMetrics Metrics => global::Android.Content.Res.Resources.System.DisplayMetrics;

        public override Size PixelScreenSize => new Size(Metrics.WidthPixels, Metrics.HeightPixels);

        public override Size ScaledScreenSize => new Size(Metrics.WidthPixels / Metrics.Density, Metrics.HeightPixels / Metrics.Density);

        public override double ScalingFactor => Metrics.Density;
    }

    /// <summary>Android's system text styles (Device.Styles), as Forms' Android platform provides them.</summary>
    internal sealed class AndroidSystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            return new ResourceDictionary
            {
                [Device.Styles.TitleStyleKey] = LabelStyle(24),
                [Device.Styles.SubtitleStyleKey] = LabelStyle(16),
                [Device.Styles.BodyStyleKey] = LabelStyle(14),
                [Device.Styles.CaptionStyleKey] = LabelStyle(12),
                [Device.Styles.ListItemTextStyleKey] = LabelStyle(16),
                [Device.Styles.ListItemDetailTextStyleKey] = LabelStyle(14),
            };
        }

        private static Style LabelStyle(double fontSize)
        {
            var style = new Style(typeof(Label));
            style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = fontSize });
            return style;
        }
    }

    /// <summary>Forms' isolated storage as a folder of the app's files.</summary>
    internal sealed class AppStorage : IIsolatedStorageFile
    {
        private readonly string _root;

        public AppStorage(string root)
        {
            _root = root;
        }

        private string PathOf(string path) => Path.Combine(_root, path.TrimStart('/', '\\'));

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(PathOf(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(PathOf(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(PathOf(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(PathOf(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(PathOf(path), mode, access, share));
    }
}
