namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Sql;

/// <summary>
/// An Azure resource as the Resource Manager returns it; Id is its resource path.
/// </summary>
public class AzureSqlShortTermRetentionPolicy
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Type { get; set; }
    public string Location { get; set; }
    public RetentionProperties Properties { get; set; }

    /// <summary>The properties block of the short-term retention policy resource.</summary>
    public class RetentionProperties
    {
        public int? RetentionDays { get; set; }
        public int? DiffBackupIntervalInHours { get; set; }
    }
}
