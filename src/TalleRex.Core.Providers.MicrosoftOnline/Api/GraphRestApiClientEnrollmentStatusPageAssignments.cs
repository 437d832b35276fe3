/*
 * Manages the assignments of one enrollment configuration profile through the Graph beta
 * endpoints. Reads go through the base class's paginated fetch. Writes replace the full assignment
 * list with a single POST to the assign action. Create and delete therefore work as
 * read-modify-write: fetch the current list, add to it or filter it, then send the whole result
 * back.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

public class GraphRestApiClientEnrollmentStatusPageAssignments : GraphRestApiClientBase
{
    public GraphRestApiClientEnrollmentStatusPageAssignments(string tenantId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory) : base(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
    {
    }

    public GraphEnrollmentStatusPageAssignments GetEnrollmentStatusPageAssignments(string profileId)
    {
        var url = $"{GraphBetaUrl}/deviceManagement/deviceEnrollmentConfigurations/{profileId}/assignments";
        return GetPaginatedResults<GraphEnrollmentStatusPageAssignments, GraphEnrollmentStatusPageAssignmentItem>(url);
    }

    public void SetEnrollmentStatusPageAssignments(string profileId, GraphEnrollmentStatusPageAssignmentItem[] assignments)
    {
        var url = $"{GraphBetaUrl}/deviceManagement/deviceEnrollmentConfigurations/{profileId}/assign";
        // The assign action receives the list wrapped in an object with an assignments property;
        // null fields are left out of the JSON.
        var assignmentRequest = new
        {
            assignments = assignments
        };
        var bodyObject = JsonConvert.SerializeObject(assignmentRequest, Formatting.None, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });

        // The response body is discarded; a failure comes out of Wait as an AggregateException.
        Task.Run(async () =>
        {
            return await RestApiClient.PostAsync<Newtonsoft.Json.Linq.JObject>(url, bodyObject);
        }).Wait();
    }

    public void CreateEnrollmentStatusPageAssignment(string profileId, GraphEnrollmentStatusPageAssignmentItem assignment)
    {
        // A null result or null item list counts as no assignments, so the new one becomes the
        // only entry; no duplicate check is made, so adding an existing assignment sends it twice.
        var currentAssignments = GetEnrollmentStatusPageAssignments(profileId)?.Items ?? Array.Empty<GraphEnrollmentStatusPageAssignmentItem>();
        var updatedAssignments = currentAssignments.ToList();
        updatedAssignments.Add(assignment);

        SetEnrollmentStatusPageAssignments(profileId, updatedAssignments.ToArray());
    }

    public void DeleteEnrollmentStatusPageAssignment(string profileId, string assignmentId)
    {
        var currentAssignments = GetEnrollmentStatusPageAssignments(profileId)?.Items ?? Array.Empty<GraphEnrollmentStatusPageAssignmentItem>();
        // Every assignment whose Id equals the argument is dropped, so a list a, b, c minus b
        // posts a, c; if nothing matches, the unchanged list is still posted.
        var updatedAssignments = currentAssignments.Where(a => a.Id != assignmentId).ToArray();

        SetEnrollmentStatusPageAssignments(profileId, updatedAssignments);
    }
}
