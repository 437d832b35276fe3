using System;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// One credential of an application with its end date.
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
