/*
 * Sign-in against an identity gateway: build an authorization request, exchange the response code
 * for a UserToken, renew a token from a refresh token, and sign out with an identity token.
 */
using System;
using System.Threading.Tasks;

namespace Enhanced.Mobile.Forms.Services
{
    public interface IIdentityService
    {
        Task<string> CreateAuthorizationRequest();

        Task<bool> SignOut(string identityToken);

        Uri SignInCallbackUri { get; }

        Uri IdentityGatewayBaseUri { get; }

        Task<UserToken> GetTokenAsync(string authResponseCode);

        Task<UserToken> GetAccessTokenFromRefreshToken(string refreshToken);
    }
}
