namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: cloud update fallback mode enum.
/// </summary>
public enum CloudUpdateFallbackModeEnum
{
    Off,
    InheritDefaultUpdateType,
}
