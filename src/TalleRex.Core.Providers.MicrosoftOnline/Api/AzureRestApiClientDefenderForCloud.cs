using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;
using Microsoft.Extensions.Http;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DefenderForCloud;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

/// <summary>
/// Azure Resource Manager client slice for 'TalleRex.Providers.Azure.DefenderForCloud'
/// (Defender plans, secure score and security contacts for the targeted subscription).
/// </summary>
public class AzureRestApiClientDefenderForCloud(
    string tenantId,
    string subscriptionId,
    string tenantApplicationId,
    string tenantApplicationSecret,
    IHttpClientFactory httpClientFactory)
    : AzureRestApiClientBase(tenantId, subscriptionId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
{
    /// <summary>
    /// The three Defender endpoints use separate api-versions, including a preview version for
    /// contacts, so each model follows its own contract.
    /// </summary>
    private const string ApiVersionPricings = "2024-01-01";
    private const string ApiVersionSecureScore = "2020-01-01";
    private const string ApiVersionSecurityContacts = "2020-01-01-preview";

    /// <summary>
    /// Retrieves the Defender plan tier (pricingTier) configured for every Defender for Cloud resource type
    /// on the targeted subscription.
    /// </summary>
    /// <returns>Array of <see cref="AzureDefenderPlanItem"/>.</returns>
    public AzureDefenderPlanItem[] GetDefenderPlans()
    {
        var headerParameters = GetRequiredHeaders();
        var result = Task.Run(async () => await RequestManager.Get<AzureDefenderPlans>(
            $"/subscriptions/{SubscriptionId}/providers/Microsoft.Security/pricings?api-version={ApiVersionPricings}",
            "application/json", headerParameters)).Result;
        return result?.Items;
    }

    /// <summary>
    /// Retrieves the Microsoft Defender Secure Score rollup for the targeted subscription.
    /// </summary>
    /// <returns>The <see cref="AzureDefenderSecureScore"/>, or <see langword="null"/> if unavailable.</returns>
    public AzureDefenderSecureScore GetDefenderSecureScore()
    {
        var headerParameters = GetRequiredHeaders();
        // Only the secure score named ascScore is requested, giving the subscription-level rollup
        // rather than per-initiative scores.
        return Task.Run(async () => await RequestManager.Get<AzureDefenderSecureScore>(
            $"/subscriptions/{SubscriptionId}/providers/Microsoft.Security/secureScores/ascScore?api-version={ApiVersionSecureScore}",
            "application/json", headerParameters)).Result;
    }

    /// <summary>
    /// Retrieves the configured security contacts (emails / phone / alert notification settings) on the
    /// targeted subscription.
    /// </summary>
    /// <returns>Array of <see cref="AzureDefenderSecurityContactItem"/>.</returns>
    public AzureDefenderSecurityContactItem[] GetDefenderSecurityContacts()
    {
        var headerParameters = GetRequiredHeaders();
        // A null response yields null, not an empty array, so callers must check for both.
        var result = Task.Run(async () => await RequestManager.Get<AzureDefenderSecurityContacts>(
            $"/subscriptions/{SubscriptionId}/providers/Microsoft.Security/securityContacts?api-version={ApiVersionSecurityContacts}",
            "application/json", headerParameters)).Result;
        return result?.Items;
    }
}
