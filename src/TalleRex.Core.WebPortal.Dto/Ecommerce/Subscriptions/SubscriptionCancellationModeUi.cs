namespace TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;

/// <summary>
/// Zero means do not cancel, so a default request cancels nothing.
/// </summary>
public enum SubscriptionCancellationModeUi
{
    DoNotCancel = 0,
    EndOfPeriod = 1,
    Immediately = 2,
    // Other names the cancel pages use.
    EndOfBillingPeriod = EndOfPeriod,
    Immediate = Immediately
}
