namespace Enhanced.Mobile.Contracts
{
    /// <summary>
    /// The app's listing in the platform's app store.
    /// </summary>
    public interface IStoreService
    {
        string VersionName { get; }

        int VersionCode { get; }

        /// <summary>
        /// Whether this build is at least the given version, e.g. "2.1.0".
        /// </summary>
        bool IsMinimumAppVersion(string minimumAppVersion);

        /// <summary>
        /// Opens the app's page in the store.
        /// </summary>
        void Show();
    }
}
