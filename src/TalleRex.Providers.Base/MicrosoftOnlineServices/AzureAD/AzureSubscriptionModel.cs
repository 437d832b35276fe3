namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// An Azure subscription that the tenant's credentials can see: its ARM id, subscription and tenant ids,
/// display name, state and how access to it is authorized.
/// </summary>
public class AzureSubscriptionModel
{
    public string Id { get; set; }
    public string SubscriptionId { get; set; }
    public string TenantId { get; set; }
    public string DisplayName { get; set; }
    public string State { get; set; }
    public string AuthorizationSource { get; set; }
}
