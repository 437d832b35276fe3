namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzurePlanSubscriptions;

/// <summary>
/// A customer resource of a billing account (Microsoft.Billing/billingAccounts/customers).
/// </summary>
public class AzurePlanCustomer : AzureArmResource
{
}
