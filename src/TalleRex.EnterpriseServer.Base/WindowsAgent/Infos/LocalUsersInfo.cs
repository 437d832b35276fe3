namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Infos;

/// <summary>
/// Windows agent: local users info.
/// </summary>
public class LocalUsersInfo
{
}
