using Microsoft.Online.SharePoint.TenantAdministration;
using Microsoft.SharePoint.Client;
using MC = TalleRex.Base.Extensions;

using TalleRex.Base.Log;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;

using Group = Microsoft.SharePoint.Client.Group;
using List = Microsoft.SharePoint.Client.List;
using RoleDefinition = TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline.RoleDefinition;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

public partial class SharePointOnlineApiClient
{
    private const string securityGroupClaimPrefix = "c:0t.c|tenant|";
    private const string microsoft365GroupClaimPrefix = "c:0o.c|federateddirectoryclaimprovider|";
    // "Everyone except external users" of the tenant: every member of the organization.
    private const string allUsersClaimTemplate = "c:0-.f|rolemanager|spo-grid-all-users/{0}";

    /// <summary>
    ///     The permissions held on the library: one entry per role assignment, with the permission levels it binds
    ///     (levels other than those of RoleDefinition are named in PermissionLevelsStr only). An entry whose member is
    ///     one of the accounts (a user by its user principal name, a group by its directory object id) carries that
    ///     account as User; a SharePoint group lists its users as Members, holding the group's levels.
    /// </summary>
    private ExternalLogResult<List<LibraryUserPermission>> GetPermissions(ExchangeAccount[] accounts, List list)
    {
        var assignments = list.RoleAssignments;
        ExecuteQueryWithThrottleRetry(() =>
        {
            _siteContext.Load(assignments, all => all.Include(ra => ra.Member, ra => ra.RoleDefinitionBindings));
            _siteContext.ExecuteQuery();
        }, _siteContext.Url);

        var groups = assignments.Select(a => a.Member).OfType<Group>().ToList();
        if (groups.Count > 0)
            ExecuteQueryWithThrottleRetry(() =>
            {
                groups.ForEach(g => _siteContext.Load(g.Users));
                _siteContext.ExecuteQuery();
            }, _siteContext.Url);

        var result = new List<LibraryUserPermission>();
        foreach (var assignment in assignments)
        {
            var names = assignment.RoleDefinitionBindings.Select(r => r.Name).ToList();
            var levels = names.Select(PermissionsHelper.GetRoleDefinition).Where(r => r != RoleDefinition.Undefined)
                .Distinct().ToList();
            var permission = ToPermission(accounts, assignment.Member, levels, string.Join(", ", names));
            if (assignment.Member is Group group)
                permission.Members = group.Users
                    .Select(u => ToPermission(accounts, u, levels, permission.PermissionLevelsStr))
                    .ToArray();
            result.Add(permission);
        }

        return new ExternalLogResult<List<LibraryUserPermission>>
        {
            Log = new ExternalLog().Info($"{result.Count} permission entries on library '{list.Title}'"),
            Result = result
        };
    }

    private static LibraryUserPermission ToPermission(ExchangeAccount[] accounts, Principal member,
        List<RoleDefinition> levels, string levelNames)
    {
        var login = member?.LoginName ?? string.Empty;
        var key = login.Split('|').Last();
        var memberType = member is Group || login.StartsWith(securityGroupClaimPrefix, StringComparison.OrdinalIgnoreCase)
            ? MemberType.SecurityGroup
            : login.StartsWith(microsoft365GroupClaimPrefix, StringComparison.OrdinalIgnoreCase)
                ? MemberType.Microsoft365Group
                : MemberType.User;
        var account = accounts?.FirstOrDefault(a => MC.StringExtensions.EqualsCI(
            a.AccountType.IsSharePointUserType() ? a.UserPrincipalName : a.AzureObjectId, key));

        return new LibraryUserPermission
        {
            User = account,
            UserPrincipalName = (member as User)?.UserPrincipalName ?? account?.UserPrincipalName ?? key,
            SharePointLoginName = login,
            MemberType = memberType,
            PermissionLevels = levels,
            PermissionLevelsStr = levelNames
        };
    }

    /// <summary>
    ///     Puts every user of the organization into the groups that hold the Read level on the new site collection
    ///     (its visitors' group), so the organization can read the site while its owner keeps full control.
    /// </summary>
    private void AssignReadOnlyUsers(string url, Tenant tenant, string owner)
    {
        var web = tenant.GetSiteByUrl(url).RootWeb;
        var assignments = web.RoleAssignments;
        tenant.Context.Load(assignments, all => all.Include(ra => ra.Member, ra => ra.RoleDefinitionBindings));
        tenant.Context.ExecuteQuery();

        var readOnlyGroups = GetReadOnlyGroupName(assignments);
        if (readOnlyGroups.Count == 0)
            return;

        var everyone = web.EnsureUser(string.Format(allUsersClaimTemplate, _tenantId));
        foreach (var groupName in readOnlyGroups)
            web.SiteGroups.GetByName(groupName).Users.AddUser(everyone);
        tenant.Context.ExecuteQuery();
        Log.WriteInfo("Site collection {0} of {1}: organization users added to {2}", url, owner,
            string.Join(", ", readOnlyGroups));
    }
}
