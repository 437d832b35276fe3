namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzurePlanSubscriptions;

/// <summary>
/// One page of the partner's billing accounts (Microsoft.Billing).
/// </summary>
public class BillingAccounts : AzureArmPage<BillingAccount>
{
}
