namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzurePlanSubscriptions;

/// <summary>
/// One page of the customers with an Azure plan under a billing account.
/// </summary>
public class AzurePlanCustomers : AzureArmPage<AzurePlanCustomer>
{
}
