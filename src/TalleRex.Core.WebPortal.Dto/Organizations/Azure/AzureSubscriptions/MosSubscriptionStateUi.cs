/*
 * Subscription states numbered 0 to 4, with Active as the default 0.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSubscriptions;

public enum MosSubscriptionStateUi
{
    Active = 0,
    Suspended = 1,
    Deleted = 2,
    Disabled = 3,
    Other = 4
}
