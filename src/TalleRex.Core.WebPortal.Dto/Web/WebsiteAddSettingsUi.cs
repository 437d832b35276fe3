/*
 * Carries what adding a website to a package needs: domain, host name, address, DNS records that
 * start empty, SSL and Let's Encrypt flags, and optional WordPress settings. The Domain namespace
 * supplies DnsRecordUi.
 */
using TalleRex.Core.WebPortal.Dto.Domain;

namespace TalleRex.Core.WebPortal.Dto.Web
{
	public class WebsiteAddSettingsUi
	{
		public int PackageId { get; set; }
		public int DomainId { get; set; }
		public string HostName { get; set; }
		public int PackageAddressId { get; set; }
		public List<DnsRecordUi> WebsiteDnsRecords { get; set; } = new List<DnsRecordUi>();
		public bool IgnoreGlobalDnsZone { get; set; }
		public bool EnableSslOnSiteCreation { get; set; }
		public bool LetsEncryptTermsAgreed { get; set; }
		public bool InstallWordpress { get; set; }
		public WordpressInstallSettingsUi? WordpressSettings { get; set; }
	}
}
