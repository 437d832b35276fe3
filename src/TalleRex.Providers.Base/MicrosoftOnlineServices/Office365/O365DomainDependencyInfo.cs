namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// A directory object that still references a domain and blocks its removal. Type is "User",
/// "Group", "ServicePrincipal", "Device" or "Unknown"; EmailOrUpn holds the UPN, mail, app id or
/// device id, by type.
/// </summary>
public class O365DomainDependencyInfo
{
    public string Id { get; set; }
    public string Type { get; set; }
    public string DisplayName { get; set; }
    public string EmailOrUpn { get; set; }
}
