namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name.
/// </summary>
public enum DeviceFilterStatusUi
{
    All,
    AllDevices,
    AgentOnline,
    AgentOffline,
    Orphaned,
    AntiVirusNotCompliant,
    NotAzureAdJoined,
    AgentNotUpToDate,
    MissingUpdates,
    NotLoggedInWithAzureAdCredentials,
    LowDriveSpace,
    Workstation,
    NotIntuneJoined,
    FirewallNotCompliant,
    Server,
    NotMeetSizeSla,
    None,
}
