namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: no auto update.
/// </summary>
public enum NoAutoUpdate
{
    Default,
    Disabled,
    Enabled,
}
