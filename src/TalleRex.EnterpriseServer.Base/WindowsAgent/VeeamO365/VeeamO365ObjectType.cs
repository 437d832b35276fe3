namespace TalleRex.EnterpriseServer.Base.WindowsAgent.VeeamO365;

/// <summary>
/// Windows agent: veeam o365 object type.
/// </summary>
public enum VeeamO365ObjectType
{
    Group,
    User,
    Site,
    Team,
}
