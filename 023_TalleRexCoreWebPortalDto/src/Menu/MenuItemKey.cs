namespace TalleRex.Core.WebPortal.Dto.Menu;

/// <summary>
/// The numbers identify menu items; Organizations entries run 9 to 22 and Voice is 23. Add new keys
/// at the end.
/// </summary>
public enum MenuItemKey
{
    Account = 0,
    Dashboards = 1,
    Databases = 2,
    Documentation = 3,
    HyperV = 4,
    Mail = 5,
    Organizations = 6,
    Settings = 7,
    Web = 8,
    OrganizationsOrganization = 9,
    OrganizationsAzure = 10,
    OrganizationsMicrosoft365 = 11,
    OrganizationsExchange = 12,
    OrganizationsExchangeOnline = 13,
    OrganizationsSharePoint = 14,
    OrganizationsSharepointEnterprise = 15,
    OrganizationsSharePointOnline = 16,
    OrganizationsMicrosoftTeams = 17,
    OrganizationsCloudFolders = 18,
    OrganizationsRds = 19,
    OrganizationsDevices = 20,
    OrganizationsBackups = 21,
    OrganizationsMicrosoft365Backup = 22,
    Voice = 23
}
