namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// Settings of the Azure backup protected items of an organization (e.g. the minimum SQL retention in days).
/// </summary>
public class AzureBackupsProtectedItemsSettings
{
    public int ItemId { get; set; }
    public string AzureId { get; set; }
    public int? MinSqlRetentionDaysCount { get; set; }
    public bool Archived { get; set; }
}
