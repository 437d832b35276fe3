/*
 * Exposes remote desktop collection operations to authenticated clients as POST endpoints that
 * return UI objects. Simple reads and writes go straight to the RDS, Organizations and
 * ExchangeServer proxies supplied by the base class, and their results are converted with
 * WebMapper. User, administrator, server, remote application, session and custom application work
 * is handed to the injected edit service. Most list endpoints turn a null result into an empty
 * array. Provider results that report failure are raised as API exceptions, so the client gets an
 * error instead of an empty response.
 */
using TalleRex.Base.Extensions;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Packages.Quotas;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Rds;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.ResultObjects;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;

/// <summary>
/// Every action requires an authenticated user and is reached by POST at a path ending in the
/// method name, because the route template ends in the action token.
/// </summary>
[Authorize]
[ApiController]
[Route("api/Organizations/Rds/[controller]/[action]")]
public class RdsCollectionController : ControllerBaseExt, IRdsCollectionController
{
    /// <summary>
    /// The delegated endpoints pass their arguments straight through to this service; the
    /// controller keeps no other per-request state of its own.
    /// </summary>
    private readonly RdsCollectionEditService _editService;
    public RdsCollectionController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, RdsCollectionEditService rdsCollectionEditService)
        : base(proxies, authorizedUser)
    {
        _editService = rdsCollectionEditService;
    }

    [HttpPost]
    public async Task<RdsCollectionUi> GetRdsCollection(int collectionId)
    {
        var coll = await Proxies.RDS.GetRdsCollectionAsync(collectionId);
        return WebMapper.ToRdsCollectionUi(coll);
    }
    [HttpPost]
    public async Task<RdsMessageUi[]> GetRdsMessagesByCollectionId(int collectionId)
    {
        var collMsgs = await Proxies.RDS.GetRdsMessagesByCollectionIdAsync(collectionId);
        // A null from the proxy becomes an empty array, so the client can always iterate the
        // response.
        return collMsgs == null ? [] : collMsgs.ToArray(WebMapper.ToRdsMessageUi);
    }
    [HttpPost]
    public Task SendRdsMessage(int orgItemId, int collectionId, string recipient, string message) => _editService.SendRdsMessage(orgItemId, collectionId, recipient, message);

    [HttpPost]
    public async Task<OrganizationUserUi[]> GetRdsCollectionUsers(int collectionId)
    {
        var collectionUsers = await _editService.GetRdsCollectionUsers(collectionId);
        var collectionUsersUi = collectionUsers == null ? [] : collectionUsers.ToArray(WebMapper.ToOrganizationUserUi);

        // Administrators are fetched only when the collection has users, which saves a second call
        // for an empty collection.
        if (collectionUsersUi.Any())
        {
            var admins = await _editService.GetRdsCollectionAdministrators(collectionId);
            // Each user is flagged by matching AccountId against the administrator list, a nested
            // scan. For example, users 5 and 7 with administrators [7] leave 5 as not admin and
            // mark 7 as admin.
            Array.ForEach(collectionUsersUi, x => x.IsAdmin = admins.Any(y => x.AccountId == y.AccountId));
        }

        return collectionUsersUi;
    }
    [HttpPost]
    public async Task<OrganizationUserUi[]> GetRdsCollectionAdministrators(int collectionId)
    {
        var administrators = await _editService.GetRdsCollectionAdministrators(collectionId);
        return administrators == null ? [] : administrators.ToArray(WebMapper.ToOrganizationUserUi);
    }
    [HttpPost]
    public async Task<ExchangeAccountUi[]> GetOgranizationGroups(int orgItemId)
    {
        // Only accounts of the security group type are requested, and they are mapped without a
        // null check.
        var groups = await Proxies.ExchangeServer.GetAccountsAsync(orgItemId, Providers.Base.HostedSolution.ExchangeAccountType.SecurityGroup);
        return groups.ToArray(WebMapper.ToExchangeAccountUi);
    }
    [HttpPost]
    public async Task<OrganizationUserUi[]> GetOrganizationUsersSimple(int orgItemId)
    {
        var users = await _editService.GetOrganizationUsersSimple(orgItemId);
        return users == null ? [] : users.ToArray(WebMapper.ToOrganizationUserUi);
    }
    [HttpPost]
    public async Task<SetupInstructionsUi> GetRdsSetupLetter(int orgItemId, int accountId)
    {
        // The letter body and the user's settings are fetched one after the other. A missing body
        // or missing settings gives an empty string, so the recipient field defaults to the user's
        // external email when there is one.
        var body = await Proxies.RDS.GetRdsSetupLetterAsync(orgItemId, accountId);
        var generalSettingsUi = await Proxies.Organizations.GetUserGeneralSettingsAsync(orgItemId, accountId);
        return new SetupInstructionsUi()
        {
            Body = body ?? string.Empty,
            To = generalSettingsUi?.ExternalEmail ?? string.Empty
        };
    }
    [HttpPost]
    public async Task SendRdsSetupLetter(int orgItemId, int accountId, string to, string cc)
    {
        // Surrounding whitespace is trimmed from both address strings before sending, and any
        // error in the result is raised as an API exception.
        var result = await Proxies.RDS.SendRdsSetupLetterAsync(orgItemId, accountId, to.Trim(), cc.Trim());
        if (ApiExceptionHelper.IsError(result))
            throw ApiExceptionHelper.CreateApiException(result);
    }
    [HttpPost]
    public Task<QuotaStatsUi> GetQuotaInformation(int packageId)
        => _editService.GetQuotaInformation(packageId);
    [HttpPost]
    public Task UpdateRdsCollectionUsers(EditCollectionUsersUi model)
        => _editService.UpdateRdsCollectionUsers(model.OrgItemId, model.PackageId, model.CollectionId, model.CollectionAccountIds);
    [HttpPost]
    public Task UpdateRdsCollectionAdministrators(EditCollectionAdministratorsUi model)
        => _editService.UpdateRdsCollectionAdmins(model.OrgItemId, model.CollectionId, model.CollectionAccountIds);
    [HttpPost]
    public async Task<RdsServerUi[]> GetRdsCollectionServers(int collectionId)
    {
        // The collection is loaded through this controller's own endpoint, so the servers are the
        // ones already mapped into the collection UI object.
        var collection = await GetRdsCollection(collectionId);

        var servers = collection.Servers;

        // Status queries run concurrently. Each iteration writes only to its own server object, so
        // the iterations share no state.
        await Parallel.ForEachAsync(servers, async (server, ct) =>
        {
            if (ct.IsCancellationRequested)
                return;

            var r = WebMapper.ToRdsServerStatusUi(await Proxies.RDS.GetRdsServerStatusAsync(collection.ItemId, server.FqdName, server.ServerId, server.AzureServiceId));
            server.Status = r.Status;
            server.StatusFailureKind = r.FailureKind;
            server.StatusFailureReason = r.FailureReason;
        });

        // The updated server objects are copied into a new array for the response.
        return [.. servers];
    }

    [HttpPost]
    public Task UpdateRdsCollectionServers(EditCollectionServersUi model)
    {
        // The UI server entries are mapped to provider objects before the edit service receives
        // them.
        var collectionServers = model.CollectionServers.ToArray(WebMapper.ToRdsServer);
        return _editService.UpdateRdsCollectionServers(model.OrgItemId, model.CollectionId, collectionServers);
    }
    [HttpPost]
    public Task<RdsCollectionRemoteApplicationsResponse> GetCollectionRemoteApplications(int orgItemId, int collectionId)
        => _editService.ListCollectionRemoteApplications(orgItemId, collectionId);
    [HttpPost]
    public async Task<RemoteApplicationUi> GetCollectionRemoteApplication(int orgItemId, int collectionId, string appAlias)
    {
        var remoteApp = await _editService.GetCollectionRemoteApplication(orgItemId, collectionId, appAlias);
        return remoteApp;
    }
    [HttpPost]
    public async Task UpdateRdsCollectionRemoteApplications(EditCollectionAppsUi model)
    {
        ArgumentNullException.ThrowIfNull(model);

        // Entries marked as full desktop are left out of the remote application list and handled
        // separately below.
        var remoteApps = model.CollectionApps
            .Where(x => !x.IsFullDesktop)
            .ToArray(WebMapper.ToRemoteApplication);

        // Only the first full desktop entry counts. For example, [Word, FullDesktop(multimonitor
        // true)] gives remote apps [Word] with full desktop enabled and multimonitor on. An empty
        // list disables full desktop and sends no applications.
        var fullDesktopApp = model.CollectionApps.FirstOrDefault(x => x.IsFullDesktop);
        // Full desktop settings are written before the application list. Only the result of the
        // application list call below is checked.
        await Proxies.RDS.SetFullDesktopSettingsAsync(model.OrgItemId, model.CollectionId, new Providers.Base.RemoteDesktopServices.RdsFullDesktopSettings
        {
            Enabled = fullDesktopApp != null,
            UseMultimoninor = fullDesktopApp?.FullDesktopUseMultimoninor ?? false,
        });

        var result = await Proxies.RDS.SetRemoteApplicationsToRdsCollectionAsync(model.OrgItemId, model.CollectionId, remoteApps);

        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }
    [HttpPost]
    public Task UpdateRdsCollectionRemoteApplicationSettings(EditCollectionRemoteAppSettingsUi model)
    {
        ArgumentNullException.ThrowIfNull(model);

        // The remote application object is forwarded to the edit service unchanged, along with the
        // organization and collection ids.
        var r = model.RemoteApplication;
        return _editService.UpdateRdsCollectionRemoteApplicationSettings(model.OrgItemId, model.CollectionId, r);
    }
    [HttpPost]
    public async Task<RdsUserSessionUi[]> GetRdsCollectionUserSessions(int collectionId)
    {
        var sessions = await Proxies.RDS.GetRdsUserSessionsAsync(collectionId, null);
        return sessions == null ? [] : sessions.ToArray(WebMapper.ToRdsUserSessionUi);
    }
    [HttpPost]
    public Task DoLogoffUser(int orgItemId, int collectionId, string sessionId, string host)
        => _editService.DoLogoffUser(orgItemId, collectionId, sessionId, host);
    [HttpPost]
    public async Task<EditRdsCollectionProfileDiskUi> GetRdsCollectionProfileDisk(int orgItemId, int collectionId)
    {
        // An existing profile disk record is what marks the feature as enabled.
        var collectionProfileDisk = await Proxies.RDS.GetRdsCollectionProfileDiskAsync(collectionId);
        // With no record, a blank UI object is returned with Enabled false. The ids from the
        // request are then filled in so the client can post the object straight back to
        // UpdateRdsCollectionProfileDisk.
        var collectionProfileDiskUi = collectionProfileDisk == null ? new EditRdsCollectionProfileDiskUi() : WebMapper.ToEditRdsCollectionProfileDiskUi(collectionProfileDisk);
        collectionProfileDiskUi.RdsCollectionId = collectionId;
        collectionProfileDiskUi.OrgItemId = orgItemId;
        collectionProfileDiskUi.Enabled = collectionProfileDisk != null;
        return collectionProfileDiskUi;
    }

    [HttpPost]
    public async Task UpdateRdsCollectionProfileDisk(EditRdsCollectionProfileDiskUi model)
    {
        var p = WebMapper.ToRdsCollectionProfileDisk(model);

        // The Enabled flag is sent with the mapped settings, so one call can either switch the
        // profile disk on with those settings or switch it off.
        var result = await Proxies.RDS.SetRdsCollectionProfileDiskAsync(model.OrgItemId, p, model.Enabled);

        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }
    [HttpPost]
    public async Task<ChocoApplicationUi[]> GetCollectionCustomApplications(int collectionId)
    {
        var chocoApplications = await _editService.GetCollectionCustomApplications(collectionId);
        return chocoApplications == null ? [] : chocoApplications.ToArray(WebMapper.ToChocoApplicationUi);
    }
    [HttpPost]
    public async Task UninstallCollectionCustomApplications(int collectionId, int[] appIds)
    {
        // Removal runs across the collection's servers through the proxy, and a failed result
        // becomes an API exception.
        var result = await Proxies.RDS.UninstallChocoPackagesOnRdsCollectionServersAsync(collectionId, appIds);
        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }
    [HttpPost]
    public Task UpgradeCollectionCustomApplications(int collectionId, int[] appIds)
        => _editService.UpgradeCollectionCustomApplications(collectionId, appIds);
    [HttpPost]
    public async Task InstallCollectionCustomApplications(int collectionId, int[] appIds)
    {
        // An empty id array skips the proxy call and returns without error.
        if (appIds.Any())
        {
            var result = await Proxies.RDS.InstallChocoPackagesOnRdsCollectionServersAsync(collectionId, appIds);
            if (!result.IsSuccess)
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }
    }
    [HttpPost]
    public async Task<RdsCollectionUi[]> GetOrganizationRdsCollections(int orgId)
    {
        var collections = await Proxies.RDS.GetOrganizationRdsCollectionsAsync(orgId);
        return collections == null ? [] : collections.ToArray(WebMapper.ToRdsCollectionUi);
    }
    [HttpPost]
    public Task<int[]> GetAllRdsAccountIds(int packageId)
        => Proxies.RDS.GetAllRdsAccountIdsAsync(packageId);
}
