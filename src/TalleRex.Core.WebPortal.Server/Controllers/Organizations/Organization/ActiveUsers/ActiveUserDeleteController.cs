/*
 * Handles the HTTP side of deleting an active organization user: the deletion itself, the options
 * that drive it, and lookups of users, Exchange and Exchange Online accounts, addresses,
 * mailboxes, distribution lists and OneDrive data. Every action except GetExchangeAccount passes
 * its arguments unchanged to the injected ActiveUserDeleteService and returns that service's task,
 * so results and failures come from the service. GetExchangeAccount instead calls the Exchange
 * Server proxy held by the base class and maps the result itself.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.DeleteUser;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization.ActiveUsers;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.ActiveUsers;

/// <summary>
/// Every action requires an authenticated caller, and the last two route segments come from the
/// controller and method names, so renaming a method changes its URL.
/// </summary>
[Authorize]
[ApiController]
[Route("api/Organizations/Organization/ActiveUsers/[controller]/[action]")]
public class ActiveUserDeleteController : ControllerBaseExt, IActiveUserDeleteController
{
    /// <summary>
    /// This service holds the logic behind all the forwarding actions, and the controller adds no
    /// other fields.
    /// </summary>
    private readonly ActiveUserDeleteService _activeUserDeleteService;

    public ActiveUserDeleteController(IProxyProvider proxies,
        AuthorizedUserProvider authorizedUser, ActiveUserDeleteService activeUserDeleteService)
        : base(proxies, authorizedUser)
    {
        _activeUserDeleteService = activeUserDeleteService;
    }

    [HttpPost]
    public Task DeleteUser(OrgUserDeletionModel userDeletionModel)
    {
        return _activeUserDeleteService.DeleteUser(userDeletionModel);
    }

    [HttpPost]
    public Task<OrgUserDeletionOptions> GetOptions(int orgItemId, int packageId, int accountId)
    {
        return _activeUserDeleteService.GetOptions(orgItemId, packageId, accountId);
    }

    [HttpPost]
    public Task<OrganizationUserUi[]> GetOrganizationUsers(int orgItemId, OrganizationLocationsUi orgLocation)
    {
        return _activeUserDeleteService.GetOrganizationUsers(orgItemId, orgLocation);
    }


    [HttpPost]
    public Task<ExchangeAccountUi[]> GetExchangeAccounts(int orgItemId)
    {
        return _activeUserDeleteService.GetExchangeAccounts(orgItemId);
    }

    [HttpPost]
    public Task<ExchangeEmailAddressUi[]> GetEmailAddresses(int orgItemId, int accountId)
    {
        return _activeUserDeleteService.GetEmailAddresses(orgItemId, accountId);
    }

    [HttpPost]
    public Task<ExchangeOnlineEmailAddressUi[]> GetExchangeOnlineEmailAddresses(int orgItemId,
        string primaryEmailAddress)
    {
        return _activeUserDeleteService.GetExchangeOnlineEmailAddresses(orgItemId, primaryEmailAddress);
    }

    [HttpPost]
    public Task<EOMailboxRow[]> GetExchangeOnlineMailboxes(int orgItemId)
    {
        return _activeUserDeleteService.GetExchangeOnlineMailboxes(orgItemId);
    }

    [HttpPost]
    public Task<EODistributionGroupRow[]> GetExchangeOnlineDistributionLists(int orgItemId)
    {
        return _activeUserDeleteService.GetExchangeOnlineDistributionLists(orgItemId);
    }

    [HttpPost]
    public Task<O365OneDriveInfoUi> GetOneDriveInfo(int orgItemId, int accountId)
    {
        return _activeUserDeleteService.GetOneDriveInfo(orgItemId, accountId);
    }

    [HttpPost]
    public Task<string[]> GetOneDriveUserNames(int orgItemId, int excludedAccountId)
    {
        return _activeUserDeleteService.GetOneDriveUserNames(orgItemId, excludedAccountId);
    }

    /// <summary>
    /// Reads one account through the shared proxies rather than the service, then converts it with
    /// WebMapper into the UI shape sent to the client.
    /// </summary>
    [HttpPost]
    public async Task<ExchangeAccountUi> GetExchangeAccount(int orgItemId, int accountId)
    {
        var account = await Proxies.ExchangeServer.GetAccountAsync(orgItemId, accountId);

        return WebMapper.ToExchangeAccountUi(account);
    }
}
