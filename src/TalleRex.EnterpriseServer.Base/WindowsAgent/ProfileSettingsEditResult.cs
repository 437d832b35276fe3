namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: profile settings edit result.
/// </summary>
public class ProfileSettingsEditResult
{
}
