namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: process ring mode.
/// </summary>
public enum ProcessRingMode
{
    Off,
    On,
    ByHealthBand,
}
