/*
 * Creates, reads, updates and deletes Enrollment Status Page profiles in the beta
 * deviceEnrollmentConfigurations collection. That collection holds several configuration kinds, so
 * the list call keeps only items whose OData type matches a constant. Create and update serialize
 * the profile with null values left out. Update sends a PATCH. Each method blocks until its
 * asynchronous call completes.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

public class GraphRestApiClientEnrollmentStatusPages : GraphRestApiClientBase
{
    private const string EspOdataType = "#microsoft.graph.windows10EnrollmentCompletionPageConfiguration";

    public GraphRestApiClientEnrollmentStatusPages(string tenantId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory) : base(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
    {
    }

    public GraphEnrollmentStatusPages GetEnrollmentStatusPages(bool includeAssignments = false)
    {
        var url = $"{GraphBetaUrl}/deviceManagement/deviceEnrollmentConfigurations?$top=1000";
        if (includeAssignments)
        {
            // The expand option is joined with an ampersand because the query string already
            // starts with the top option.
            url += "&$expand=assignments";
        }
        var profiles = GetPaginatedResults<GraphEnrollmentStatusPages, GraphEnrollmentStatusPageItem>(url);
        // Filtering happens after the paginated fetch returns, so the result can hold fewer items
        // than were fetched; a null result or null item list is returned as it is.
        if (profiles?.Items != null)
        {
            profiles.Items = profiles.Items
                .Where(i => string.Equals(i.OdataType, EspOdataType, StringComparison.OrdinalIgnoreCase))
                .ToArray();
        }

        return profiles;
    }

    public GraphEnrollmentStatusPageItem GetEnrollmentStatusPageById(string profileId)
    {
        var url = $"{GraphBetaUrl}/deviceManagement/deviceEnrollmentConfigurations/{profileId}";
        // Unlike the list call, this does not check the OData type, so the id of another
        // configuration kind is still read into a GraphEnrollmentStatusPageItem.
        return Task.Run(async () =>
        {
            return await RestApiClient.GetAsync<GraphEnrollmentStatusPageItem>(url);
        }).Result;
    }

    public GraphEnrollmentStatusPageItem CreateEnrollmentStatusPage(GraphEnrollmentStatusPageItem profile)
    {
        var url = $"{GraphBetaUrl}/deviceManagement/deviceEnrollmentConfigurations";
        // With nulls ignored, only properties that are set on the profile appear in the POST body;
        // the returned item is read from the response.
        var profileObject = JsonConvert.SerializeObject(profile, Formatting.None, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

        return Task.Run(async () =>
        {
            return await RestApiClient.PostAsync<GraphEnrollmentStatusPageItem>(url, profileObject);
        }).Result;
    }

    public GraphEnrollmentStatusPageItem UpdateEnrollmentStatusPage(string profileId, GraphEnrollmentStatusPageItem profile)
    {
        var url = $"{GraphBetaUrl}/deviceManagement/deviceEnrollmentConfigurations/{profileId}";
        // Because nulls are skipped and the verb is PATCH, setting a property to null leaves it
        // out of the request instead of clearing it.
        var profileObject = JsonConvert.SerializeObject(profile, Formatting.None, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

        return Task.Run(async () =>
        {
            return await RestApiClient.PatchAsync<GraphEnrollmentStatusPageItem>(url, profileObject);
        }).Result;
    }

    public void DeleteEnrollmentStatusPage(string profileId)
    {
        var url = $"{GraphBetaUrl}/deviceManagement/deviceEnrollmentConfigurations/{profileId}";

        // The response is discarded; a failed delete comes out of Wait as an AggregateException.
        Task.Run(async () =>
        {
            return await RestApiClient.DeleteAsync<Newtonsoft.Json.Linq.JObject>(url);
        }).Wait();
    }
}
