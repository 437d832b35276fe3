namespace TalleRex.EnterpriseServer.Base.Ecommerce;

/// <summary>
/// An active Azure plan entitlement of an organization that a subscription pays for.
/// </summary>
public class LiveAzureEntitlement
{
    public int OrganizationId { get; set; }
    public string OrganizationName { get; set; }
    public string AzurePlanId { get; set; }
    public string EntitlementId { get; set; }
    public string FriendlyName { get; set; }
    public string StatusStr { get; set; }
}
