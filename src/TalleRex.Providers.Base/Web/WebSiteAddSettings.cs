using System.Collections.Generic;
using TalleRex.Providers.Base.DNS;

namespace TalleRex.Providers.Base.Web;

/// <summary>
/// What a new web site is created with: the space, domain and host name, the IP address, its DNS
/// records, and whether to turn on SSL or install WordPress with it.
/// </summary>
public class WebSiteAddSettings
{
    public int PackageId { get; set; }
    public int DomainId { get; set; }
    public string HostName { get; set; }
    public int PackageAddressId { get; set; }
    public List<DnsRecord> WebsiteDnsRecords { get; set; } = new List<DnsRecord>();
    public bool IgnoreGlobalDNSZone { get; set; }
    public bool EnableSslOnSiteCreation { get; set; }
    public bool LetsEncryptTermsAgreed { get; set; }
    public bool InstallWordpress { get; set; }
    public WordpressInstallSettings? WordpressSettings { get; set; }
}
