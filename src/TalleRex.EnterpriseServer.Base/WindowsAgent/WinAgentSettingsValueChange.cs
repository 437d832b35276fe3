namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: win agent settings value change.
/// </summary>
public class WinAgentSettingsValueChange
{
}
