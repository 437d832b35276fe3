namespace TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

/// <summary>
/// Active is zero, so a default subscription reads as Active.
/// </summary>
public enum SubscriptionStatus
{
    Active = 0,
    Cancelled = 1,
    // All is the list filter that takes every status.
    All = 2
}
