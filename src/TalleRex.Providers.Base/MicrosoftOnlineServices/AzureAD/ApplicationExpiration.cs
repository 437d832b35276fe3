namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// One expiring credential of an application: DisplayName is the credential's own name,
/// AppDisplayName the application's.
/// </summary>
public class ApplicationExpiration
{
    public string AppDisplayName { get; set; }
    public string ApplicationId { get; set; }
    public ApplicationResourceType ResourceType { get; set; }
    public ApplicationExpirationType ExpirationType { get; set; }
    public DateTime ExpirationDate { get; set; }
    public string DisplayName { get; set; }
}
