namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzurePlanSubscriptions;

/// <summary>
/// A billing account resource (Microsoft.Billing/billingAccounts).
/// </summary>
public class BillingAccount : AzureArmResource
{
}
