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
	BackupM365Copilot,
	Cloud,
	Domains,
	Email,
	ExchangeArchiving,
	ExchangeSecurity,
	ExchangeStorage,
	FileShareAndProfiles,
	HostedSolution,
	HyperV,
	M365AdvLicenses,
	M365AdvancedCloudMgmt,
	M365BasicCloudManagement,
	M365BasicLicenses,
	M365CloudBackup,
	MsSql2016,
	MsSql2022,
	OrganizationServiceLevels,
	OrganizationsDomains,
	Sites,
	Storage,
	Vdi,
	WebHosting,
	DNS,
	DnsServers,
	// Groups of their own that the page parts name.
	BlackBerryES,
	OfficeOnline,
	ManagementSuite,
	// No group: what a service's group name that matches no member reads as (ServiceController.GetServiceInfo).
	Unknown,
	// A licence's shared mailbox resource group (the edit-user page's external e-mail check).
	SharedMailbox,
	// The mail anti-spam group, whose presence in a SmarterMail package shows the accounts list's e-mail security actions.
	AntiSpam,
	// The e-mail security group whose presence shows the domain edit page's e-mail security panel (ResourceGroups.OASIS).
	OASIS,
}
