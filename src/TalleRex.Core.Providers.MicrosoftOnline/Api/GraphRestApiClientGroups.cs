/*
 * Manages group membership and reads group data through Microsoft Graph v1.0 REST endpoints,
 * sending every request through the inherited RestApiClient. The list methods follow each page's
 * next link until none remains and return the collected records as an array. The Try methods wrap
 * the add and remove calls, catch one HTTP status, and then query Graph again to decide between
 * returning false and rethrowing. The synchronous methods block on their async versions.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Extensions;
using Newtonsoft.Json.Linq;
using System.Net;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

public class GraphRestApiClientGroups(
    string tenantId,
    string tenantApplicationId,
    string tenantApplicationSecret,
    IHttpClientFactory httpClientFactory)
    : GraphRestApiClientBase(tenantId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
{
    public async Task AddMemberToGroupAsync(string groupId, string memberId)
    {
        string url = $"https://graph.microsoft.com/v1.0/groups/{groupId}/members/$ref";
        // The body is an @odata.id reference to the directory object, which is the form the
        // members/$ref endpoint takes for adding a membership link.
        JObject data = new JObject
        {
            { "@odata.id", $"https://graph.microsoft.com/v1.0/directoryObjects/{memberId}" }
        };

        await RestApiClient.PostAsync(url, data);
    }
    public void AddMemberToGroup(string groupId, string memberId)
    {
        // Blocks the calling thread until the request finishes; GetResult rethrows the original
        // exception rather than wrapping it in an AggregateException.
        AddMemberToGroupAsync(groupId, memberId).GetAwaiter().GetResult();
    }

    public async Task RemoveMemberFromGroupAsync(string groupId, string memberId)
    {
        string url = $"{GraphUrl}/groups/{groupId}/members/{memberId}/$ref";
        await RestApiClient.DeleteAsync(url);
    }
    public void RemoveMemberFromGroup(string groupId, string memberId)
    {
        RemoveMemberFromGroupAsync(groupId, memberId).GetAwaiter().GetResult();
    }

    /// <summary>
    /// This is the same field list as the literal in GetSecurityGroupsForAccessAsync, but that
    /// query does not use this constant, so the two have to be kept in step by hand.
    /// </summary>
    private const string AccessGroupSelect =
        "id,displayName,groupTypes,securityEnabled,mailEnabled,onPremisesSyncEnabled,isAssignableToRole";

    public async Task<GraphAccessGroupRecord[]> GetSecurityGroupsForAccessAsync()
    {
        string? next =
            "https://graph.microsoft.com/v1.0/groups?$filter=securityEnabled eq true&$select=id,displayName,groupTypes,securityEnabled,mailEnabled,onPremisesSyncEnabled,isAssignableToRole&$top=999";
        List<GraphAccessGroupRecord> all = new();
        // A null page or a missing next link ends the loop, and the result holds every page
        // fetched up to that point; $top=999 only asks for large pages.
        while (!string.IsNullOrEmpty(next))
        {
            GraphAccessGroupRecordPage page = await RestApiClient.GetAsync<GraphAccessGroupRecordPage>(next);
            if (page?.Value != null) all.AddRange(page.Value);
            next = page?.NextLink;
        }

        return all.ToArray();
    }

    public Task<GraphAccessGroupRecord?> GetAccessGroupAsync(string groupId)
    {
        // The id is escaped before it goes into the path; TryRemoveMemberAsync treats a non-null
        // result from this lookup as proof that the group exists.
        return RestApiClient.GetOrDefaultOnNotFoundAsync<GraphAccessGroupRecord>(
            $"{GraphUrl}/groups/{Uri.EscapeDataString(groupId)}?$select={AccessGroupSelect}");
    }

    /// <summary>
    /// Lists direct user members only (filters out nested groups, service principals, devices).
    /// </summary>
    public async Task<GraphGroupMemberRecord[]> GetDirectUserMembersAsync(string groupId)
    {
        string? next =
            $"https://graph.microsoft.com/v1.0/groups/{Uri.EscapeDataString(groupId)}/members?$select=id,userPrincipalName,displayName&$top=999";
        List<GraphGroupMemberRecord> all = new();
        while (!string.IsNullOrEmpty(next))
        {
            GraphGroupMemberRecordPage page = await RestApiClient.GetAsync<GraphGroupMemberRecordPage>(next);
            // Non-user members are dropped page by page, so a group holding only devices yields an
            // empty array even after several pages have been read.
            if (page?.Value != null)
                all.AddRange(page.Value.Where(m =>
                    string.Equals(m.ODataType, "#microsoft.graph.user", StringComparison.OrdinalIgnoreCase)));
            next = page?.NextLink;
        }

        return all.ToArray();
    }

    /// <summary>
    /// Returns false if the user was already a direct member (400 duplicate).
    /// </summary>
    public async Task<bool> TryAddMemberAsync(string groupId, string memberId)
    {
        try
        {
            await AddMemberToGroupAsync(groupId, memberId);
            return true;
        }
        catch (HttpRequestExceptionExt ext) when (ext.StatusCode == HttpStatusCode.BadRequest)
        {
            // A 400 alone does not show the cause, so the member list is read: if the id is
            // already there, the add counts as a no-op; otherwise the original exception
            // propagates.
            if (await IsDirectMemberAsync(groupId, memberId))
                return false;
            throw;
        }
    }

    /// <summary>
    /// Returns false if the user was not a direct member (404).
    /// </summary>
    public async Task<bool> TryRemoveMemberAsync(string groupId, string memberId)
    {
        try
        {
            await RemoveMemberFromGroupAsync(groupId, memberId);
            return true;
        }
        catch (HttpRequestExceptionExt ext) when (ext.StatusCode == HttpStatusCode.NotFound)
        {
            // A 404 can mean that either the membership or the group is absent; it is treated as
            // "not a member" only when the group lookup succeeds, so a missing group still throws.
            if (await GetAccessGroupAsync(groupId) != null)
                return false;
            throw;
        }
    }

    /// <summary>
    /// Checks members of every type, fetching only their ids, and returns on the first page with a
    /// case-insensitive id match without requesting later pages.
    /// </summary>
    private async Task<bool> IsDirectMemberAsync(string groupId, string memberId)
    {
        string? next =
            $"https://graph.microsoft.com/v1.0/groups/{Uri.EscapeDataString(groupId)}/members?$select=id&$top=999";
        while (!string.IsNullOrEmpty(next))
        {
            GraphGroupMemberRecordPage page = await RestApiClient.GetAsync<GraphGroupMemberRecordPage>(next);
            if (page?.Value?.Any(m => string.Equals(m.Id, memberId, StringComparison.OrdinalIgnoreCase)) == true)
                return true;
            next = page?.NextLink;
        }

        return false;
    }
}
