namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// A user or group of the directory as shown in a setting's selection (id, name and UPN).
/// </summary>
public class UserAdInfoModel
{
    public string Id { get; set; }
    public string DisplayName { get; set; }
    public string UserPrincipalName { get; set; }
}
