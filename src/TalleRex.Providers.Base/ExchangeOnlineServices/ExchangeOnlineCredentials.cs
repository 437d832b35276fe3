using System.Security.Cryptography.X509Certificates;
using System.Text.Json.Serialization;

namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// What an Exchange Online (or Security &amp; Compliance) session is opened with: the tenant, the
/// app and its certificate, and the user acting. KeySuffix tells apart sessions cached for one
/// tenant.
/// </summary>
public class ExchangeOnlineCredentials
{
    public string UserName { get; set; }
    public string TenantId { get; set; }
    public string TenantPrincipalName { get; set; }
    public string TenantOnmicrosoftDomain { get; set; }
    public string AppId { get; set; }
    public string KeySuffix { get; set; }
    public int PanelUserId { get; set; }

    /// <summary>
    /// Loaded where the session is opened; it does not travel with the credentials.
    /// </summary>
    [JsonIgnore]
    public X509Certificate2 TenantCertificate { get; set; }
}
