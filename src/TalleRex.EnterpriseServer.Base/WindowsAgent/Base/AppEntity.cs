namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

/// <summary>
/// Windows agent: app entity.
/// </summary>
public class AppEntity
{
}
