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
	// Groups of their own that the page parts name.
	BlackBerryES = Pbx + 1,
	OfficeOnline,
	ManagementSuite,
}
