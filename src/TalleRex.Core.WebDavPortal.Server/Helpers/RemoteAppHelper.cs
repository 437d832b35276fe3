using System.Xml;
using TalleRex.Base.Log;
using TalleRex.EnterpriseServer.Code.DnsServers.External;
using TalleRex.Providers.Base.DNS;

namespace TalleRex.Core.WebDavPortal.Server.Helpers
{
    /// <summary>
    /// Finds a user's remote desktop web feed and reads its resources.
    /// </summary>
    public static class RemoteAppHelper
    {
        /// <summary>
        /// The record that RemoteApp and Desktop Connections read for e-mail discovery: a TXT record of this name
        /// under the mail domain holds the feed URL (e.g. "https://rds.example.com/RDWeb/Feed").
        /// </summary>
        private const string FeedDiscoveryRecordPrefix = "_msradc.";

        /// <summary>
        /// The feed URL (without "/webfeed.aspx" and without a trailing slash) of the domain part of an e-mail style
        /// login, from the domain's <c>_msradc</c> TXT record. Null when the login has no domain part, the domain
        /// publishes no http(s) URL there, or the lookup fails.
        /// </summary>
        public static string? GetAppsFeedUrlForUser(IExternalDnsResolver externalDnsResolver, string login)
        {
            var at = login?.LastIndexOf('@') ?? -1;
            if (at < 0 || at == login!.Length - 1)
                return null;

            var recordName = FeedDiscoveryRecordPrefix + login.Substring(at + 1);
            try
            {
                // The lookup is for no organization: the login's domain may be any domain, so the system's policy applies.
                var result = externalDnsResolver.LookupDnsRecords(0, recordName, DnsRecordType.TXT).GetAwaiter().GetResult();
                foreach (var record in result?.Records ?? [])
                {
                    var text = record?.RecordData?.Trim().Trim('"').Trim();
                    if (Uri.TryCreate(text, UriKind.Absolute, out var url) &&
                        (url.Scheme == Uri.UriSchemeHttps || url.Scheme == Uri.UriSchemeHttp))
                        return text!.TrimEnd('/');
                }
            }
            catch (Exception ex)
            {
                Log.WriteWarning($"RemoteAppHelper: lookup of {recordName} failed: {ex.Message}");
            }

            return null;
        }

        /// <summary>
        /// The resources of a feed's XML (webfeed.aspx, namespace tswf): title, icon path (IconRaw, else Icon48,
        /// else Icon32) and .rdp file path, both relative to the feed host. Empty or malformed XML gives an empty list.
        /// </summary>
        public static List<ConnectionResourceInfo> GetConnectionResourceInfo(string connectionXml)
        {
            var result = new List<ConnectionResourceInfo>();
            if (string.IsNullOrEmpty(connectionXml))
                return result;

            try
            {
                var doc = new XmlDocument();
                doc.LoadXml(connectionXml);

                var nsmgr = new XmlNamespaceManager(doc.NameTable);
                nsmgr.AddNamespace("tswf", "http://schemas.microsoft.com/ts/2007/05/tswf");

                var resourceNodes = doc.SelectNodes("/tswf:ResourceCollection/tswf:Publisher/tswf:Resources/tswf:Resource", nsmgr);
                if (resourceNodes == null)
                    return result;

                foreach (XmlNode resource in resourceNodes)
                {
                    var iconPath = resource.SelectSingleNode("tswf:Icons/tswf:IconRaw", nsmgr)
                                   ?? resource.SelectSingleNode("tswf:Icons/tswf:Icon48", nsmgr)
                                   ?? resource.SelectSingleNode("tswf:Icons/tswf:Icon32", nsmgr);
                    var hostingFilePath = resource.SelectSingleNode("tswf:HostingTerminalServers/tswf:HostingTerminalServer/tswf:ResourceFile", nsmgr);

                    result.Add(new ConnectionResourceInfo
                    {
                        Title = resource.Attributes?["Title"]?.Value ?? "",
                        ImageFilePath = iconPath?.Attributes?["FileURL"]?.Value ?? "",
                        AppUrl = hostingFilePath?.Attributes?["URL"]?.Value ?? ""
                    });
                }
            }
            catch (XmlException ex)
            {
                Log.WriteWarning($"RemoteAppHelper: feed XML could not be read: {ex.Message}");
            }

            return result;
        }
    }
}
