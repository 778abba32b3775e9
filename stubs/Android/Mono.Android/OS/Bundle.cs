// Stand-in for Android's Bundle and PersistableBundle: typed key/value maps. As on Android, a typed getter
// answers only for a value of its own type (else the default); Get hands values out as Java objects.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Android.OS
{
    public abstract class BaseBundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Map = new Dictionary<string, object>();

        public bool IsEmpty => Map.Count == 0;

        public int Size() => Map.Count;

        public bool ContainsKey(string key) => Map.ContainsKey(key);

        /// <summary>
        /// Returns a copy, so removing keys from it leaves the bundle unchanged, while Android's
        /// keySet is a live view of the bundle's keys.
        /// </summary>
        public ICollection<string> KeySet() => Map.Keys.ToList();

        public void Remove(string key) => Map.Remove(key);

        public void Clear() => Map.Clear();

        public Java.Lang.Object Get(string key) => Map.TryGetValue(key, out var value) ? Java.Lang.Object.FromValue(value) : null;

        protected T GetTyped<T>(string key, T defaultValue)
        {
            return Map.TryGetValue(key, out var value) && value is T typed ? typed : defaultValue;
        }

        public void PutString(string key, string value) => Map[key] = value;

        public string GetString(string key) => GetTyped<string>(key, null);

        public string GetString(string key, string defaultValue) => GetTyped<string>(key, null) ?? defaultValue;

        public void PutInt(string key, int value) => Map[key] = value;

        public int GetInt(string key) => GetTyped(key, 0);

        public int GetInt(string key, int defaultValue) => GetTyped(key, defaultValue);

        public void PutLong(string key, long value) => Map[key] = value;

        public long GetLong(string key) => GetTyped(key, 0L);

        public long GetLong(string key, long defaultValue) => GetTyped(key, defaultValue);

        public void PutBoolean(string key, bool value) => Map[key] = value;

        public bool GetBoolean(string key) => GetTyped(key, false);

        public bool GetBoolean(string key, bool defaultValue) => GetTyped(key, defaultValue);

        public void PutDouble(string key, double value) => Map[key] = value;

        public double GetDouble(string key) => GetTyped(key, 0d);

        public double GetDouble(string key, double defaultValue) => GetTyped(key, defaultValue);

        public void PutStringArray(string key, string[] value) => Map[key] = value;

        public string[] GetStringArray(string key) => GetTyped<string[]>(key, null);

        public void PutIntArray(string key, int[] value) => Map[key] = value;

        public int[] GetIntArray(string key) => GetTyped<int[]>(key, null);

        public override string ToString()
        {
            var text = new StringBuilder(GetType().Name).Append("[{");
            text.Append(string.Join(", ", Map.Select(p => p.Key + "=" + Format(p.Value))));
            return text.Append("}]").ToString();
        }

        private static string Format(object value)
        {
            switch (value)
            {
                case null: return "null";
                // Arrays print their items here, such as [a, b], while Android prints an array's
                // type and identity hash instead.
                case string[] strings: return "[" + string.Join(", ", strings) + "]";
                case int[] ints: return "[" + string.Join(", ", ints) + "]";
                case bool b: return b ? "true" : "false";
                default: return value.ToString();
            }
        }
    }

    public sealed class Bundle : BaseBundle, IParcelable
    {
        public Bundle()
        {
        }

        /// <summary>A shallow copy, as Android's copy constructor makes.</summary>
        public Bundle(Bundle other)
        {
            // A null bundle gives an empty one here, while Android's copy constructor throws on
            // null.
            if (other != null)
            {
                PutAll(other);
            }
        }

        public Bundle(PersistableBundle other)
        {
            if (other != null)
            {
                foreach (var pair in other.Map)
                {
                    Map[pair.Key] = pair.Value;
                }
            }
        }

        public void PutAll(Bundle other)
        {
            foreach (var pair in other.Map)
            {
                Map[pair.Key] = pair.Value;
            }
        }

        public void PutFloat(string key, float value) => Map[key] = value;

        public float GetFloat(string key) => GetTyped(key, 0f);

        public float GetFloat(string key, float defaultValue) => GetTyped(key, defaultValue);

        public void PutBundle(string key, Bundle value) => Map[key] = value;

        public Bundle GetBundle(string key) => GetTyped<Bundle>(key, null);

        public void PutParcelable(string key, IParcelable value) => Map[key] = value;

        public IParcelable GetParcelable(string key) => GetTyped<IParcelable>(key, null);

        public void PutCharSequence(string key, Java.Lang.ICharSequence value) => Map[key] = value;

        public Java.Lang.ICharSequence GetCharSequence(string key) => GetTyped<Java.Lang.ICharSequence>(key, null);
    }

    public sealed class PersistableBundle : BaseBundle, IParcelable
    {
        public PersistableBundle()
        {
        }

        public PersistableBundle(PersistableBundle other)
        {
            if (other != null)
            {
                foreach (var pair in other.Map)
                {
                    Map[pair.Key] = pair.Value;
                }
            }
        }

        public void PutPersistableBundle(string key, PersistableBundle value) => Map[key] = value;

        public PersistableBundle GetPersistableBundle(string key) => GetTyped<PersistableBundle>(key, null);
    }
}
