namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device filter status.
/// </summary>
public enum DeviceFilterStatus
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
