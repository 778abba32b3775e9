// Stand-in for Android's Intent: action, categories, flags, data, type, the target component (an activity
// type) and the extras, held in a Bundle.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.OS;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        GrantWriteUriPermission = 0x2,
        NoHistory = 0x40000000,
        SingleTop = 0x20000000,
        NewTask = 0x10000000,
        ClearTop = 0x04000000,
        ReorderToFront = 0x00020000,
        NoAnimation = 0x00010000,
        ClearTask = 0x00008000,
    }

    public sealed class ComponentName : Java.Lang.Object
    {
        public ComponentName(string package, string className)
        {
            PackageName = package;
            ClassName = className;
        }

        public ComponentName(Context context, Type type)
            : this(context?.PackageName ?? App.AndroidDevice.PackageName, App.ActivityStack.JavaName(type))
        {
            Type = type;
        }

        public string PackageName { get; }

        public string ClassName { get; }

        /// <summary>The managed type of the component, when known.</summary>
        public Type Type { get; }

        public string FlattenToString() => PackageName + "/" + ClassName;

        public override string ToString() => "ComponentInfo{" + FlattenToString() + "}";
    }

    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionTimeTick = "android.intent.action.TIME_TICK";
        public const string ActionTimeChanged = "android.intent.action.TIME_SET";
        public const string ActionTimezoneChanged = "android.intent.action.TIMEZONE_CHANGED";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public const string ExtraText = "android.intent.extra.TEXT";

        private readonly List<string> _categories = new List<string>();
        private Bundle _extras;

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            Component = new ComponentName(packageContext, type);
        }

        public Intent(Intent other)
        {
            Action = other.Action;
            Data = other.Data;
            Type = other.Type;
            Flags = other.Flags;
            Component = other.Component;
            _categories.AddRange(other._categories);
            _extras = other._extras == null ? null : new Bundle(other._extras);
        }

        public string Action { get; set; }

        public Net.Uri Data { get; set; }

        public string Type { get; set; }

        public ActivityFlags Flags { get; set; }

        public ComponentName Component { get; set; }

        /// <summary>
        /// This is never null in this stub and is empty until a category is added, unlike Android's
        /// getCategories, which gives null until the first category.
        /// </summary>
        public ICollection<string> Categories => _categories;

        /// <summary>A copy of the extras, or null when there are none (as Android gives).</summary>
        public Bundle Extras => _extras == null ? null : new Bundle(_extras);

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent AddCategory(string category)
        {
            if (!_categories.Contains(category))
            {
                _categories.Add(category);
            }

            return this;
        }

        public bool HasCategory(string category) => _categories.Contains(category);

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent SetComponent(ComponentName component)
        {
            Component = component;
            return this;
        }

        public Intent SetClass(Context packageContext, Type type)
        {
            Component = new ComponentName(packageContext, type);
            return this;
        }

        /// <summary>Setting the data clears the type, as on Android.</summary>
        public Intent SetData(Net.Uri data)
        {
            Data = data;
            Type = null;
            return this;
        }

        /// <summary>Setting the type clears the data, as on Android.</summary>
        public Intent SetType(string type)
        {
            Type = type;
            Data = null;
            return this;
        }

        public Intent SetDataAndType(Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }

        private Bundle WritableExtras => _extras ?? (_extras = new Bundle());

        public Intent PutExtra(string name, string value)
        {
            WritableExtras.PutString(name, value);
            return this;
        }

        public Intent PutExtra(string name, int value)
        {
            WritableExtras.PutInt(name, value);
            return this;
        }

        public Intent PutExtra(string name, long value)
        {
            WritableExtras.PutLong(name, value);
            return this;
        }

        public Intent PutExtra(string name, bool value)
        {
            WritableExtras.PutBoolean(name, value);
            return this;
        }

        public Intent PutExtra(string name, double value)
        {
            WritableExtras.PutDouble(name, value);
            return this;
        }

        public Intent PutExtra(string name, string[] value)
        {
            WritableExtras.PutStringArray(name, value);
            return this;
        }

        public Intent PutExtra(string name, Bundle value)
        {
            WritableExtras.PutBundle(name, value);
            return this;
        }

        public Intent PutExtra(string name, IParcelable value)
        {
            WritableExtras.PutParcelable(name, value);
            return this;
        }

        public Intent PutExtras(Bundle extras)
        {
            WritableExtras.PutAll(extras);
            return this;
        }

        public bool HasExtra(string name) => _extras?.ContainsKey(name) ?? false;

        public string GetStringExtra(string name) => _extras?.GetString(name);

        public int GetIntExtra(string name, int defaultValue) => _extras == null ? defaultValue : _extras.GetInt(name, defaultValue);

        public long GetLongExtra(string name, long defaultValue) => _extras == null ? defaultValue : _extras.GetLong(name, defaultValue);

        public bool GetBooleanExtra(string name, bool defaultValue) => _extras == null ? defaultValue : _extras.GetBoolean(name, defaultValue);

        public string[] GetStringArrayExtra(string name) => _extras?.GetStringArray(name);

        public Bundle GetBundleExtra(string name) => _extras?.GetBundle(name);

        public IParcelable GetParcelableExtra(string name) => _extras?.GetParcelable(name);

        /// <summary>The system's app chooser for the target intent.</summary>
        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.PutExtra(ExtraIntent, target);
            if (title != null)
            {
                chooser.PutExtra(ExtraTitle, title);
            }

            // Only the read and write grants are carried over, and no clip data is set from the
            // target, unlike Android, which also gives the chooser the target's clip data when it
            // grants URI access.
            chooser.Flags = target.Flags & (ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission);
            return chooser;
        }

        public override string ToString()
        {
            var text = new StringBuilder("Intent {");
            if (Action != null)
            {
                text.Append(" act=").Append(Action);
            }

            if (_categories.Count > 0)
            {
                text.Append(" cat=[").Append(string.Join(",", _categories)).Append(']');
            }

            if (Data != null)
            {
                text.Append(" dat=").Append(Data);
            }

            if (Type != null)
            {
                text.Append(" typ=").Append(Type);
            }

            if (Flags != 0)
            {
                text.Append(" flg=0x").Append(((int)Flags).ToString("x"));
            }

            if (Component != null)
            {
                // The full class name is always printed, unlike Android, which shortens a class
                // inside the package to a leading dot.
                text.Append(" cmp=").Append(Component.FlattenToString());
            }

            if (_extras != null && !_extras.IsEmpty)
            {
                text.Append(" (has extras)");
            }

            return text.Append(" }").ToString();
        }
    }
}
