namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

/// <summary>
/// Header tabs of an organization user's pages. The server's UserTabsService sends each tab with
/// Key = the member's name, and UserTabs marks the tab whose key is its SelectedTabType's name as active.
/// </summary>
public enum UserTabType
{
    OverviewGeneral,
    UserRoles,
    IntegrationDevices,
    Voice,
    AppDeployments,
    RiskHistory,
    EntraAuth,
    AuditLog,
    BotSettings,
    Passwords,
    Documents,
    Photo,
    Notes,
    Setup,
    Addresses,
    RdsCollections,
    PersonalFolder,
    MemberOf,
    OneDrive,
    Archives,
    Mailboxes,
    O365,
    EntraRoles,
    EntraRolesPim,
    // names the pages pass that no tab of UserTabsService's list carries as its key
    General,
    Integrations,
    OneDriveStorage,
    SetupInstructions,
    Gallery,
    CloudFolders,
    EntraAuthMethods,
    Office365,
    AppDeployment
}
