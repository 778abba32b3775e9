using System;

namespace Enhanced.Mobile.Forms.Services
{
    /// <summary>
    /// The app's settings. Every server address is built from one base address: the environment
    /// variable ENHANCED_SERVER_URL when it is set, else http://127.0.0.1:5080/ (the server
    /// stand-in). The addresses are read once, when the configuration is made. The feature toggles
    /// start in the app's normal state: the new bookings calendar, billing per centre, the
    /// centres list and linking a centre are on; the journeys home layout and the bookings test
    /// tile are off. FeatureToggles is one object, so a test may switch a toggle on it.
    /// </summary>
    public class Configuration : IConfiguration
    {
        public const string ServerUrlVariable = "ENHANCED_SERVER_URL";

        public const string DefaultServerUrl = "http://127.0.0.1:5080/";

        public Configuration()
        {
            var serverUrl = Environment.GetEnvironmentVariable(ServerUrlVariable);
            if (string.IsNullOrWhiteSpace(serverUrl))
            {
                serverUrl = DefaultServerUrl;
            }

            // A base without a closing "/" would lose its last segment when the paths are added.
            var baseUri = new Uri(serverUrl.Trim().TrimEnd('/') + "/");

            BaseUri = baseUri.AbsoluteUri;
            ParentsApiBaseUri = baseUri.AbsoluteUri;
            IdentityGatewayBaseUri = new Uri(baseUri, "identity/").AbsoluteUri;
            ExternalBrowserUris = new[] { new Uri(baseUri, "identity/terms").AbsoluteUri };
            DirectDebitConfiguration = new DirectDebitConfiguration
            {
                SuccessRedirectUrl = new Uri(baseUri, "directdebit/success").AbsoluteUri,
                FailureRedirectUrl = new Uri(baseUri, "directdebit/failure").AbsoluteUri
            };
        }

        public string BaseUri { get; }

        public string ExternalStorePath => string.Empty;

        public string WebUiPath => string.Empty;

        public string ApiPath => "api/";

        public string IdentityGatewayBaseUri { get; }

        public string ParentsApiBaseUri { get; }

        public string IdentityGatewayClientSecret => "stand-in-secret";

        public string IdentityGatewayClientId => "enhanced-mobile";

        public string[] ExternalBrowserUris { get; }

        public FeatureToggles FeatureToggles { get; } = new FeatureToggles
        {
            ViewJourneysOnHome = false,
            ViewListOfCentres = true,
            ViewBookings = false,
            LinkToCentres = true,
            EnableBookingsForAllParents = true,
            FilterBillingDetailsByCenter = true
        };

        public DirectDebitConfiguration DirectDebitConfiguration { get; }
    }
}
