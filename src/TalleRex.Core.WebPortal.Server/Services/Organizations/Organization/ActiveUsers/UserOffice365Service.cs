/*
 * Builds the Office 365 view model for an organization user by fetching the account's general
 * settings through the organizations proxy and mapping them to the UI user shape.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Organization.ActiveUsers;

public class UserOffice365Service : IScopedService
{
    private readonly IProxyProvider _proxies;
    public UserOffice365Service(IProxyProvider proxies)
    {
        _proxies = proxies;
    }

    public async Task<OrgUserOffice365Model> InitUserOffice365Model(int orgItemId, int accountId)
    {
        // Both ids go unchanged to the proxy, and the call is awaited so mapping runs on the
        // finished result.
        var orgUserResult = await _proxies.Organizations.GetUserGeneralSettingsAsync(orgItemId, accountId);

        return new OrgUserOffice365Model
        {
            OrganizationUser = orgUserResult.ToOrganizationUserUi()
        };
    }
}
