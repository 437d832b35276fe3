/*
 * Wraps the Azure Resource Manager Microsoft.Authorization endpoints for one subscription: listing
 * and looking up role definitions, and listing, creating and deleting role assignments. Each
 * public method gets headers from the base class, then blocks on the async RequestManager call
 * through Task.Run(...).Result, so callers get synchronous results. List reads follow NextLink
 * pages until none is left. Assignment reads fill in each role name with one extra definition
 * lookup per assignment. Deletion picks its targets through SelectAssignmentsToDelete, which keeps
 * only ids inside this subscription's scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

public class AzureRestApiClientAuthorization : AzureRestApiClientBase
{
    /// <summary>
    /// Used by the requests built from this constant; GetRoleDefinitionById and DeleteRoleAsignment
    /// write the same value inline, so changing it here leaves those two as they are.
    /// </summary>
    private const string ApiVersionAuthorization = "2022-04-01";
    private const string MicrosoftAuthorizationProviderNameSpace = "Microsoft.Authorization";

    public AzureRestApiClientAuthorization(string tenantId, string subscriptionId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory) :
        base(tenantId, subscriptionId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
    {
    }

    /// <summary>
    /// Both constructors only pass their arguments to the base, which holds the credentials and the
    /// SubscriptionId that every path below uses.
    /// </summary>
    public AzureRestApiClientAuthorization(string tenantId, string subscriptionId, string cspApplicationId, string cspApplicationSecret, string refreshToken, IHttpClientFactory httpClientFactory) :
        base(tenantId, subscriptionId, cspApplicationId, cspApplicationSecret, refreshToken, httpClientFactory)
    {
    }

    public RoleDefinition[] GetRoleDefinitions()
    {
        var headerParameters = GetRequiredHeaders();

        var roleDefinitionListResult = Task.Run(async () =>
            await RequestManager.Get<RoleDefinitionListResult>($"subscriptions/{SubscriptionId}/" +
                                                               $"providers/{MicrosoftAuthorizationProviderNameSpace}/roleDefinitions" +
                                                               $"?api-version={ApiVersionAuthorization}", "application/json", headerParameters)).Result;

        // The first page seeds the result list; later pages are appended in server order.
        var results = roleDefinitionListResult.RoleDefinitions.ToList();

        // NextLink is an absolute URL, so the management host prefix is removed, leaving a
        // relative path that matches the form of the first request.
        while (roleDefinitionListResult.NextLink != null)
        {
            roleDefinitionListResult = Task.Run(async () =>
                await RequestManager.Get<RoleDefinitionListResult>(roleDefinitionListResult.NextLink.Replace("https://management.azure.com/", ""), "application/json", headerParameters)).Result;

            results.AddRange(roleDefinitionListResult.RoleDefinitions);
        }
        return results.ToArray();
    }

    /// <summary>
    /// Filters on the server by exact role name and returns the first match, or null when nothing
    /// matches.
    /// </summary>
    public RoleDefinition GetRoleDefinition(string roleName)
    {
        var headerParameters = GetRequiredHeaders();

        return Task.Run(async () =>
            await RequestManager.Get<RoleDefinitionListResult>($"subscriptions/{SubscriptionId}/" +
                                                               $"providers/{MicrosoftAuthorizationProviderNameSpace}/" +
                                                               $"roleDefinitions?$filter=roleName eq '{EscapeODataLiteral(roleName)}'" +
                                                               $"&api-version={ApiVersionAuthorization}", "application/json", headerParameters)).Result.RoleDefinitions.FirstOrDefault();
    }


    /// <summary>
    /// The id is used as the whole request path, so it must be a full resource id such as the
    /// RoleDefinitionId carried in assignment properties.
    /// </summary>
    public RoleDefinition GetRoleDefinitionById(string roleDefinitionId)
    {
        var headerParameters = GetRequiredHeaders();
        return Task.Run(async () =>
            await RequestManager.Get<RoleDefinition>($"{roleDefinitionId}?disambiguation_dummy&api-version=2022-04-01", "application/json", headerParameters)).Result;
    }


    /// <summary>
    /// Returns an existing assignment of the role to the principal when there is one; otherwise it
    /// creates one.
    /// </summary>
    public RoleAssignment AssignRoleIfNotExists(string principalId, string roleName)
    {
        var role = GetRoleDefinition(roleName);
        if (role == null)
        {
            throw new ArgumentException($"No role definition named '{roleName}' was found.", nameof(roleName));
        }

        // Compares full definition ids, ignoring case. This call reads every assignment page for
        // the principal and performs one definition lookup per assignment.
        var existing = GetRoleAsignments(principalId).FirstOrDefault(assignment => assignment.Properties.RoleDefinitionId.Equals(role.Id, System.StringComparison.OrdinalIgnoreCase));
        if (existing != null)
        {
            return existing;
        }

        var roleAssignmentProperties = new RoleAssignmentCreateParameters
        {
            Properties = new RoleAssignmentProperties
            {
                PrincipalId = principalId,
                RoleDefinitionId = role.Id
            }
        };

        var headerParameters = GetRequiredHeaders();

        // A fresh GUID names the new assignment, which is PUT at subscription scope.
        return Task.Run(async () =>
            await RequestManager.Put<RoleAssignment>($"subscriptions/{SubscriptionId}/providers/{MicrosoftAuthorizationProviderNameSpace}/" +
                                                     $"roleAssignments/{Guid.NewGuid()}?api-version={ApiVersionAuthorization}", "application/json", headerParameters, roleAssignmentProperties)).Result;
    }

    /// <summary>
    /// Reads every page of the subscription's role assignments that the filter (empty, or
    /// "$filter=...&amp;") selects.
    /// </summary>
    private List<RoleAssignment> GetRoleAssignmentPages(string filter, HeaderParameters headerParameters)
    {
        // The filter is either empty or ends in "&", so api-version follows it directly, e.g.
        // "roleAssignments?$filter=principalId eq 'p'&api-version=2022-04-01".
        var assignmentListResult = Task.Run(async () =>
            await RequestManager.Get<RoleAssignmentListResult>($"subscriptions/{SubscriptionId}/" +
                                                               $"providers/{MicrosoftAuthorizationProviderNameSpace}/roleAssignments?" +
                                                               $"{filter}api-version={ApiVersionAuthorization}", "application/json", headerParameters)).Result;

        var results = assignmentListResult.RoleAssignments.ToList();

        // Paging works as in GetRoleDefinitions.
        while (assignmentListResult.NextLink != null)
        {
            assignmentListResult = Task.Run(async () =>
                await RequestManager.Get<RoleAssignmentListResult>(assignmentListResult.NextLink.Replace("https://management.azure.com/", ""), "application/json", headerParameters)).Result;

            results.AddRange(assignmentListResult.RoleAssignments);
        }

        return results;
    }

    /// <summary>
    /// The trailing "&amp;" is what lets GetRoleAssignmentPages append api-version without a
    /// separator of its own.
    /// </summary>
    private static string PrincipalFilter(string principalId) => $"$filter=principalId eq '{EscapeODataLiteral(principalId)}'&";

    public RoleAssignment[] GetRoleAsignments(string principalId)
    {
        var results = GetRoleAssignmentPages(PrincipalFilter(principalId), GetRequiredHeaders());

        foreach (var roleAssignment in results)
        {
            // Each assignment costs one extra GET to resolve its role name, so the request count
            // grows with the number of assignments.
            roleAssignment.Properties.RoleName = GetRoleDefinitionById(roleAssignment.Properties.RoleDefinitionId).Properties.RoleName;
        }
   
        return results.ToArray();
    }

    public RoleAssignment[] GetRoleAsignmentsAll()
    {
        // An empty filter returns every assignment visible at the subscription scope, not those of
        // one principal.
        var results = GetRoleAssignmentPages("", GetRequiredHeaders());

        foreach (var roleAssignment in results)
        {
            roleAssignment.Properties.RoleName = GetRoleDefinitionById(roleAssignment.Properties.RoleDefinitionId).Properties.RoleName;
        }
   
        return results.ToArray();
    }

    public void DeleteRoleAsignment(string principalId, string roleName)
    {
        var roleDefinition = GetRoleDefinition(roleName);
        var headerParameters = GetRequiredHeaders();

        // All pages of assignments are read here, as in GetRoleAsignments.
        var roleAssignments = GetRoleAssignmentPages(PrincipalFilter(principalId), headerParameters);

        // Target selection is separate and static, so it can be exercised without any HTTP calls.
        var toBeDeleted = SelectAssignmentsToDelete(roleAssignments, SubscriptionId, roleDefinition.Id, roleName);

        foreach (RoleAssignment roleAssignment in toBeDeleted)
        {
            // Deletes run one at a time, each waited on before the next. The assignment's Id is a
            // full resource id and serves as the path.
            Task.Run(async () =>
                await RequestManager.Delete(roleAssignment.Id + "?api-version=2022-04-01", headerParameters)).Wait();
        }
    }

    /// <summary>Role assignments that resolve to <paramref name="roleDefinitionId"/> (GUID compare).
    /// Prefers ids already in this subscription scope; if only inherited (e.g. MG) assignments match,
    /// throws instead of falling back to other subscriptions (those would fail DELETE).</summary>
    public static RoleAssignment[] SelectAssignmentsToDelete(
        System.Collections.Generic.IEnumerable<RoleAssignment> roleAssignments,
        string subscriptionId,
        string roleDefinitionId,
        string roleName)
    {
        // Only the trailing GUID is compared, so the same definition matches even when referenced
        // under a different prefix, e.g. ".../roleDefinitions/abc" gives "abc".
        var roleGuid = LastSegment(roleDefinitionId);
        var matching = (roleAssignments ?? Enumerable.Empty<RoleAssignment>())
            .Where(assignment => roleGuid.Length > 0 && roleGuid.Equals(
                LastSegment(assignment.Properties?.RoleDefinitionId),
                StringComparison.OrdinalIgnoreCase))
            .ToArray();

        // The trailing slash stops "/subscriptions/ab/" from also matching ids under
        // "/subscriptions/abc/".
        var subscriptionScope = "/subscriptions/" + subscriptionId + "/";
        var forSubscription = matching
            .Where(assignment => assignment.Id != null && assignment.Id.StartsWith(subscriptionScope, StringComparison.OrdinalIgnoreCase))
            .ToArray();

        // This throws only when some assignments match but none lie in scope; with no matches at
        // all, an empty array is returned and nothing is deleted.
        if (forSubscription.Length == 0 && matching.Length > 0)
        {
            throw new InvalidOperationException(
                $"The '{roleName}' role is inherited from outside subscription '{subscriptionId}' " +
                "(for example from a management group) and can only be removed where it was assigned.");
        }

        return forSubscription;
    }

    private static string LastSegment(string id)
    {
        // Null gives an empty string; a trailing slash is trimmed before splitting, so "a/b/"
        // yields "b".
        return (id?.TrimEnd('/').Split('/').LastOrDefault()) ?? string.Empty;
    }

    private static string EscapeODataLiteral(string value)
    {
        // Null input stays null.
        return value?.Replace("'", "''");
    }
}
