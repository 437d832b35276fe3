namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Sql;

/// <summary>
/// An Azure resource as the Resource Manager returns it; Id is its resource path.
/// </summary>
public class AzureSqlLongTermRetentionPolicy
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Type { get; set; }
    public string Location { get; set; }
    public RetentionProperties Properties { get; set; }

    /// <summary>The properties block of the long-term retention policy resource (retentions as ISO 8601 durations).</summary>
    public class RetentionProperties
    {
        public string WeeklyRetention { get; set; }
        public string MonthlyRetention { get; set; }
        public string YearlyRetention { get; set; }
        public int? WeekOfYear { get; set; }
    }
}
