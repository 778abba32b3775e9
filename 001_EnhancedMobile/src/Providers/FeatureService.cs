/*
 * Asks the web UI's api/Feature/enabled endpoint whether a named feature is on, sending the name
 * as a query object. Anything other than a successful response that parses as true, including any
 * exception, yields false.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Enhanced.Mobile.Contracts;
using Enhanced.Mobile.Forms.Contracts;

namespace Enhanced.Mobile.Providers
{
    public class FeatureService : IFeatureService
    {
        private readonly IEndpointService _endpointService;
        private readonly IHttpService _httpService;

        public FeatureService(
            IEndpointService endpointService,
            IHttpService httpService)
        {
            _endpointService = endpointService;
            _httpService = httpService;
        }

        public async Task<bool> GetFeature(CancellationToken cancellationToken, string name)
        {
            var uri = new Uri(_endpointService.WebUIUri, "api/Feature/enabled");

            try
            {
                var response = await _httpService.GetAsync(uri.ToString(), new { name }, false, cancellationToken);

                // bool.TryParse ignores case, so "True" or "true" enables the feature, while an
                // empty or unrecognised body gives false.
                return bool.TryParse(response, out var value) && value;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
