namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// Which side wins when users are synchronized with a remote Active Directory.
/// </summary>
public enum ADSyncDirection
{
    PanelIsMaster = 0,
    RemoteADIsMaster = 1,
    Bidirectional = 2
}
