/*
 * Root-relative paths for the web manifest, browser config, static error page and connector
 * consent endpoint.
 */
namespace TalleRex.Core.WebPortal.Shared.Consts
{
    public class Routes
    {
        public const string ManifestJson = "/manifest.json";
        public const string BrowserConfigXml = "/browserconfig.xml";
        public const string ErrorHtm = "/Error.htm";
        public const string ConnectorConsent = "/connector-consent";
    }
}
