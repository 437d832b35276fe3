/*
 * An Azure entitlement of an organization, with plan and entitlement ids, friendly name and status
 * as text.
 */
namespace TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

public class LiveAzureEntitlementUi
{
    public int OrganizationId { get; set; }
    public string OrganizationName { get; set; }
    public string AzurePlanId { get; set; }
    public string EntitlementId { get; set; }
    public string FriendlyName { get; set; }
    public string StatusStr { get; set; }
}
