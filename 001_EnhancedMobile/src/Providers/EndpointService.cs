using System;
using Enhanced.Mobile.Contracts;
using Enhanced.Mobile.Forms.Services;
using JetBrains.Annotations;

namespace Enhanced.Mobile.Providers
{
    /// <summary>
    /// The server addresses, each the configuration's base address plus its path; OData is served
    /// under the web UI's address.
    /// </summary>
    [UsedImplicitly]
    internal sealed class EndpointService : IEndpointService
    {
        public EndpointService(IConfiguration configuration)
        {
            var baseUri = new Uri(configuration.BaseUri);

            ApiUri = new Uri(baseUri, configuration.ApiPath);
            ExternalStoreUri = new Uri(baseUri, configuration.ExternalStorePath);
            WebUIUri = new Uri(baseUri, configuration.WebUiPath);
            ODataUri = new Uri(WebUIUri, "odata/");
        }

        public Uri ApiUri { get; }

        public Uri ExternalStoreUri { get; }

        public Uri ODataUri { get; }

        public Uri WebUIUri { get; }
    }
}
