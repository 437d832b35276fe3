namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// One app registration with the permissions it requests and whether any still needs admin consent.
/// </summary>
public class AppConsentSignalItem
{
    public string AppId { get; set; }
    public string DisplayName { get; set; }
    public string[] RequestedPermissions { get; set; }
    public bool RequiresAdminConsent { get; set; }
}
