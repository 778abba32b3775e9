/*
 * Lazily builds one OData client and reuses it until sign-out, when the cached client is dropped
 * and the next call builds a fresh one. The client wraps the HTTP service's client pointed at the
 * OData endpoint and resolves names with a custom matcher. A bearer token is fetched and attached
 * before every request.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Enhanced.Mobile.Contracts;
using Enhanced.Mobile.Forms.Contracts;
using Simple.OData.Client;
using JetBrains.Annotations;
using Enhanced.Mobile.Infrastructure.OData;
using System.Threading;
using MvvmCross.Logging;
using MvvmCross;

namespace Enhanced.Mobile.Providers
{
    [UsedImplicitly]
    internal sealed class UnitOfWork : IUnitOfWork
    {
        private readonly IAuthenticationService _authenticationService;
        private readonly IEndpointService _endpointService;
        private readonly IHttpService _httpService;
        private readonly IMvxLog _log;
        private ODataClient _odataClient;

        public UnitOfWork(IAuthenticationService authenticationService, IEndpointService endpointService,
            IHttpService httpService)
        {
            _log = Mvx.IoCProvider.Resolve<IMvxLogProvider>().GetLogFor<UnitOfWork>();

            _authenticationService = authenticationService;
            // Clearing the field makes the next GetOdataClientAsync build a new client.
            _authenticationService.SignedOut += (s, e) => _odataClient = null;
            _endpointService = endpointService;
            _httpService = httpService;
        }

        public async Task<ODataClient> GetOdataClientAsync()
        {
            if (_odataClient == null)
            {
                _odataClient = await InitNewODataClient();
            }

            return _odataClient;
        }


        private async Task<ODataClient> InitNewODataClient()
        {
            _log.Debug($"OdataUrl {_endpointService.ODataUri}");

            var httpClient = await _httpService.GetHttpClient();
            // Relative OData requests resolve against this address on the client returned by the
            // HTTP service.
            httpClient.BaseAddress = _endpointService.ODataUri;
            // Removes any preset Authorization header; AddOAuthHeader adds one per request
            // instead, so an added header is not duplicated.
            httpClient.DefaultRequestHeaders.Remove("Authorization");
            var settings = new ODataClientSettings(httpClient)
            {
                NameMatchResolver = new EnhancedNameMatchResolver(),
            };
            // The handler runs before each request, so the token is read per request rather than
            // once at construction.
            settings.BeforeRequestAsync += AddOAuthHeader;

            return new ODataClient(settings);
        }

        private async Task AddOAuthHeader(HttpRequestMessage message)
        {
            // With CancellationToken.None, the token fetch cannot be cancelled through the
            // request's caller.
            var token = await _authenticationService.GetAuthenticationTokenAsync(CancellationToken.None);
            message.Headers.Add("Authorization", "Bearer " + token);
        }
    }
}
