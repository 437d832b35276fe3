namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// A directory object that still references a domain: Type is User, Group, ServicePrincipal, Device or Unknown.
/// </summary>
public class O365DomainDependencyInfo
{
    public string Id { get; set; }
    public string Type { get; set; }
    public string DisplayName { get; set; }
    public string EmailOrUpn { get; set; }
}
