namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device dex event level.
/// </summary>
public enum DeviceDexEventLevel
{
    Critical,
    Error,
    Warning,
    Information,
    Verbose,
}
