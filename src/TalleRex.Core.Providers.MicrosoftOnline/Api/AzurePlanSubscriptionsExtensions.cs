using TalleRex.Providers.Base.MicrosoftOnlineServices.AzurePlanSubscriptions;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

/// <summary>
/// Creating a subscription in a customer's Azure plan through the partner's billing account,
/// composed from the calls of <see cref="AzureRestApiClientAzurePlanSubscriptions"/>.
/// </summary>
public static class AzurePlanSubscriptionsExtensions
{
    /// <summary>
    /// Creates a subscription named subscriptionFriendlyName under the customer (tenantId) of the
    /// partner's active Microsoft Partner Agreement billing account, through a subscription alias
    /// (a new alias name when none is given). Returns the alias as Azure answered it: its
    /// provisioning state may still be Accepted.
    /// </summary>
    public static async Task<NewCreatedSubscription> CreateSubscriptionInAzurePlan(this AzureRestApiClientAzurePlanSubscriptions azure,
        string tenantId, string subscriptionFriendlyName, string aliasForNewSubscription)
    {
        var accounts = await azure.GetBillingAccounts();
        var account = Array.Find(accounts?.Value ?? [], a =>
            string.Equals(a.Properties?.AgreementType, "MicrosoftPartnerAgreement", StringComparison.OrdinalIgnoreCase) &&
            string.Equals(a.Properties?.AccountStatus, "Active", StringComparison.OrdinalIgnoreCase))
            ?? throw new InvalidOperationException("No active Microsoft Partner Agreement billing account is visible to the partner application.");

        var billingScope = "/" + account.Id.TrimStart('/') + "/customers/" + tenantId;
        var aliasName = string.IsNullOrEmpty(aliasForNewSubscription) ? Guid.NewGuid().ToString("D") : aliasForNewSubscription;

        return await azure.CreateSubscription(billingScope, subscriptionFriendlyName, aliasName);
    }
}
