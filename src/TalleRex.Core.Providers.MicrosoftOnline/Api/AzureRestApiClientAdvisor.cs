using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

public class AzureRestApiClientAdvisor : AzureRestApiClientBase
{
    private const string ApiVersionAdvisor = "2023-01-01";

    // Upper bound on how many result pages are followed, so a nextLink that
    // keeps pointing at the same URL cannot loop forever.
    private const int MaxPages = 20;

    public AzureRestApiClientAdvisor(string                tenantId,
                                     string                subscriptionId,
                                     string                tenantApplicationId,
                                     string                tenantApplicationSecret,
                                     System.Net.Http.IHttpClientFactory httpClientFactory)
        : base(tenantId, subscriptionId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
    {
    }

    /// <summary>
    /// Fetches every Advisor recommendation for this subscription, optionally
    /// filtered by category, and follows the nextLink paging until the service
    /// reports no more results.
    ///
    /// truncated is set true if MaxPages was reached; the caller can use this
    /// to surface a log entry so a misconfigured subscription doesn't silently
    /// produce a partial list.
    /// </summary>
    public List<AdvisorRecommendation> GetRecommendations(string category,
                                                          out bool   truncated)
    {
        var all = new List<AdvisorRecommendation>();

        // The path has no leading slash, so it is resolved relative to the request manager's base
        // address.
        var uri = $@"subscriptions/{SubscriptionId}/providers/Microsoft.Advisor/recommendations" + $"?api-version={ApiVersionAdvisor}";

        if (!string.IsNullOrWhiteSpace(category))
            uri += "&$filter=" + Uri.EscapeDataString($"Category eq '{category.Replace("'", "''")}'");

        truncated = false;
        var pages = 0;

        while (!string.IsNullOrEmpty(uri))
        {
            // The check runs before each request, so at most 20 pages are fetched; truncated is
            // set only when a twenty-first link is returned.
            if (pages++ >= MaxPages)
            {
                truncated = true;
                break;
            }

            var requiredHeaders = GetRequiredHeaders();
            var response = Task.Run(async () =>
                                        {
                                            return await RequestManager
                                                       .Get<AdvisorRecommendations>(uri,
                                                                                    "application/json",
                                                                                    requiredHeaders);
                                        }).Result;

            // A page with no items still advances to its nextLink instead of ending the loop.
            if (response?.Value != null)
                all.AddRange(response.Value);

            // Advisor returns absolute URLs with a host prefix. Trim it to
            // keep the request relative to the configured management base.
            uri = ToRelativeUri(response?.NextLink);
        }

        return all;
    }

    /// <summary>
    /// Returns null for a missing link, which ends the paging loop.
    /// </summary>
    private static string ToRelativeUri(string nextLink)
    {
        if (string.IsNullOrEmpty(nextLink))
            return null;

        const string host = "https://management.azure.com/";
        // Only this exact host prefix is removed; a link on any other host is passed through
        // unchanged.
        return nextLink.Replace(host, string.Empty);
    }
    
    /// <summary>
    /// Returns only the first page, with no category filter and no paging.
    /// </summary>
    public AdvisorRecommendations GetRecommendationsList()
    {
        var requiredHeaders = GetRequiredHeaders();
        var uri = $"subscriptions/{SubscriptionId}/" +
                  $"providers/Microsoft.Advisor/recommendations?api-version={ApiVersionAdvisor}";

        return Task.Run(async () =>
                            {
                                return await RequestManager
                                           .Get<AdvisorRecommendations>(uri,
                                                                        "application/json",
                                                                        requiredHeaders);
                            }).Result;
    }

    /// <summary>
    /// Fetches the raw Advisor response as a JObject.
    /// </summary>
    public JObject GetRecommendationsListRaw()
    {
        var requiredHeaders = GetRequiredHeaders();
        var uri = $"subscriptions/{SubscriptionId}/" +
                  $"providers/Microsoft.Advisor/recommendations?api-version={ApiVersionAdvisor}";

        return Task.Run(async () =>
                            {
                                return await RequestManager
                                           .Get<JObject>(uri,
                                                         "application/json",
                                                         requiredHeaders);
                            }).Result;
    }
}
