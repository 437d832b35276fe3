/*
 * Exposes endpoints for importing Microsoft 365 users into an organization, all through the
 * MicrosoftOnline and Organizations proxies. Users and their alternate emails are fetched for
 * display. The import itself is started as a task with the organization's owning user attached. A
 * separate call clears the pending-import flag in the organization's O365 settings.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Providers.Base.HostedSolution;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.ActiveUsers.SharedControls;

[Authorize]
[ApiController]
[Route("api/Organizations/Organization/ActiveUsers/SharedControls/[controller]/[action]")]
public class O365UsersImportController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : ControllerBaseExt(proxies, authorizedUser), IO365UsersImportController
{
    [HttpPost]
    public async Task<ExchangeAccountUi[]> GetO365UsersForImport(int orgItemId)
    {
        // Item id 0 returns an empty array with no proxy call; GetAlternateEmailsForAllUsers does
        // the same with an empty dictionary.
        if (orgItemId == 0)
        {
            return [];
        }

        var excAccounts = await Proxies.MicrosoftOnline.GetO365UsersForImportAsync(orgItemId);
        return excAccounts.ToArray(WebMapper.ToExchangeAccountUi);
    }

    [HttpPost]
    public async Task<Dictionary<string, string>> GetAlternateEmailsForAllUsers(int orgItemId)
    {
        if (orgItemId == 0)
        {
            return [];
        }

        return await Proxies.MicrosoftOnline.GetAlternateEmailsForAllUsersAsync(orgItemId);
    }

    /// <summary>
    /// Reads the full O365 settings, changes only the pending flag, and writes the whole object
    /// back, so the other settings keep their stored values.
    /// </summary>
    public async Task ClearAADUsersImportPending(int orgItemId)
    {
        var orgO365Settings = await Proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);
        orgO365Settings.AADUsersImportPending = false;
        await Proxies.Organizations.UpdateOrganizationO365SettingsAsync(orgItemId, orgO365Settings);
    }

    [HttpPost]
    public async Task<int> RunImportAadUsersTask(int orgItemId, ExchangeAccountUi[] accounts, int locationId, int serviceLevelId, bool sendPasswordReset)
    {
        // The owning user is reached through the organization, then its package, then the
        // package's user, and is passed to the import task.
        var org = await Proxies.Organizations.GetOrganizationAsync(orgItemId);
        var orgPackage = await Proxies.Packages.GetPackageAsync(org.PackageId);
        var orgUser = await Proxies.Users.GetUserByIdAsync(orgPackage.UserId);

        var exchangeAccounts = accounts.ToArray(WebMapper.ToExchangeAccount);
        int result = await Proxies.MicrosoftOnline.RunImportAADUsersTaskAsync(orgItemId, exchangeAccounts, locationId, serviceLevelId, orgUser, sendPasswordReset);

        // Error codes arrive as the integer result and are thrown as API exceptions, so the client
        // sees a failure rather than a number.
        if (ApiExceptionHelper.IsError(result))
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }

        return result;
    }
}
