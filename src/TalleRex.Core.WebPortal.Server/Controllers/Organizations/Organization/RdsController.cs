/*
 * Exposes Remote Desktop Services administration over HTTP by forwarding each request to the RDS
 * proxy (plus one Exchange proxy call) and converting proxy types to and from UI types through
 * WebMapper. Read actions map the proxy's arrays, and most of them turn a null result into an
 * empty array. Paged actions pick a default filter column and wrap the record count with the page
 * of rows. Write actions check the proxy result and raise ApiException with a localized message on
 * failure. The guard methods CanAddCollection, CanImportCollection and CanAddServerToOrganization
 * run again inside CreateCollection, ImportCollection and AddRdsServerToOrganization, so the quota
 * checks also hold for clients that skip them.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Providers.Base.RemoteDesktopServices;
using TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;

/// <summary>
/// Class-level Authorize applies to every action. The route is built from the controller name
/// without its suffix plus the method name, so GetAccountRdsCollections is served at
/// api/Organizations/Rds/Rds/GetAccountRdsCollections.
/// </summary>
[Authorize]
[ApiController]
[Route("api/Organizations/Rds/[controller]/[action]")]
public class RdsController : ControllerBaseExt, IRdsController
{
    /// <summary>
    /// Only CanAddServerToOrganization reads this, to get the package's cached quota table.
    /// </summary>
    private readonly PackageContextService _packageContextService;
    /// <summary>
    /// Supplies the organization statistics that CollectionQuotaAvailable compares; its method is
    /// awaited as an ordinary call, not reached through HTTP.
    /// </summary>
    private readonly IOrganizationSharedController _organizationSharedController;

    public RdsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, PackageContextService packageContextService, IOrganizationSharedController organizationSharedController) : base(proxies, authorizedUser)
    {
        _packageContextService = packageContextService;
        _organizationSharedController = organizationSharedController;
    }

    [HttpPost]
    public async Task<RdsCollectionUi[]> GetAccountRdsCollections(int accountId)
    {
        var collections = await Proxies.RDS.GetRdsCollectionsByAccountIdAsync(accountId);

        // A null from the proxy becomes an empty array, so the client always receives an array.
        return collections != null ? WebMapper.ToArray<RdsCollection, RdsCollectionUi>(collections, WebMapper.ToRdsCollectionUi) : [];
    }

    [HttpPost]
    public async Task SetAccountRdsCollections(int orgItemId, int accountId, int[] selectedCollections)
    {
        var result = await Proxies.RDS.SetUserToRDSCollectionsAsync(orgItemId, accountId, selectedCollections);

        if (!result.IsSuccess)
        {
            // Only this exact quota text, including the exception wording and trailing separator,
            // gets the quota message; every other failure falls through to the generic add-user
            // error below.
            if (result.ErrorCodes.Contains("RDS_USERS_QUOTA_HAS_BEEN_REACHED: Exception of type 'System.Exception' was thrown.; "))
            {
                throw new ApiException(LocalizationHelper.Localize<RdsController>(this, "Error.RDS_USERS_QUOTA_HAS_BEEN_REACHED"));
            }

            throw new ApiException(LocalizationHelper.Localize<RdsController>(this, "Error.ADD_USER_TO_RDS_COLLECTION"));
        }
    }

    [HttpPost]
    public async Task<RdsCollectionUi[]> GetOrganizationRdsCollections(int orgItemId)
    {
        var collections = await Proxies.RDS.GetOrganizationRdsCollectionsAsync(orgItemId);

        return collections != null ? WebMapper.ToArray<RdsCollection, RdsCollectionUi>(collections, WebMapper.ToRdsCollectionUi) : [];
    }

    [HttpPost]
    public async Task<TablePagedDataUi<RdsCollectionUi>> GetOrganizationRdsCollectionsPaged(RdsCollectionsTablePagedFilter filter)
    {
        // An empty or null filter column falls back to the Name column, so the proxy always
        // receives a column to filter on.
        var filterColumn = string.IsNullOrEmpty(filter.FilterColumn) ? nameof(RdsCollectionUi.Name) : filter.FilterColumn;

        var collectionsPaged = await Proxies.RDS.GetRdsCollectionsPagedAsync(filter.OrgItemId, filterColumn, filter.FilterValue, filter.OrderBy, filter.StartRow(), filter.PageSize);

        var dataUi = WebMapper.ToArray<RdsCollection, RdsCollectionUi>(collectionsPaged.Collections, WebMapper.ToRdsCollectionUi);

        return new TablePagedDataUi<RdsCollectionUi>
        {
            Total = collectionsPaged.RecordsCount,
            Data = dataUi
        };
    }

    [HttpPost]
    public async Task RemoveRdsCollection(int orgItemId, int rdsCollectionId)
    {
        // The collection is loaded first because the removal call takes the collection object
        // rather than its id.
        var rdsCollection = await Proxies.RDS.GetRdsCollectionAsync(rdsCollectionId);

        var result = await Proxies.RDS.RemoveRdsCollectionAsync(orgItemId, rdsCollection);

        if (!result.IsSuccess)
        {
            // The two known error codes are tested in order and the first match wins; any other
            // failure is turned into an exception built from the whole result.
            if (result.ErrorCodes.Contains("REMOTE_DESKTOP_SERVICES_RDS_COLLECTION_NOT_REMOVED"))
            {
                throw new ApiException(LocalizationHelper.Localize<RdsController>(this, "Error.REMOTE_DESKTOP_SERVICES_RDS_COLLECTION_NOT_REMOVED"));
            }

            if (result.ErrorCodes.Contains("REMOTE_DESKTOP_SERVICES_RDS_COLLECTION_RECORD_NOT_DELETED"))
            {
                throw new ApiException(LocalizationHelper.Localize<RdsController>(this, "Error.REMOTE_DESKTOP_SERVICES_RDS_COLLECTION_RECORD_NOT_DELETED"));
            }

            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    [HttpPost]
    public async Task DetachRdsCollection(int rdsCollectionId)
    {
        var result = await Proxies.RDS.DetachRdsCollectionAsync(rdsCollectionId);

        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    [HttpPost]
    public async Task<bool> CanAddCollection(int orgItemId)
    {
        // Both lookups always run; adding needs at least one free server in the organization and
        // spare collection quota.
        var servers = await GetOrganizationFreeRdsServers(orgItemId);

        var quotaAvailable = await CollectionQuotaAvailable(orgItemId);

        return servers.Any() && quotaAvailable;
    }

    [HttpPost]
    public async Task<bool> CanImportCollection(int orgItemId)
    {
        var quotaAvailable = await CollectionQuotaAvailable(orgItemId);

        // Whether import is permitted is decided per remote desktop service, so the organization's
        // service id is resolved first.
        var serviceId = await Proxies.RDS.GetRemoteDesktopServiceIdAsync(orgItemId);

        return await Proxies.RDS.ImportCollectionAllowedAsync(serviceId) && quotaAvailable;
    }

    [HttpPost]
    public async Task ImportCollection(RdsImportCollectionModel model)
    {
        // The permission check is repeated here so a direct call cannot bypass the quota or the
        // service's import flag.
        if (!await CanImportCollection(model.OrgItemId))
        {
            throw new ApiException(LocalizationHelper.Localize<RdsController>(this, "Error.IMPORT_COLLECTION_NOT_ALLOWED"));
        }

        await Proxies.RDS.ImportCollectionAsync(model.OrgItemId, model.CollectionName, model.ServiceId);
    }

    [HttpPost]
    public async Task CreateCollection(RdsCreateCollectionModel model)
    {
        if (!await CanAddCollection(model.OrgItemId))
        {
            throw new ApiException(LocalizationHelper.Localize<RdsController>(this, "Error.CREATE_COLLECTION_NOT_ALLOWED"));
        }

        // The free servers are fetched again and narrowed to the requested ids; ids that are not
        // free servers of this organization are dropped without an error.
        var servers = await GetOrganizationFreeRdsServers(model.OrgItemId);

        servers = servers.Where(x => model.ServerIds.Contains(x.Id)).ToArray();

        // Status checks run concurrently. When one iteration throws, Parallel.ForEachAsync cancels
        // the token for the rest and the await rethrows, so the creation task below is never
        // submitted.
        await Parallel.ForEachAsync(servers, async (server, ct) =>
        {
            // Iterations that start after another has failed see the cancelled token and stop
            // before calling the proxy.
            if (ct.IsCancellationRequested)
            {
                return;
            }

            var serverStatus = await Proxies.RDS.GetRdsServerStatusAsync(model.OrgItemId, server.FqdName, server.ServerId, server.AzureServiceId);

            // Only this exact status text blocks creation; any other status, including offline
            // ones, lets creation proceed.
            if (serverStatus.Status == "Online - Pending Reboot")
            {
                throw new ApiException(LocalizationHelper.Localize<RdsController>(this, "Error.RDS_CREATE_COLLECTION_REBOOT_REQUIRED"));
            }
        });

        // The requested name becomes both Name and DisplayName, the description is left empty, and
        // the filtered UI servers are mapped back to proxy servers.
        var collection = new RdsCollection
        {
            Name = model.CollectionName,
            DisplayName = model.CollectionName,
            Servers = WebMapper.ToList<RdsServerUi, RdsServer>(servers, WebMapper.ToRdsServer),
            Description = string.Empty
        };

        // This proxy call returns an error code instead of a result object, so
        // ApiExceptionHelper.IsError decides whether it counts as a failure.
        var errorCode = await Proxies.RDS.SetCreateRdsCollectionTaskAsync(model.OrgItemId, collection);

        if (ApiExceptionHelper.IsError(errorCode))
        {
            throw ApiExceptionHelper.CreateApiException(errorCode);
        }
    }

    [HttpPost]
    public async Task<TablePagedDataUi<RdsServerUi>> GetOrganizationRdsServersPaged(RdsServersTablePagedFilter filter)
    {
        var filterColumn = string.IsNullOrEmpty(filter.FilterColumn) ? nameof(RdsServerUi.FqdName) : filter.FilterColumn;

        var serversPaged = await Proxies.RDS.GetOrganizationRdsServersPagedAsync(filter.OrgItemId, collectionId: null, filterValue: filter.FilterValue, sortColumn: filter.OrderBy, startRow: filter.StartRow(), maximumRows: filter.PageSize, filterColumn: filterColumn);

        var dataUi = WebMapper.ToArray<RdsServer, RdsServerUi>(serversPaged.Servers, WebMapper.ToRdsServerUi);

        return new TablePagedDataUi<RdsServerUi>
        {
            Total = serversPaged.RecordsCount,
            Data = dataUi
        };
    }

    [HttpPost]
    public async Task SetOrganizationRdsServersConnectionState(int orgItemId, int rdsServerId, bool enabled)
    {
        var result = await Proxies.RDS.SetRDServerNewConnectionAllowedAsync(orgItemId, enabled, rdsServerId);

        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    [HttpPost]
    public Task RemoveRdsServerFromOrganization(int orgItemId, int rdsServerId)
    {
        return Proxies.RDS.RemoveRdsServerFromOrganizationAsync(orgItemId, rdsServerId);
    }

    [HttpPost]
    public async Task<bool> CanAddServerToOrganization(int orgItemId, int packageId)
    {
        var packageContext = await _packageContextService.GetCachedPackageContext(packageId);

        // A package without an RDS.Servers quota entry never allows adding a server.
        if (packageContext.Quotas.ContainsKey("RDS.Servers"))
        {
            // Requests every row from row 0 up to int.MaxValue and keeps only RecordsCount as the
            // organization's current server count.
            var currentServerNumber = (await Proxies.RDS.GetOrganizationRdsServersPagedAsync(orgItemId, null, string.Empty, string.Empty, nameof(RdsServer.Name), 0, int.MaxValue)).RecordsCount;

            // -1 means unlimited. For example, an allocation of 5 with 5 servers gives 5 > 5,
            // which is false, so adding is refused; an allocation of -1 always allows it.
            return packageContext.Quotas["RDS.Servers"].QuotaAllocatedValue > currentServerNumber || packageContext.Quotas["RDS.Servers"].QuotaAllocatedValue == -1;
        }

        return false;
    }

    [HttpPost]
    public async Task<RdsServerUi[]> GetFreeRdsServers(int packageId)
    {
        // Empty filter and sort strings with rows 0 to 1000 return at most the first 1000 free
        // servers of the package.
        var servers = (await Proxies.RDS.GetFreeRdsServersPagedAsync(packageId, string.Empty, string.Empty, string.Empty, 0, 1000)).Servers;

        return servers != null ? WebMapper.ToArray<RdsServer, RdsServerUi>(servers, WebMapper.ToRdsServerUi) : [];
    }

    [HttpPost]
    public async Task<RdsServerUi[]> GetOrganizationFreeRdsServers(int orgItemId)
    {
        // Unlike GetFreeRdsServers, this requests every row, so CanAddCollection and
        // CreateCollection see all free servers of the organization.
        var servers = (await Proxies.RDS.GetOrganizationFreeRdsServersPagedAsync(orgItemId, nameof(RdsServerUi.FqdName), string.Empty, null, 0, int.MaxValue)).Servers;

        return servers != null ? WebMapper.ToArray<RdsServer, RdsServerUi>(servers, WebMapper.ToRdsServerUi) : [];
    }

    [HttpPost]
    public async Task AddRdsServerToOrganization(int orgItemId, int packageId, int rdsServerId)
    {
        // The quota check is repeated server-side before the proxy is asked to attach the server.
        if (!await CanAddServerToOrganization(orgItemId, packageId))
        {
            throw new ApiException(LocalizationHelper.Localize<RdsController>(this, "Error.ADD_SERVER_NOT_ALLOWED"));
        }

        await Proxies.RDS.AddRdsServerToOrganizationAsync(orgItemId, rdsServerId);
    }

    [HttpPost]
    public async Task<ServiceInfoUi[]> GetAzureServicesByItemId(int orgItemId)
    {
        var services = await Proxies.RDS.GetAzureServicesByItemIdAsync(orgItemId);

        return services != null ? WebMapper.ToArray<TalleRex.EnterpriseServer.Base.Servers.ServiceInfo, ServiceInfoUi>(services, WebMapper.ToServiceInfoUi) : [];
    }

    [HttpPost]
    public Task RestartRdsServer(int? orgItemId, string serverName, int? serverId, int? azureServiceId)
    {
        // Values of -1 or less act as "none". A server id that is null or below 0 becomes null,
        // and an Azure service id that is null or below 0 becomes 0, because the lifted comparison
        // with null is false. For example, (-1, null) is sent as (null, 0) and (7, 3) is sent
        // unchanged.
        return Proxies.RDS.RestartRdsServerAsync(orgItemId, serverName, serverId > -1 ? serverId : null, azureServiceId > -1 ? azureServiceId : 0);
    }

    [HttpPost]
    public Task ShutdownRdsServer(int? orgItemId, string serverName, int? serverId, int? azureServiceId)
    {
        // Applies the same normalization of server and Azure service ids as RestartRdsServer.
        return Proxies.RDS.ShutDownRdsServerAsync(orgItemId, serverName, serverId > -1 ? serverId : null, azureServiceId > -1 ? azureServiceId : 0);
    }

    [HttpPost]
    public async Task<RdsServerInfoUi> GetRdsServerInfo(int? orgItemId, string serverName, int? serverId, int? azureServiceId)
    {
        // Applies the same normalization of server and Azure service ids as RestartRdsServer
        // before the info is mapped to its UI type.
        var info = await Proxies.RDS.GetRdsServerInfoAsync(orgItemId, serverName, serverId > -1 ? serverId : null, azureServiceId > -1 ? azureServiceId : 0);

        return WebMapper.ToRdsServerInfoUi(info);
    }

    [HttpPost]
    public async Task<TablePagedDataUi<RdsServerUi>> GetRdsServersPaged(RdsServersTablePagedFilter filter)
    {
        // Lists servers across all organizations, since no organization id is passed, and uses the
        // same FqdName default column as the organization listing.
        var filterColumn = string.IsNullOrEmpty(filter.FilterColumn) ? nameof(RdsServerUi.FqdName) : filter.FilterColumn;

        var serversPaged = await Proxies.RDS.GetRdsServersPagedAsync(filterValue: filter.FilterValue, sortColumn: filter.OrderBy, startRow: filter.StartRow(), maximumRows: filter.PageSize, filterColumn: filterColumn);

        var dataUi = WebMapper.ToArray<RdsServer, RdsServerUi>(serversPaged.Servers, WebMapper.ToRdsServerUi);

        return new TablePagedDataUi<RdsServerUi>
        {
            Total = serversPaged.RecordsCount,
            Data = dataUi
        };
    }

    [HttpPost]
    public async Task InstallSessionHostsCertificate(RdsServerUi model)
    {
        // The UI model is mapped back to the proxy server type before it is sent.
        var server = WebMapper.ToRdsServer(model);

        await Proxies.RDS.InstallSessionHostsCertificateAsync(server);
    }

    [HttpPost]
    public Task DetachRdsServer(int serverId)
    {
        return Proxies.RDS.DetachRdsServerAsync(serverId);
    }

    [HttpPost]
    public Task RemoveRdsServer(int serverId)
    {
        return Proxies.RDS.RemoveRdsServerAsync(serverId);
    }

    [HttpPost]
    public Task AddRdsServer(RdsServerUi model, int? orgItemId)
    {
        var server = WebMapper.ToRdsServer(model);

        // A null organization id is passed through unchanged to the proxy.
        return Proxies.RDS.AddRdsServerAsync(server, orgItemId);
    }

    [HttpPost]
    public Task UpdateRdsServer(RdsServerUi model)
    {
        var server = WebMapper.ToRdsServer(model);

        return Proxies.RDS.UpdateRdsServerAsync(server);
    }

    [HttpPost]
    public async Task<ServiceInfoUi[]> GetAzureServices()
    {
        var services = await Proxies.RDS.GetAzureServicesAsync();

        return services != null ? WebMapper.ToArray<TalleRex.EnterpriseServer.Base.Servers.ServiceInfo, ServiceInfoUi>(services, WebMapper.ToServiceInfoUi) : [];
    }

    [HttpPost]
    public async Task<ExchangeOrganizationUi[]> GetAllExchangeOrganizations()
    {
        var organizations = await Proxies.ExchangeServer.GetAllExchangeOrganizationsAsync();

        // Only the item id and organization name are copied into each UI entry.
        return organizations.Select(x => new ExchangeOrganizationUi
        {
            ItemId = x.ItemId,
            OrganizationName = x.OrganizationName
        }).ToArray();
    }

    [HttpPost]
    public async Task<ExchangeOrganizationUi[]> GetExchangeOrganizationsWithRdsCollection()
    {
        var organizations = await Proxies.RDS.GetExchangeOrganizationsWithRdsCollectionAsync();

        return organizations.Select(x => new ExchangeOrganizationUi
        {
            ItemId = x.ItemId,
            OrganizationName = x.OrganizationName
        }).ToArray();
    }

    [HttpPost]
    public async Task<RdsServerStatusUi> GetRdsServerStatus(string fqdName, int? serverId, int? azureServiceId)
    {
        // Unlike RestartRdsServer, the ids are forwarded without normalization and no organization
        // id is passed.
        var status = await Proxies.RDS.GetRdsServerStatusAsync(null, fqdName, serverId, azureServiceId);

        return WebMapper.ToRdsServerStatusUi(status);
    }

    private async Task<bool> CollectionQuotaAvailable(int orgItemId)
    {
        // -1 means unlimited. For example, 3 allocated and 3 created collections gives 3 > 3,
        // which is false, so no more collections are available.
        var stat = await _organizationSharedController.GetOrganizationStatisticsByOrganization(orgItemId);

        return stat.AllocatedRdsCollections == -1 || stat.AllocatedRdsCollections > stat.CreatedRdsCollections;
    }

    [HttpPost]
    public async Task<RdsServerUi> GetRdsSrever(int serverId)
    {
        var s = await Proxies.RDS.GetRdsServerAsync(serverId);

        return WebMapper.ToRdsServerUi(s);
    }

    /// <summary>
    /// This method and the two after it have no HTTP method attribute, so ASP.NET Core matches them
    /// for any verb. The three differ only in the operation type passed, which here is None; all
    /// use sort column "Name", filter "%%" and rows 0 to int.MaxValue.
    /// </summary>
    public async Task<ChocoApplicationUi[]> GetRDSCustomApplicationsInstalled(int serverId)
    {

        var chocoApps = await Proxies.RDS.GetRdsServerChocoApplicationsAsync(serverId, "Name", "%%", null, 0, int.MaxValue, TalleRex.EnterpriseServer.Base.RDS.Chocolatey.ChocoOperationType.None);

        var applications = chocoApps.Items;

        return WebMapper.ToArray<ChocoApplication, ChocoApplicationUi>(applications, WebMapper.ToChocoApplicationUi);

    }

    public async Task<ChocoApplicationUi[]> GetRDSCustomApplicationsUpgarde(int serverId)
    {

        // Passes the Outdated operation type; otherwise identical to
        // GetRDSCustomApplicationsInstalled.
        var chocoApps = await Proxies.RDS.GetRdsServerChocoApplicationsAsync(serverId, "Name", "%%", null, 0, int.MaxValue, TalleRex.EnterpriseServer.Base.RDS.Chocolatey.ChocoOperationType.Outdated);

        var applications = chocoApps.Items;

        return WebMapper.ToArray<ChocoApplication, ChocoApplicationUi>(applications, WebMapper.ToChocoApplicationUi);

    }

    public async Task<ChocoApplicationUi[]> GetRDSCustomApplicationsUnistalled(int serverId)
    {

        // Passes the UnInstalled operation type; otherwise identical to
        // GetRDSCustomApplicationsInstalled.
        var chocoApps = await Proxies.RDS.GetRdsServerChocoApplicationsAsync(serverId, "Name", "%%", null, 0, int.MaxValue, TalleRex.EnterpriseServer.Base.RDS.Chocolatey.ChocoOperationType.UnInstalled);

        var applications = chocoApps.Items;

        return WebMapper.ToArray<ChocoApplication, ChocoApplicationUi>(applications, WebMapper.ToChocoApplicationUi);

    }

    [HttpPost]
    public async Task UninstallChocoPackageOnRdsServer(int serverId, int appId)
    {

        // A failed result becomes an ApiException built from the result; a successful call returns
        // nothing.
        var result = await Proxies.RDS.UninstallChocoPackageOnRdsServerAsync(serverId, appId);

        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }

    }

    [HttpPost]
    public async Task UpgradeChocoPackageOnRdsServer(int serverId, int appId)
    {
        // The result of the upgrade is checked here, like install and uninstall.
        var result = await Proxies.RDS.UpgradeChocoPackageOnRdsServerAsync(serverId, appId);

        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    [HttpPost]
    public async Task InstallChocoPackageOnRdsServer(int serverId, int appId)
    {
        // Follows the same pattern as uninstall and upgrade: the result is checked and any failure
        // is raised as an exception.
        var result = await Proxies.RDS.InstallChocoPackageOnRdsServerAsync(serverId, appId);

        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    [HttpPost]
    public async Task<RdsUserSessionUi[]> GetRdsUserSessions(int? orgItemId)
    {
        // The first argument is passed as null, so sessions are selected by the organization id
        // alone.
        var userSessions = await Proxies.RDS.GetRdsUserSessionsAsync(null, orgItemId);

        return WebMapper.ToArray<RdsUserSession, RdsUserSessionUi>(userSessions, WebMapper.ToRdsUserSessionUi);
    }

    [HttpPost]
    public Task LogOffRdsUser(int itemId, string sessionId, string hostServer, int? serverId, int? azureServiceId)
    {
        // Server and Azure service ids are forwarded as given, without the -1 normalization used
        // by restart and shutdown.
        return Proxies.RDS.LogOffRdsUserAsync(itemId, sessionId, hostServer, serverId, azureServiceId);
    }
}
