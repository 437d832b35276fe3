namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: win agent settings key info.
/// </summary>
public class WinAgentSettingsKeyInfo
{
}
