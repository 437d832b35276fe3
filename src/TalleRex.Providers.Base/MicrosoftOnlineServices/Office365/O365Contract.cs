namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// A customer tenant of the partner (reseller contract).
/// </summary>
public class O365Contract
{
    public Guid TenantId { get; set; }
    public string DisplayName { get; set; }
    public string DefaultDomainName { get; set; }
    public O365ContractTypes Type { get; set; }
}
