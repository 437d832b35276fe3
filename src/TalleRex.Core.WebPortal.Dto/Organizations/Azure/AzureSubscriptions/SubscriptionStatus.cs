/*
 * Statuses numbered 0 to 3; Active is 0, so None is not the default.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSubscriptions;

public enum SubscriptionStatus
{
    Active = 0,
    Suspended = 1,
    Deleted = 2,
    None = 3
}
