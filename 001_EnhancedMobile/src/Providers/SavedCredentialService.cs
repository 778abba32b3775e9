using Enhanced.Mobile.Forms.Contracts;
using JetBrains.Annotations;
using MvvmCross.Plugin.File;

namespace Enhanced.Mobile.Providers
{
    /// <summary>
    /// The e-mail address and password saved by the app's earlier sign-in screen, kept in
    /// "credentials.json" in the app's data folder. It lives here rather than beside its interface
    /// because the file store is this part's.
    /// </summary>
    [UsedImplicitly]
    internal sealed class SavedCredentialService : ISavedCredentialService
    {
        private const string EmailKey = "Email";
        private const string PasswordKey = "Password";

        private readonly JsonValueFile _credentials;

        public SavedCredentialService(IMvxFileStore fileStore)
        {
            _credentials = new JsonValueFile(fileStore, "credentials.json");
        }

        public void Delete()
        {
            _credentials.Set(EmailKey, null);
            _credentials.Set(PasswordKey, null);
        }

        /// <summary>
        /// False, with both values null, when nothing was saved.
        /// </summary>
        public bool Load(out string email, out string password)
        {
            email = _credentials.Get(EmailKey);
            password = _credentials.Get(PasswordKey);
            return email != null;
        }

        public void Save(string email, string password)
        {
            _credentials.Set(EmailKey, email);
            _credentials.Set(PasswordKey, password);
        }
    }
}
