using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Enhanced.Mobile.Forms.Contracts;
using IdentityModel;
using Newtonsoft.Json.Linq;

namespace Enhanced.Mobile.Forms.Services
{
    /// <summary>
    /// The signed-in user's session. A sign-in (from the code the gateway sent to the callback URL,
    /// or silently from the stored refresh token) keeps the user's tokens in memory and the refresh
    /// token and user name in account storage. Every HttpClient the app's IHttpService makes gets
    /// the access token as its bearer token; an access token close to its end is first renewed with
    /// the refresh token. Signing out ends the sign-in at the gateway and forgets the refresh
    /// token; the user name stays, so the next sign-in form is filled in.
    /// </summary>
    public class AuthenticationService : IAuthenticationService
    {
        /// <summary>
        /// An access token with less than this left is renewed before it is handed out.
        /// </summary>
        private static readonly TimeSpan ExpiryMargin = TimeSpan.FromMinutes(1);

        private readonly IIdentityService _identityService;
        private readonly IAccountStorageService _accountStorageService;
        private readonly SemaphoreSlim _tokenGate = new SemaphoreSlim(1, 1);
        private UserToken _userToken;
        private DateTimeOffset _accessTokenExpires;

        public AuthenticationService(IIdentityService identityService, IAccountStorageService accountStorageService, IHttpService httpService)
        {
            _identityService = identityService;
            _accountStorageService = accountStorageService;
            ErrorCallbackUrl = new Uri(identityService.IdentityGatewayBaseUri, "error");

            httpService.HttpClientCreated += HttpServiceOnHttpClientCreated;
        }

        /// <summary>
        /// Null until the first sign-in attempt has ended.
        /// </summary>
        public bool? IsAuthenticated { get; private set; }

        /// <summary>
        /// Where the gateway sends the web view when the sign-in itself fails.
        /// </summary>
        public Uri ErrorCallbackUrl { get; }

        public event EventHandler SignedIn;
        public event EventHandler SignedOut;
        public event EventHandler<SigningOutEventArgs> SigningOut;

        /// <summary>
        /// The access token for an API call, renewed first when it is about to end; null when no
        /// one is signed in or the sign-in has ended at the gateway.
        /// </summary>
        public async Task<string> GetAuthenticationTokenAsync(CancellationToken cancellationToken)
        {
            await _tokenGate.WaitAsync(cancellationToken);
            try
            {
                var userToken = _userToken;
                if (userToken == null)
                {
                    return null;
                }

                if (DateTimeOffset.UtcNow < _accessTokenExpires - ExpiryMargin)
                {
                    return userToken.AccessToken;
                }

                var renewedToken = await _identityService.GetAccessTokenFromRefreshToken(userToken.RefreshToken);
                if (renewedToken == null)
                {
                    // The gateway could not be reached; the old token may still be good.
                    return userToken.AccessToken;
                }

                if (renewedToken.RefreshTokenIsInvalid)
                {
                    return null;
                }

                // A sign-out while the token was being renewed wins.
                if (ReferenceEquals(_userToken, userToken))
                {
                    await SetUserTokenAsync(renewedToken);
                }

                return renewedToken.AccessToken;
            }
            finally
            {
                _tokenGate.Release();
            }
        }

        /// <summary>
        /// Signs in silently with the stored refresh token. A refresh token the gateway refuses is
        /// forgotten; one that could not be checked (no connection) is kept for the next try.
        /// </summary>
        public async Task<bool> TryAuthenticateUser()
        {
            var refreshToken = await _accountStorageService.GetRefreshToken();
            if (string.IsNullOrEmpty(refreshToken))
            {
                IsAuthenticated = false;
                return false;
            }

            var userToken = await _identityService.GetAccessTokenFromRefreshToken(refreshToken);
            if (userToken == null || userToken.RefreshTokenIsInvalid)
            {
                if (userToken != null)
                {
                    _accountStorageService.DeleteRefreshToken();
                }

                IsAuthenticated = false;
                return false;
            }

            userToken.RefreshToken = userToken.RefreshToken ?? refreshToken;
            await SignedInAsync(userToken);
            return true;
        }

