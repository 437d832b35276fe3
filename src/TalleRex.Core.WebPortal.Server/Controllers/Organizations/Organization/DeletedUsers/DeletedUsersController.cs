/*
 * Lists, counts, deletes and restores an organization's deleted users through the Organizations
 * and MicrosoftOnline proxies on the base class, and maps the results with WebMapper. Delete and
 * restore get back an integer result code, which ApiExceptionHelper turns into an exception when
 * it marks an error. Checks for restorability, a running restore, license matches, seat purchases
 * and busy offers support the restore step, where RestoreUser submits the caller's choices as one
 * task model.
 */
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.DeletedUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.DeletedUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.EnterpriseServer.Base.Common;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.DeletedUsers;

[Authorize]
[ApiController]
[Route("api/Organizations/Organization/DeletedUsers/[controller]/[action]")]
public class DeletedUsersController : ControllerBaseExt, IDeletedUsersController
{
    public DeletedUsersController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
        : base(proxies, authorizedUser)
    {
    }

    [HttpPost]
    public Task<TablePagedDataUi<OrganizationDeletedUserRow>> GetDeletedUsers(
        DataQueryOptionsUi dataQueryOptions, int orgItemId)
    {
        // Checking for null before delegating to the async helper throws straight to the caller
        // instead of inside a returned task.
        ArgumentNullException.ThrowIfNull(dataQueryOptions, nameof(dataQueryOptions));

        return GetDeletedUsersAsync(dataQueryOptions, orgItemId);
    }

    private async Task<TablePagedDataUi<OrganizationDeletedUserRow>> GetDeletedUsersAsync(DataQueryOptionsUi dataQueryOptionsUi, int orgItemId)
    {
        // Total is the full record count, while Data holds only the current page's rows, so the
        // client can page through the results.
        var dataQueryOptions = WebMapper.ToDataQueryOptions(dataQueryOptionsUi);

        var users = await Proxies.Organizations.GetOrganizationDeletedUsersPagedAsync(orgItemId, dataQueryOptions);

        return new TablePagedDataUi<OrganizationDeletedUserRow>
        {
            Total = users.RecordsCount,
            Data = WebMapper.ToArray(users.PageDeletedUsers, WebMapper.ToOrganizationDeletedUserRow)
        };
    }

    [HttpPost]
    public async Task<OrganizationDeletedUserRow[]> GetDeletedUsersAll(int orgItemId)
    {
        // Default-constructed query options stand in for client options here, so those defaults
        // decide which rows come back.
        var users = await Proxies.Organizations.GetOrganizationDeletedUsersPagedAsync(orgItemId, new DataQueryOptions());

        return WebMapper.ToArray(users.PageDeletedUsers, WebMapper.ToOrganizationDeletedUserRow);
    }

    [HttpPost]
    public async Task DeleteUser(int orgItemId, int accountId)
    {
        // The check below turns an error code into an API exception; any other code completes the
        // call with no value.
        int result = await Proxies.Organizations.DeleteUserAsync(orgItemId, accountId, false, false);

        if (ApiExceptionHelper.IsError(result)) throw ApiExceptionHelper.CreateApiException(result);
    }

    [HttpPost]
    public async Task<string> GetLinkToOneDrive(int orgItemId, string userPrincipalName)
    {
        var link = await Proxies.MicrosoftOnline.GetLinkToOneDriveAsync(orgItemId, userPrincipalName);

        return link;
    }

    [HttpPost]
    public async Task<int> GetDeletedUsersCount(int orgItemId)
    {
        var count = await Proxies.Organizations.GetOrganizationDeletedUsersCountAsync(orgItemId);

        return count;
    }

    [HttpPost]
    public async Task<int> GetDisabledUsersCount(int orgItemId)
    {
        var count = await Proxies.Organizations.GetOrganizationDisabledUsersCountAsync(orgItemId);

        return count;
    }

    [HttpPost]
    public async Task<bool> IsUserRestorable(int orgItemId, int accountId)
    {
        // If the recycle bin check throws any exception, the code falls back to the local deleted
        // record. The user counts as restorable only if that record exists and DeletedOn is less
        // than 30 days ago by local time, so a deletion 10 days ago gives true and one 31 days ago
        // gives false.
        try
        {
            return await Proxies.Organizations.IsUserRestorableFromAzureRecycleBinAsync(orgItemId, accountId);
        }
        catch (Exception)
        {
            var deleted = await Proxies.Organizations.GetOrganizationDeletedUserAsync(orgItemId, accountId);

            return deleted != null && deleted.DeletedOn.AddDays(30) > DateTime.Now;
        }
    }

    [HttpPost]
    public async Task<bool> IsRestoreInProgress(int accountId)
    {
        var task = await Proxies.Organizations.GetRestoreUserTaskAsync(accountId);

        return task != null;
    }

    [HttpPost]
    public async Task<LicenseRestoreMatchUi[]> MatchLicensesForRestore(int orgItemId, int accountId)
    {
        var matches = await Proxies.Organizations.MatchLicensesForRestoreAsync(orgItemId, accountId);

        return WebMapper.ToArray(matches, WebMapper.ToLicenseRestoreMatchUi);
    }

    [HttpPost]
    public async Task<bool> IsSeatPurchaseRequired(int orgItemId)
    {
        var settings = await Proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);

        // Missing O365 settings are treated like a subscription without full quota, so both cases
        // require a seat purchase.
        return settings == null || !settings.FullQuotaSubscription;
    }

    [HttpPost]
    public async Task<string[]> GetOffersWithLicenseOperationInProgress(int orgItemId, string[] offerIds)
    {
        var busy = new List<string>();

        // A null array acts as empty, and null or empty ids are skipped. A duplicate id is checked
        // and reported again, and results keep input order.
        foreach (var offerId in (offerIds ?? Array.Empty<string>()).Where(id => !string.IsNullOrEmpty(id)))
        {
            // The proxy checks take a regex pattern, so escaping the id makes characters such as
            // dots match literally.
            var pattern = Regex.Escape(offerId);

            // Because || stops at the first true, the second check runs only when no active
            // scheduled task is found.
            bool inProgress = await Proxies.MicrosoftOnline.CheckExistenceActiveScheduleTaskForProcessLicensesAsync(orgItemId, pattern)
                      || await Proxies.MicrosoftOnline.CheckExistenceActiveTaskForProcessLicensesAsync(orgItemId, pattern); 

            if (inProgress)
            {
                busy.Add(offerId);
            }
        }

        return busy.ToArray();
    }

    [HttpPost]
    public async Task RestoreUser(int orgItemId, int accountId, string[] selectedLicenseOfferIds, bool confirmBillableSeats, string restoredAccountLink)
    {
        // A null license selection is sent as an empty array, and the returned code is checked the
        // same way as in DeleteUser.
        var result = await Proxies.Organizations.SetRestoredUserAsync(new EnterpriseServer.Base.Scheduling.Models.RestoreUserTaskExecuteDataModel
        {
            ItemId = orgItemId,
            AccountId = accountId,
            SelectedLicenseOfferIds = selectedLicenseOfferIds ?? Array.Empty<string>(),
            ConfirmBillableSeats = confirmBillableSeats,
            RestoredAccountLink = restoredAccountLink
        });

        if (ApiExceptionHelper.IsError(result)) throw ApiExceptionHelper.CreateApiException(result);
    }
}
