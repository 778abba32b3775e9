// Stand-in for Android's Context and ContextWrapper: one device context ("ContextImpl") shared by the
// application and its activities: resources, system services, broadcast receivers, files and permissions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string LayoutInflaterService = "layout_inflater";
        public const string NotificationService = "notification";
        public const string ShortcutService = "shortcut";
        public const string WindowService = "window";

        public abstract Resources Resources { get; }

        public abstract Context ApplicationContext { get; }

        public abstract string PackageName { get; }

        public abstract AssetManager Assets { get; }

        public abstract Java.IO.File FilesDir { get; }

        public abstract Java.IO.File CacheDir { get; }

        public Looper MainLooper => Looper.MainLooper;

        public abstract Java.Lang.Object GetSystemService(string name);

        public abstract void StartActivity(Intent intent);

        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        public abstract Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter);

        public abstract void UnregisterReceiver(BroadcastReceiver receiver);

        public abstract void SendBroadcast(Intent intent);

        public abstract Permission CheckSelfPermission(string permission);

        public string GetString(int resId) => Resources.GetString(resId);
    }

    public class ContextWrapper : Context
    {
        private Context _base;
        private Views.LayoutInflater _inflater;

        public ContextWrapper(Context baseContext)
        {
            _base = baseContext;
        }

        public Context BaseContext => _base;

        protected virtual void AttachBaseContext(Context baseContext)
        {
            if (_base != null)
            {
                throw new Java.Lang.IllegalStateException("Base context already set");
            }

            _base = baseContext;
        }

        internal void Attach(Context baseContext) => AttachBaseContext(baseContext);

        public override Resources Resources => _base.Resources;

        public override Context ApplicationContext => _base.ApplicationContext;

        public override string PackageName => _base.PackageName;

        public override AssetManager Assets => _base.Assets;

        public override Java.IO.File FilesDir => _base.FilesDir;

        public override Java.IO.File CacheDir => _base.CacheDir;

        /// <summary>The layout inflater service is this context's own (views it inflates get this context).</summary>
        public override Java.Lang.Object GetSystemService(string name)
        {
            // Android's ContextWrapper passes this request to its base context, and only an
            // activity gets an inflater of its own; here every wrapper creates and keeps its own.
            if (name == LayoutInflaterService)
            {
                return _inflater ?? (_inflater = new Views.LayoutInflater(this));
            }

            return _base.GetSystemService(name);
        }

        public override void StartActivity(Intent intent) => App.ActivityStack.Start(intent, this);

        public override Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => DeviceContext.Register(this, receiver, filter);

        public override void UnregisterReceiver(BroadcastReceiver receiver) => DeviceContext.Unregister(receiver);

        public override void SendBroadcast(Intent intent) => DeviceContext.Broadcast(intent);

        public override Permission CheckSelfPermission(string permission) => _base.CheckSelfPermission(permission);
    }

    /// <summary>The stand-in device's context implementation, under the application and every activity.</summary>
    internal sealed class DeviceContext : Context
    {
        private static readonly object Gate = new object();
        private static readonly List<(Context Context, BroadcastReceiver Receiver, IntentFilter Filter)> Receivers = new List<(Context, BroadcastReceiver, IntentFilter)>();
        private static readonly Dictionary<string, Java.Lang.Object> Services = new Dictionary<string, Java.Lang.Object>();
        private readonly AssetManager _assets = new AssetManager();
        private Views.LayoutInflater _inflater;

        public static readonly DeviceContext Instance = new DeviceContext();

        public override Resources Resources => Resources.System;

        public override Context ApplicationContext => App.Application.Context;

        public override string PackageName => App.AndroidDevice.PackageName;

        public override AssetManager Assets => _assets;

        public override Java.IO.File FilesDir => Folder("files");

        public override Java.IO.File CacheDir => Folder("cache");

        private static Java.IO.File Folder(string name)
        {
            var path = Path.Combine(App.AndroidDevice.DataDirectory, "data", App.AndroidDevice.PackageName, name);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        public override Java.Lang.Object GetSystemService(string name)
        {
            if (name == LayoutInflaterService)
            {
                return _inflater ?? (_inflater = new Views.LayoutInflater(this));
            }

            lock (Gate)
            {
                if (!Services.TryGetValue(name, out var service))
                {
                    switch (name)
                    {
                        case NotificationService: service = new App.NotificationManager(); break;
                        case ShortcutService: service = new ShortcutManager(); break;
                        case WindowService: service = new Views.WindowManager(); break;
                        default: return null;
                    }

                    Services[name] = service;
                }

                return service;
            }
        }

        public override void StartActivity(Intent intent) => App.ActivityStack.Start(intent, this);

        public override Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) => Register(this, receiver, filter);

        public override void UnregisterReceiver(BroadcastReceiver receiver) => Unregister(receiver);

        public override void SendBroadcast(Intent intent) => Broadcast(intent);

        public override Permission CheckSelfPermission(string permission) => App.AndroidDevice.IsGranted(permission) ? Permission.Granted : Permission.Denied;

        internal static Intent Register(Context context, BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (Gate)
            {
                Receivers.Add((context, receiver, filter));
            }

            // Always null here; Android returns the current sticky broadcast that matches the
            // filter, if there is one.
            return null;
        }

        /// <summary>Drops every registration of the receiver; as on Android, one never registered is an error.</summary>
        internal static void Unregister(BroadcastReceiver receiver)
        {
            lock (Gate)
            {
                if (Receivers.RemoveAll(r => r.Receiver == receiver) == 0)
                {
                    throw new Java.Lang.IllegalArgumentException("Receiver not registered: " + receiver);
                }
            }
        }

        /// <summary>Delivers the intent on the main loop to each receiver whose filter takes its action.</summary>
        internal static void Broadcast(Intent intent)
        {
            List<(Context Context, BroadcastReceiver Receiver, IntentFilter Filter)> targets;
            lock (Gate)
            {
                targets = Receivers.Where(r => r.Filter.Matches(intent)).ToList();
            }

            foreach (var target in targets)
            {
                MainLoop.Post(() => target.Receiver.OnReceive(target.Context, intent));
            }
        }

        internal static int ReceiverCount(BroadcastReceiver receiver)
        {
            lock (Gate)
            {
                return Receivers.Count(r => r.Receiver == receiver);
            }
        }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class IntentFilter : Java.Lang.Object
    {
        private readonly List<string> _actions = new List<string>();
        private readonly List<string> _categories = new List<string>();

        public IntentFilter()
        {
        }

        public IntentFilter(string action)
        {
            _actions.Add(action);
        }

        public void AddAction(string action) => _actions.Add(action);

        public void AddCategory(string category) => _categories.Add(category);

        public bool HasAction(string action) => _actions.Contains(action);

        public bool HasCategory(string category) => _categories.Contains(category);

        public int CountActions() => _actions.Count;

        internal bool Matches(Intent intent)
        {
            // Only the action and categories are checked, so an intent's data and type never stop
            // a match here, whereas Android rejects an intent that carries data when the filter
            // lists none.
            return intent.Action != null && _actions.Contains(intent.Action) && intent.Categories.All(_categories.Contains);
        }
    }
}
