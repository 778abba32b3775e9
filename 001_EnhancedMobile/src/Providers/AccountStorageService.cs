using System.Threading.Tasks;
using Enhanced.Mobile.Forms.Contracts;
using JetBrains.Annotations;
using MvvmCross.Plugin.File;

namespace Enhanced.Mobile.Providers
{
    /// <summary>
    /// The signed-in account's refresh token and user name, kept in "account.json" in the app's
    /// data folder (a folder only the app can read), in place of the platform's secure storage.
    /// It lives here rather than beside its interface because the file store is this part's.
    /// </summary>
    [UsedImplicitly]
    internal sealed class AccountStorageService : IAccountStorageService
    {
        private const string RefreshTokenKey = "RefreshToken";
        private const string UsernameKey = "Username";

        private readonly JsonValueFile _account;

        public AccountStorageService(IMvxFileStore fileStore)
        {
            _account = new JsonValueFile(fileStore, "account.json");
        }

        public Task<string> GetRefreshToken()
        {
            return Task.FromResult(_account.Get(RefreshTokenKey));
        }

        public Task SaveRefreshToken(string refreshToken)
        {
            _account.Set(RefreshTokenKey, refreshToken);
            return Task.CompletedTask;
        }

        public void DeleteRefreshToken()
        {
            _account.Set(RefreshTokenKey, null);
        }

        public Task<string> GetUsername()
        {
            return Task.FromResult(_account.Get(UsernameKey));
        }

        public Task SaveUsername(string username)
        {
            _account.Set(UsernameKey, username);
            return Task.CompletedTask;
        }

        public void DeleteUsername()
        {
            _account.Set(UsernameKey, null);
        }
    }
}
