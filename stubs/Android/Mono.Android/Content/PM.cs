// Stand-in for Android's Android.Content.PM: permissions, screen orientation and launch modes (used in
// [Activity]), and the launcher's ShortcutManager, which keeps the dynamic shortcuts it is given.
using System.Collections.Generic;
using System.Linq;
using Android.Graphics.Drawables;

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
        User = 2,
        Behind = 3,
        Sensor = 4,
        Nosensor = 5,
        SensorLandscape = 6,
        SensorPortrait = 7,
        FullSensor = 10,
        Locked = 14,
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3,
    }

    [System.Flags]
    public enum ConfigChanges
    {
        Keyboard = 0x10,
        KeyboardHidden = 0x20,
        Orientation = 0x80,
        ScreenLayout = 0x100,
        UiMode = 0x200,
        ScreenSize = 0x400,
        SmallestScreenSize = 0x800,
        Density = 0x1000,
        Locale = 0x4,
        FontScale = 0x40000000,
    }

    public sealed class ShortcutInfo : Java.Lang.Object
    {
        private ShortcutInfo()
        {
        }

        public string Id { get; private set; }

        public string ShortLabel { get; private set; }

        public string LongLabel { get; private set; }

        public Icon Icon { get; private set; }

        public Intent Intent { get; private set; }

        public override string ToString() => $"ShortcutInfo {{id={Id}, shortLabel={ShortLabel}}}";

        public class Builder : Java.Lang.Object
        {
            private readonly ShortcutInfo _info = new ShortcutInfo();

            public Builder(Context context, string id)
            {
                // The context is ignored and the id is not checked, unlike Android, which throws
                // for an empty id.
                _info.Id = id;
            }

            public Builder SetShortLabel(string shortLabel)
            {
                _info.ShortLabel = shortLabel;
                return this;
            }

            public Builder SetLongLabel(string longLabel)
            {
                _info.LongLabel = longLabel;
                return this;
            }

            public Builder SetIcon(Icon icon)
            {
                _info.Icon = icon;
                return this;
            }

            public Builder SetIntent(Intent intent)
            {
                _info.Intent = intent;
                return this;
            }

            /// <summary>As on Android, a shortcut needs a short label and an intent.</summary>
            public ShortcutInfo Build()
            {
                if (string.IsNullOrEmpty(_info.ShortLabel))
                {
                    throw new Java.Lang.IllegalArgumentException("Shortcut must have a non-empty label");
                }

                if (_info.Intent == null)
                {
                    throw new Java.Lang.IllegalArgumentException("Shortcut must have an intent");
                }

                // Every call gives the same instance, so later setter calls change shortcuts
                // already built. Android's build makes a new object and leaves these label and
                // intent checks to publishing.
                return _info;
            }
        }
    }

    /// <summary>The launcher's shortcut service: keeps the app's dynamic shortcuts.</summary>
    public sealed class ShortcutManager : Java.Lang.Object
    {
        private readonly List<ShortcutInfo> _dynamic = new List<ShortcutInfo>();

        internal ShortcutManager()
        {
        }

        public int MaxShortcutCountPerActivity => 5;

        public IList<ShortcutInfo> DynamicShortcuts => _dynamic.ToList();

        /// <summary>Replaces the whole published set.</summary>
        public bool SetDynamicShortcuts(IList<ShortcutInfo> shortcutInfoList)
        {
            if (shortcutInfoList.Count > MaxShortcutCountPerActivity)
            {
                throw new Java.Lang.IllegalArgumentException("Max number of dynamic shortcuts exceeded");
            }

            _dynamic.Clear();
            _dynamic.AddRange(shortcutInfoList);
            // This always gives true here, where Android gives false when the call is
            // rate-limited.
            return true;
        }

        public void RemoveAllDynamicShortcuts() => _dynamic.Clear();
    }
}
