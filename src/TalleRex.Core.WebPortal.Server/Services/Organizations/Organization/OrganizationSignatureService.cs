/*
 * Reads and updates email-signature assignments for an organization item through the proxy's
 * organizations service. GetEmailSignatureGroupAccounts fetches the group accounts for a signature
 * and then loads every organization user through GetOrganizationUsers. It joins the two on
 * AccountId to add each account's display name and user principal name.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

using TalleRex.Core.WebPortal.Server.Common;

using TalleRex.Providers.Base.HostedSolution;

using System.Linq;

using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;

public class OrganizationSignatureService : IScopedService
{
    private readonly IProxyProvider _proxyProvider;

    public OrganizationSignatureService(IProxyProvider proxyProvider)
    {
        _proxyProvider = proxyProvider;
    }

    public async Task<OrganizationUser[]> GetOrganizationUsers(int orgItemId)
    {
        // Asks for a single page that starts at 0 and has int.MaxValue as its size, so the whole
        // user list comes back in one call.
        var getUsersPaged = await _proxyProvider.Organizations.GetOrganizationUsersPagedSimpleAsync(orgItemId, null, null, null, 0,
            int.MaxValue, -1, 0, null, string.Empty, null, null);
        return getUsersPaged.PageUsers;
    }

    public async Task UpdateUsersWithSignature(EmailSignatureUsersUi model)
    {
        // Duplicate account ids are removed before the update is sent.
        await _proxyProvider.Organizations.UpdateEmailSignatureAccountsAsync(model.OrgItemId, model.SignatureId, model.AccountIds.Distinct().ToArray());
    }

    public async Task<EmailSignatureGroupAccountUi[]> GetEmailSignatureGroupAccounts(int orgItemId, int signatureId)
    {
        var groupAccounts = await _proxyProvider.Organizations.GetEmailSignatureGroupAccountsAsync(orgItemId, signatureId);

        // A null or empty result returns an empty array at once, without loading the users.
        if (groupAccounts == null || groupAccounts.Length == 0)
            return [];

        var users = await GetOrganizationUsers(orgItemId);

        // GroupBy followed by First keeps one user per AccountId, so a repeated id cannot make
        // ToDictionary throw.
        var usersDictionary = users
            .GroupBy(u => u.AccountId)
            .ToDictionary(g => g.Key, g => g.First());

        // Group accounts whose AccountId has no matching user are dropped from the result.
        return groupAccounts
            .Where(g => usersDictionary.ContainsKey(g.AccountId))
            .Select(g => new EmailSignatureGroupAccountUi
            {
                AccountId = g.AccountId,
                DisplayName = usersDictionary[g.AccountId].DisplayName,
                UserPrincipalName = usersDictionary[g.AccountId].UserPrincipalName,
                GroupId = g.GroupId,
                GroupName = g.GroupName
            })
            .ToArray();
    }
}
