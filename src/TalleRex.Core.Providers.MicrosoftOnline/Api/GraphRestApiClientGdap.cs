/*
 * Reads delegated admin relationships and their access assignments on the partner's behalf. The
 * base class receives partnerId in both the partner and tenant positions. The two relationship
 * reads are asynchronous and run inside Utils.RepeatingRunAttempts, keyed on
 * HttpRequestExceptionExt and the RetryableMessages texts. Each follows NextLink until none is
 * returned. Access assignments are paged the same way, but synchronously and with no retry
 * wrapper.
 */
using TalleRex.Base.Common;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Gdap;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

public class GraphRestApiClientGdap : GraphRestApiClientBase
{
    public GraphRestApiClientGdap(string applicationDisplayName, string partnerId, string cspApplicationId, string cspApplicationSecret, string partnerAdminRefreshToken, IHttpClientFactory httpClientFactory) :
        base(applicationDisplayName, partnerId, partnerId, cspApplicationId, cspApplicationSecret, partnerAdminRefreshToken, httpClientFactory)
    { }

    /// <summary>
    /// Message texts passed to the retry helper with the exception type to pick out failures worth
    /// another attempt.
    /// </summary>
    private static readonly string[] RetryableMessages = { "Try again", "GatewayTimeout", "ServiceUnavailable" };

    public async Task<DelegatedAdminRelationshipExt[]> GetDelegatedAdminsRelationShips()
    {
        var url = $"{GraphUrl}/tenantRelationships/delegatedAdminRelationships";
        // The retry wraps the whole paginated read, and each attempt builds a new list, so a
        // failure on a later page starts again from the first page.
        return await Utils.RepeatingRunAttempts(5, 5 * 1000, typeof(HttpRequestExceptionExt), RetryableMessages, async () =>
        {
            return await GetDelegatedAdminRelationships(url);
        });
    }

    public async Task<DelegatedAdminRelationshipExt[]> GetDelegatedAdminsRelationShips(string tenantId)
    {
        // The filter is applied server-side and keeps relationships whose customer tenant id
        // equals the argument.
        var url = $"{GraphUrl}/tenantRelationships/delegatedAdminRelationships?$filter=customer/tenantId eq '{tenantId}'";

        return await Utils.RepeatingRunAttempts(5, 5 * 1000, typeof(HttpRequestExceptionExt), RetryableMessages, async () =>
        {
            return await GetDelegatedAdminRelationships(url);
        });
    }

    private async Task<DelegatedAdminRelationshipExt[]> GetDelegatedAdminRelationships(string url)
    {
        var results = await RestApiClient.GetAsync<DelegatedAdminRelationShips>(url);
        var delegatedAdminRelationships = results.Value.ToList();

        // Each NextLink is requested as given and its page is appended in order; a first response
        // with no link yields just that page, possibly empty.
        while (results.NextLink != null)
        {
            var resultNextLink = results.NextLink;
            results = await RestApiClient.GetAsync<DelegatedAdminRelationShips>(resultNextLink);
            delegatedAdminRelationships.AddRange(results.Value);
        }

        return delegatedAdminRelationships.ToArray();
    }

    public AccessAssignmentExt[] GetAccessAssignments(string adminRelationshipId)
    {
        var url = $"{GraphUrl}/tenantRelationships/delegatedAdminRelationships/{adminRelationshipId}/accessAssignments";
        // There is no retry here: a failure on any page comes out of Result as an
        // AggregateException.
        var results = Task.Run(async () =>
        {
            return await RestApiClient.GetAsync<AccessAssignments>(url);
        }).Result;

        var deviceConfigurations = results.Value.ToList();

        // Pages are collected the same way as for relationships, by following NextLink until the
        // response has none.
        while (results.NextLink != null)
        {
            var resultNextLink = results.NextLink;
            results = Task.Run(async () =>
            {
                return await RestApiClient.GetAsync<AccessAssignments>(resultNextLink);
            }).Result;

            deviceConfigurations.AddRange(results.Value);
        }

        return deviceConfigurations.ToArray();
    }
}
