/*
 * Declares storage of a refresh token and a username. Get and save are asynchronous, while delete
 * is synchronous.
 */
using System.Threading.Tasks;

namespace Enhanced.Mobile.Forms.Contracts
{
    public interface IAccountStorageService
    {
        Task<string> GetRefreshToken();
        Task SaveRefreshToken(string refreshToken);
        void DeleteRefreshToken();

        Task<string> GetUsername();
        Task SaveUsername(string username);
        void DeleteUsername();
    }
}
