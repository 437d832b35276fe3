namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: veeam database type.
/// </summary>
public enum VeeamDatabaseType
{
    MsSql,
    PostgreSql,
}
