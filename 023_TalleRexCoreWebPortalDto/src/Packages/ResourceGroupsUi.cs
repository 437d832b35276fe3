using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Packages;

public enum ResourceGroupsUi
{
	/// <summary>
	/// Os is 0 and the rest are numbered by position, so Pbx is 28; add new groups only at the end.
	/// </summary>
	Os = 0,
	Web,
	Ftp,
	Mail,
	MsSqlServer,
	MsSqlServerLinux,
	MySQL,
	MySQLLinux,
	Dns,
	Statistics,
	SharePoint,
	SharepointEnterpriseServer,
	SharepointServer,
	SharepointOnline,
	Exchange,
	HostedOrganizations,
	VirtualPrivateServers,
	CynedexCloudFolders,
	ElraLia,
	ServiceLevels,
	RDS,
	MicrosoftOnlineServices,
	ExchangeOnline,
	EmailSecurity,
	Ecommerce,
	DomainRegistrar,
	System,
	Wsus,
	Pbx,
	// Other names the page parts give existing groups (same numbers).
	ServiceLevel = ServiceLevels,
	RemoteDesktopServices = RDS,
	CloudFolders = CynedexCloudFolders,
	HostedSharePointServer = SharepointServer,
	HostedSharePointServerEnt = SharepointEnterpriseServer,
	SharepointFoundationServer2013 = SharepointServer,
	SharepointServer2013 = SharepointEnterpriseServer,
	ExchangeServer2007 = Exchange,
	Office365 = MicrosoftOnlineServices,
	// Groups of their own that the page parts name.
	BlackBerryES = Pbx + 1,
	OfficeOnline,
	ManagementSuite,
	// Other spellings the database pages (041) use.
	MySql = MySQL,
	MySqlLinux = MySQLLinux,
	SpaceMsSqlServer = MsSqlServer,
}
