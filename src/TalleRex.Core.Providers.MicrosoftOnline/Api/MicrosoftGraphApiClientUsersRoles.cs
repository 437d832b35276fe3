/*
 * Wraps Microsoft Graph directory-role calls in blocking methods, using the Graph client inherited
 * from the base class. They read the role template ids a user holds, change a user's role
 * membership, list role templates, and list a role's user members. Adding, removing and listing
 * members first pass through GetDirectoryRole, which turns a role template id into the tenant's
 * directory role object. When no role matches, those methods do nothing or return an empty list.
 * Every Graph call blocks through Result or Wait, so failures arrive wrapped in
 * AggregateException.
 */
using AngleSharp.Common;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using TalleRex.Base.Extensions;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using DirectoryRole = Microsoft.Graph.Models.DirectoryRole;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

public class MicrosoftGraphApiClientUsersRoles : MicrosoftGraphApiClient
{
    public MicrosoftGraphApiClientUsersRoles(string clientId, string clientSecret, string tenantId)
    : base(clientId, clientSecret, tenantId)
    {
    }

    public MicrosoftGraphApiClientUsersRoles(string clientId, string clientSecret, string refreshToken, IHttpClientFactory httpClientFactory)
    : base(clientId, clientSecret, refreshToken, httpClientFactory)
    {
    }

    public string[] GetUserRolesTemplateIds(string userObjectId, string userPrincipalName)
    {
        // Graph accepts either an object id or a user principal name as the user key.
        // TransitiveMemberOf also returns memberships reached through nested groups, not only
        // direct ones.
        DirectoryObjectCollectionResponse directoryObjectCollectionResponse = Task.Run<DirectoryObjectCollectionResponse>(async () => await Client.Users[userObjectId.IsNullOrEmptyThen(userPrincipalName)].TransitiveMemberOf.GetAsync()).Result;
        // A missing response gives null, which is distinct from the empty array returned when the
        // user holds no roles.
        if (directoryObjectCollectionResponse == null)
        {
            return null;
        }

        List<DirectoryObject> directoryObjects = directoryObjectCollectionResponse.Value;
        if (directoryObjects == null)
        {
            return null;
        }

        // Each object is flattened into a dictionary keyed by property name. The type filter runs
        // before the RoleTemplateId lookup, so entries of other types, which lack that key, are
        // never indexed.
        return directoryObjects.Select(o => o.ToDictionary()).Where(d => d["OdataType"].EqualsCI("#microsoft.graph.directoryRole")).Select(d => d["RoleTemplateId"]).ToArray();
    }

    public void AddRoleMember(string userObjectId, string roleTemplateId)
    {
        DirectoryRole directoryRole = GetDirectoryRole(roleTemplateId);
        ReferenceCreate add = new ReferenceCreate() { OdataId = "https://graph.microsoft.com/v1.0/directoryObjects/" + userObjectId };
        // When no role matches the template id, nothing is posted and the method returns without
        // error.
        if (directoryRole != null)
        {
            Client.DirectoryRoles[directoryRole.Id].Members.Ref.PostAsync(add).Wait();
        }
    }

    public void RemoveRoleMember(string userObjectId, string roleTemplateId)
    {
        DirectoryRole directoryRole = GetDirectoryRole(roleTemplateId);
        if (directoryRole != null)
        {
            // A null user id is replaced with an empty key before the request path is built.
            Client.DirectoryRoles[directoryRole.Id].Members[userObjectId ?? ""].Ref.DeleteAsync().Wait();
        }
    }

    private DirectoryRole GetDirectoryRole(string roleTemplateId)
    {
        // Single quotes are doubled to escape the OData string literal, so template id a'b becomes
        // the filter RoleTemplateId eq 'a''b'. A null id gives eq ''.
        DirectoryRoleCollectionResponse directoryRoleCollectionResponse = Task.Run<DirectoryRoleCollectionResponse>(async () => await Client.DirectoryRoles.GetAsync(config => config.QueryParameters.Filter = $"RoleTemplateId eq '{roleTemplateId?.Replace("'", "''")}'")).Result;
        if (directoryRoleCollectionResponse == null)
        {
            return null;
        }

        List<DirectoryRole> directoryRoles = directoryRoleCollectionResponse.Value;
        if (directoryRoles == null)
        {
            return null;
        }

        // The first match is taken, or null when the list is empty.
        return directoryRoles.FirstOrDefault();
    }

    public DirectoryRoleTemplate[] GetDirectoryRoleTemplates()
    {
        // Returns null when either the response or its Value is missing.
        return Task.Run(async () => await Client.DirectoryRoleTemplates.GetAsync()).Result?.Value?.ToArray();
    }

    public List<MsolRoleMember> GetRoleMembers(string roleTemplateId)
    {
        DirectoryRole role = GetDirectoryRole(roleTemplateId);
        if (role == null)
        {
            // An unknown role gives an empty list, whereas a missing response or Value below gives
            // null, so callers must handle both.
            return new List<MsolRoleMember>();
        }

        DirectoryObjectCollectionResponse directoryObjectCollectionResponse = Task.Run(
            async () => await Client.DirectoryRoles[role.Id].Members.GetAsync()).Result;
        if (directoryObjectCollectionResponse == null)
        {
            return null;
        }

        List<DirectoryObject> directoryObjects = directoryObjectCollectionResponse.Value;
        if (directoryObjects == null)
        {
            return null;
        }

        // Only User members are kept and other member kinds are dropped, which is why
        // RoleMemberType is always "User".
        return directoryObjects.OfType<User>().Select(
            m => new MsolRoleMember
            {
                ObjectId = m.Id,
                RoleMemberType = "User",
                DisplayName = m.DisplayName,
                EmailAddress = m.Mail,
            }).ToList();
    }
}
