namespace TalleRex.Core.WebPortal.Dto.SystemAlerts;

/// <summary>
/// Written from its callers: the alerts that the system alerts service raises.
/// </summary>
public enum SystemAlertType
{
    DbMigrationFailure,
    MsolTokenFailure,
    AipTokenFailure
}
