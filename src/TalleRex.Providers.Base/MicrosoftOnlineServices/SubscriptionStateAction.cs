namespace TalleRex.Providers.Base.MicrosoftOnlineServices;

/// <summary>
/// What a subscription update does: change the quantity, turn renewal back on, or cancel.
/// </summary>
public enum SubscriptionStateAction
{
    UpdateQuantity,
    Renew,
    Cancel
}
