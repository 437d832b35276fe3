namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: azure ad migration status.
/// </summary>
public enum AzureAdMigrationStatus
{
    NotSet,
    None,
}
