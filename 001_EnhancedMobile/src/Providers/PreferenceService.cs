/*
 * Stores typed preferences as text in one JSON value file: numbers and booleans are written with
 * the invariant culture and parsed back, so the stored text does not depend on the device's
 * locale.
 */
using System.Globalization;
using Enhanced.Mobile.Contracts;
using JetBrains.Annotations;
using MvvmCross.Plugin.File;

namespace Enhanced.Mobile.Providers
{
    /// <summary>
    /// The app's preferences, kept in "preferences.json" in the app's data folder.
    /// </summary>
    [UsedImplicitly]
    internal sealed class PreferenceService : IPreferenceService
    {
        private readonly JsonValueFile _preferences;

        public PreferenceService(IMvxFileStore fileStore)
        {
            _preferences = new JsonValueFile(fileStore, "preferences.json");
        }

        public bool? GetBoolean(string key)
        {
            // Text that bool.TryParse rejects, null included, yields null rather than false, so
            // "not set or unreadable" stays distinct from a stored false.
            return bool.TryParse(_preferences.Get(key), out var value) ? value : (bool?)null;
        }

        public int? GetInt32(string key)
        {
            // NumberStyles.Integer allows surrounding spaces and a sign: " -42 " gives -42, while
            // "4.2" or a value beyond Int32's range gives null.
            return int.TryParse(_preferences.Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : (int?)null;
        }

        public string GetString(string key)
        {
            return _preferences.Get(key);
        }

        public void SetBoolean(string key, bool value)
        {
            // Writes "True" or "False", which GetBoolean parses back.
            _preferences.Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public void SetInt32(string key, int value)
        {
            _preferences.Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public void SetString(string key, string value)
        {
            _preferences.Set(key, value);
        }
    }
}
