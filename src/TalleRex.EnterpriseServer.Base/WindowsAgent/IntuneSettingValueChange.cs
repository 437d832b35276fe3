namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: intune setting value change.
/// </summary>
public class IntuneSettingValueChange
{
}
