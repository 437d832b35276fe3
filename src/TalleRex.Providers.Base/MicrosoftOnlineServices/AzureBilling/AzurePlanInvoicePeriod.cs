namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling;

/// <summary>
/// Which Azure plan billing period the unbilled usage is read for: the current one or the last one.
/// </summary>
public enum AzurePlanInvoicePeriod
{
    Current = 0,
    Last = 1
}
