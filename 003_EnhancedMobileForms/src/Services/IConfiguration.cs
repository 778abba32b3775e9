/*
 * Read-only app settings: base URIs and paths held as plain strings that callers must parse,
 * identity gateway client credentials, an array of external browser URIs, plus feature toggles and
 * direct debit settings.
 */
namespace Enhanced.Mobile.Forms.Services
{
    public interface IConfiguration
    {
        string BaseUri { get; }

        string ExternalStorePath { get; }

        string WebUiPath { get; }

        string ApiPath { get; }

        string IdentityGatewayBaseUri { get; }

        string ParentsApiBaseUri { get; }

        string IdentityGatewayClientSecret { get; }

        string IdentityGatewayClientId { get; }

        string[] ExternalBrowserUris { get; }

        FeatureToggles FeatureToggles { get; }

        DirectDebitConfiguration DirectDebitConfiguration { get; }
    }
}