        public async Task<bool> SignInAsync(string authorisationCode, CancellationToken cancellationToken)
        {
            var userToken = await _identityService.GetTokenAsync(authorisationCode);
            if (string.IsNullOrEmpty(userToken?.AccessToken))
            {
                IsAuthenticated = false;
                return false;
            }

            await SignedInAsync(userToken);
            return true;
        }

        /// <summary>
        /// SigningOut is raised while the user's token still works, so its handlers can still call
        /// the server; then the sign-in is ended at the gateway and SignedOut is raised. False when
        /// the gateway could not be told; the app has forgotten the sign-in either way.
        /// </summary>
        public async Task<bool> SignOut(CancellationToken exemptedCancellationToken)
        {
            SigningOut?.Invoke(this, new SigningOutEventArgs());

            var identityToken = _userToken?.IdToken;
            _userToken = null;
            IsAuthenticated = false;
            _accountStorageService.DeleteRefreshToken();

            var signedOut = identityToken == null || await _identityService.SignOut(identityToken);

            SignedOut?.Invoke(this, EventArgs.Empty);
            return signedOut;
        }

        public async Task<Uri> GetSignInUrl()
        {
            var signInUrl = await _identityService.CreateAuthorizationRequest();
            return signInUrl == null ? null : new Uri(signInUrl);
        }

        public Uri GetSignInCallbackUrl()
        {
            return _identityService.SignInCallbackUri;
        }

        /// <summary>
        /// Whether the gateway says the user may use Enrol (bookings): the enrol_access claim of
        /// the identity token.
        /// </summary>
        public bool HasEnrolAccess()
        {
            var enrolAccess = ReadIdentityTokenClaims()?["enrol_access"];
            return string.Equals(enrolAccess?.ToString(), "true", StringComparison.OrdinalIgnoreCase);
        }

        private async Task SignedInAsync(UserToken userToken)
        {
            await SetUserTokenAsync(userToken);

            var claims = ReadIdentityTokenClaims();
            var username = (string)claims?["email"] ?? claims?["emails"]?.Values<string>().FirstOrDefault();
            if (!string.IsNullOrWhiteSpace(username))
            {
                await _accountStorageService.SaveUsername(username);
            }

            IsAuthenticated = true;
            SignedIn?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// A renewal may leave out the refresh and identity tokens; the ones held are kept then.
        /// </summary>
        private async Task SetUserTokenAsync(UserToken userToken)
        {
            var previousToken = _userToken;
            userToken.RefreshToken = userToken.RefreshToken ?? previousToken?.RefreshToken;
            userToken.IdToken = userToken.IdToken ?? previousToken?.IdToken;

            _accessTokenExpires = DateTimeOffset.UtcNow.AddSeconds(userToken.ExpiresIn);
            _userToken = userToken;

            if (userToken.RefreshToken != previousToken?.RefreshToken)
            {
                await _accountStorageService.SaveRefreshToken(userToken.RefreshToken);
            }
        }

        /// <summary>
        /// The claims of the identity token (the JWT's middle part), or null without one.
        /// </summary>
        private JObject ReadIdentityTokenClaims()
        {
            var parts = _userToken?.IdToken?.Split('.');
            if (parts == null || parts.Length < 2)
            {
                return null;
            }

            return JObject.Parse(Encoding.UTF8.GetString(Base64Url.Decode(parts[1])));
        }

        /// <summary>
        /// The client is handed out once the bearer token is on it.
        /// </summary>
        private void HttpServiceOnHttpClientCreated(object sender, HttpClientCreatedEventArgs eventArgs)
        {
            eventArgs.Task = AddAuthorizationHeaderAsync(eventArgs.HttpClient);
        }

        private async Task AddAuthorizationHeaderAsync(HttpClient httpClient)
        {
            var accessToken = await GetAuthenticationTokenAsync(CancellationToken.None);
            if (accessToken != null)
            {
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            }
        }
    }
}
