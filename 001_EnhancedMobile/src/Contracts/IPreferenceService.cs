namespace Enhanced.Mobile.Contracts
{
    /// <summary>
    /// Values kept on the device between runs; a getter returns null for a key never set.
    /// </summary>
    public interface IPreferenceService
    {
        bool? GetBoolean(string key);

        int? GetInt32(string key);

        string GetString(string key);

        void SetBoolean(string key, bool value);

        void SetInt32(string key, int value);

        void SetString(string key, string value);
    }
}
