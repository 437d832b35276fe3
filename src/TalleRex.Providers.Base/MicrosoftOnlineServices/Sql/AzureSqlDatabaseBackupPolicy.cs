namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Sql;

/// <summary>
/// The short-term and long-term backup retention of one database of an Azure SQL logical server.
/// The long-term values are ISO 8601 durations as Azure gives them; a value that could not be read
/// stays null.
/// </summary>
public class AzureSqlDatabaseBackupPolicy
{
    public string DatabaseName { get; set; }
    public int? ShortTermRetentionDays { get; set; }
    public int? DiffBackupIntervalHours { get; set; }
    public string LtrWeeklyRetention { get; set; }
    public string LtrMonthlyRetention { get; set; }
    public string LtrYearlyRetention { get; set; }
    public int? LtrWeekOfYear { get; set; }
}
