namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions;

/// <summary>
/// Tabs of the subscription page (Edit); the Tab query parameter holds the number.
/// </summary>
public enum SubscriptionViewTab
{
    Subscription,
    AddOn,
    AddOns,
    Transactions
}
