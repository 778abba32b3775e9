using System;
using System.Net.Http;
using System.Threading.Tasks;
using IdentityModel;
using IdentityModel.Client;

namespace Enhanced.Mobile.Forms.Services
{
    /// <summary>
    /// The identity gateway's OAuth 2.0 authorization-code flow, through IdentityModel. The
    /// gateway's endpoints come from its discovery document, read once and kept; a failed read is
    /// tried again on the next call. Failures come back as null (or false), never as exceptions.
    /// This service has its own HttpClient: the app's IHttpService adds the user's token to its
    /// clients, which the token requests themselves must not wait for.
    /// </summary>
    public class IdentityService : IIdentityService
    {
        private const string Scope = "openid offline_access";

        private readonly IConfiguration _configuration;
        private readonly HttpClient _httpClient = new HttpClient();
        private readonly DiscoveryCache _discoveryCache;

        public IdentityService(IConfiguration configuration)
        {
            _configuration = configuration;
            IdentityGatewayBaseUri = new Uri(configuration.IdentityGatewayBaseUri);
            _discoveryCache = new DiscoveryCache(IdentityGatewayBaseUri.AbsoluteUri, () => _httpClient);
        }

        /// <summary>
        /// The redirect URI registered for the app at the gateway. The web view is sent here with
        /// the code once the user has signed in.
        /// </summary>
        public Uri SignInCallbackUri { get; } = new Uri("enhancedmobile://signin-callback");

        public Uri IdentityGatewayBaseUri { get; }

        /// <summary>
        /// The authorize URL that shows the gateway's sign-in form, or null when the gateway cannot
        /// be reached.
        /// </summary>
        public async Task<string> CreateAuthorizationRequest()
        {
            var discovery = await _discoveryCache.GetAsync();
            if (discovery.IsError)
            {
                return null;
            }

            return new RequestUrl(discovery.AuthorizeEndpoint).CreateAuthorizeUrl(
                clientId: _configuration.IdentityGatewayClientId,
                responseType: OidcConstants.ResponseTypes.Code,
                scope: Scope,
                redirectUri: SignInCallbackUri.AbsoluteUri,
                state: CryptoRandom.CreateUniqueId());
        }

        /// <summary>
        /// Ends the sign-in that the identity token names, so its access and refresh tokens stop
        /// working. False when the gateway could not be told.
        /// </summary>
        public async Task<bool> SignOut(string identityToken)
        {
            var discovery = await _discoveryCache.GetAsync();
            if (discovery.IsError)
            {
                return false;
            }

            var endSessionUrl = new RequestUrl(discovery.EndSessionEndpoint).CreateEndSessionUrl(idTokenHint: identityToken);
            try
            {
                using (var response = await _httpClient.GetAsync(endSessionUrl))
                {
                    return response.IsSuccessStatusCode;
                }
            }
            catch (HttpRequestException)
            {
                return false;
            }
        }

        /// <summary>
        /// Null when the code was refused or the gateway could not be reached.
        /// </summary>
        public async Task<UserToken> GetTokenAsync(string authResponseCode)
        {
            var discovery = await _discoveryCache.GetAsync();
            if (discovery.IsError)
            {
                return null;
            }

            var response = await _httpClient.RequestAuthorizationCodeTokenAsync(new AuthorizationCodeTokenRequest
            {
                Address = discovery.TokenEndpoint,
                ClientId = _configuration.IdentityGatewayClientId,
                ClientSecret = _configuration.IdentityGatewayClientSecret,
                Code = authResponseCode,
                RedirectUri = SignInCallbackUri.AbsoluteUri
            });

            return response.IsError ? null : ToUserToken(response);
        }

        /// <summary>
        /// A refused refresh token gives a token with only RefreshTokenIsInvalid set; null means the
        /// gateway could not be reached, so the refresh token may still be good.
        /// </summary>
        public async Task<UserToken> GetAccessTokenFromRefreshToken(string refreshToken)
        {
            var discovery = await _discoveryCache.GetAsync();
            if (discovery.IsError)
            {
                return null;
            }

            var response = await _httpClient.RequestRefreshTokenAsync(new RefreshTokenRequest
            {
                Address = discovery.TokenEndpoint,
                ClientId = _configuration.IdentityGatewayClientId,
                ClientSecret = _configuration.IdentityGatewayClientSecret,
                RefreshToken = refreshToken
            });

            if (response.IsError)
            {
                return response.Error == OidcConstants.TokenErrors.InvalidGrant
                    ? new UserToken { RefreshTokenIsInvalid = true }
                    : null;
            }

            return ToUserToken(response);
        }

        private static UserToken ToUserToken(TokenResponse response)
        {
            return new UserToken
            {
                IdToken = response.IdentityToken,
                AccessToken = response.AccessToken,
                ExpiresIn = response.ExpiresIn,
                TokenType = response.TokenType,
                RefreshToken = response.RefreshToken
            };
        }
    }
}
