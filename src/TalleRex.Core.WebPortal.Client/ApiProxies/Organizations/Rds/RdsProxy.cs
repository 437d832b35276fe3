/*
 * Implements IRdsController on the client by turning each interface call into a POST through the
 * inherited ProxyBase helpers, so callers can use the controller interface without handling
 * requests themselves. Every operation method names a route made of Organizations/Rds/Rds/
 * followed by its own method name, and hands one body object to Post or Post<T>. Operations come
 * in pairs: the short overload sends only the arguments, and the long one sends the same body plus
 * an optional cancellation token and timeout. A body is a single bare value, an anonymous object
 * that bundles several arguments under their parameter names, or an empty anonymous object when
 * there are no arguments. The class holds no state of its own beyond what the base constructor
 * keeps.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Packages;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Rds;

/// <summary>
/// Inherits request handling from ProxyBase&lt;IRdsController&gt; and also implements
/// IRdsController, so the compiler requires a public method here for every interface member; a
/// member added to the interface has to be added here too, with a route string that follows the
/// same name pattern.
/// </summary>
public class RdsProxy : ProxyBase<IRdsController>, IRdsController
{
    /// <summary>
    /// Passes the HTTP client factory and navigation manager to ProxyBase unchanged; no fields are
    /// declared here, so every request relies on whatever the base does with these two objects.
    /// </summary>
    public RdsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
    {
    }

    /// <summary>
    /// Sends the bare account id as the whole body rather than wrapping it in an object, unlike the
    /// multi-argument methods, and returns the awaited reply typed as an array of RdsCollectionUi.
    /// </summary>
    public async Task<RdsCollectionUi[]> GetAccountRdsCollections(int accountId)
    {
        return await Post<RdsCollectionUi[]>("Organizations/Rds/Rds/GetAccountRdsCollections", accountId);
    }

    /// <summary>
    /// Same route and body as the overload above, with the caller's cancellation token and timeout
    /// handed straight through; both are nullable, and what a null means for either is decided
    /// inside ProxyBase.
    /// </summary>
    public async Task<RdsCollectionUi[]> GetAccountRdsCollections(int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<RdsCollectionUi[]>("Organizations/Rds/Rds/GetAccountRdsCollections", accountId, cancellationToken, timeout);
    }

    /// <summary>
    /// The three arguments are bundled into an anonymous object whose property names come from the
    /// parameter names, so renaming a parameter renames the property in the posted body. The
    /// non-generic Post is used, so the caller receives only completion, not a value.
    /// </summary>
    public async Task SetAccountRdsCollections(int orgItemId, int accountId, int[] selectedCollections)
    {
        await Post("Organizations/Rds/Rds/SetAccountRdsCollections", new
        {
            orgItemId,
            accountId,
            selectedCollections
        });
    }

    /// <summary>
    /// Mirrors the three-argument overload; its anonymous object lists the same three properties,
    /// so both overloads post the same body shape to the route.
    /// </summary>
    public async Task SetAccountRdsCollections(int orgItemId, int accountId, int[] selectedCollections, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Rds/Rds/SetAccountRdsCollections", new
        {
            orgItemId,
            accountId,
            selectedCollections
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// Keyed by organization item id instead of account id; the id is posted unwrapped, as in
    /// GetAccountRdsCollections.
    /// </summary>
    public async Task<RdsCollectionUi[]> GetOrganizationRdsCollections(int orgItemId)
    {
        return await Post<RdsCollectionUi[]>("Organizations/Rds/Rds/GetOrganizationRdsCollections", orgItemId);
    }

    /// <summary>
    /// Timeout-aware twin that forwards the same unwrapped organization item id.
    /// </summary>
    public async Task<RdsCollectionUi[]> GetOrganizationRdsCollections(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<RdsCollectionUi[]>("Organizations/Rds/Rds/GetOrganizationRdsCollections", orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// The filter object is posted whole as the body, and the reply is read as
    /// TablePagedDataUi&lt;RdsCollectionUi&gt;, the paged wrapper type also returned by the two
    /// server-paging methods further down.
    /// </summary>
    public async Task<TablePagedDataUi<RdsCollectionUi>> GetOrganizationRdsCollectionsPaged(RdsCollectionsTablePagedFilter filter)
    {
        return await Post<TablePagedDataUi<RdsCollectionUi>>("Organizations/Rds/Rds/GetOrganizationRdsCollectionsPaged", filter);
    }

    /// <summary>
    /// Timeout-aware twin of the paged collections call, posting the same filter unchanged.
    /// </summary>
    public async Task<TablePagedDataUi<RdsCollectionUi>> GetOrganizationRdsCollectionsPaged(RdsCollectionsTablePagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<RdsCollectionUi>>("Organizations/Rds/Rds/GetOrganizationRdsCollectionsPaged", filter, cancellationToken, timeout);
    }

    /// <summary>
    /// Each Post call here takes a single body argument, so the organization item id and collection
    /// id have to travel together in one anonymous object.
    /// </summary>
    public async Task RemoveRdsCollection(int orgItemId, int rdsCollectionId)
    {
        await Post("Organizations/Rds/Rds/RemoveRdsCollection", new
        {
            orgItemId,
            rdsCollectionId
        });
    }

    /// <summary>
    /// Same two-property body as the overload above, plus the optional token and timeout.
    /// </summary>
    public async Task RemoveRdsCollection(int orgItemId, int rdsCollectionId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Rds/Rds/RemoveRdsCollection", new
        {
            orgItemId,
            rdsCollectionId
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// Takes only the collection id, with no organization item id, and posts it unwrapped as the
    /// whole body.
    /// </summary>
    public async Task DetachRdsCollection(int rdsCollectionId)
    {
        await Post("Organizations/Rds/Rds/DetachRdsCollection", rdsCollectionId);
    }

    /// <summary>
    /// Timeout-aware twin posting the same bare collection id.
    /// </summary>
    public async Task DetachRdsCollection(int rdsCollectionId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Rds/Rds/DetachRdsCollection", rdsCollectionId, cancellationToken, timeout);
    }

    /// <summary>
    /// The reply is read as bool; the question is sent to the server on each call, and nothing here
    /// caches the answer.
    /// </summary>
    public async Task<bool> CanAddCollection(int orgItemId)
    {
        return await Post<bool>("Organizations/Rds/Rds/CanAddCollection", orgItemId);
    }

    /// <summary>
    /// Same bare organization item id and bool reply as the overload above.
    /// </summary>
    public async Task<bool> CanAddCollection(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Organizations/Rds/Rds/CanAddCollection", orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// Same pattern as CanAddCollection, with its own route and the same bare organization item id.
    /// </summary>
    public async Task<bool> CanImportCollection(int orgItemId)
    {
        return await Post<bool>("Organizations/Rds/Rds/CanImportCollection", orgItemId);
    }

    public async Task<bool> CanImportCollection(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Organizations/Rds/Rds/CanImportCollection", orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// The import model is posted as it is, without being wrapped in another object, and only
    /// completion comes back.
    /// </summary>
    public async Task ImportCollection(RdsImportCollectionModel model)
    {
        await Post("Organizations/Rds/Rds/ImportCollection", model);
    }

    public async Task ImportCollection(RdsImportCollectionModel model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Rds/Rds/ImportCollection", model, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the creation model unwrapped, like ImportCollection, but to its own route.
    /// </summary>
    public async Task CreateCollection(RdsCreateCollectionModel model)
    {
        await Post("Organizations/Rds/Rds/CreateCollection", model);
    }

    public async Task CreateCollection(RdsCreateCollectionModel model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Rds/Rds/CreateCollection", model, cancellationToken, timeout);
    }

    /// <summary>
    /// Uses the same RdsServersTablePagedFilter input and paged result type as GetRdsServersPaged
    /// below; only the route differs, so any difference between the two lists comes from the server
    /// side.
    /// </summary>
    public async Task<TablePagedDataUi<RdsServerUi>> GetOrganizationRdsServersPaged(RdsServersTablePagedFilter filter)
    {
        return await Post<TablePagedDataUi<RdsServerUi>>("Organizations/Rds/Rds/GetOrganizationRdsServersPaged", filter);
    }

    public async Task<TablePagedDataUi<RdsServerUi>> GetOrganizationRdsServersPaged(RdsServersTablePagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<RdsServerUi>>("Organizations/Rds/Rds/GetOrganizationRdsServersPaged", filter, cancellationToken, timeout);
    }

    /// <summary>
    /// The enabled flag is sent alongside both ids in one object, so a single route handles both
    /// turning the connection state on and turning it off.
    /// </summary>
    public async Task SetOrganizationRdsServersConnectionState(int orgItemId, int rdsServerId, bool enabled)
    {
        await Post("Organizations/Rds/Rds/SetOrganizationRdsServersConnectionState", new
        {
            orgItemId,
            rdsServerId,
            enabled
        });
    }

    public async Task SetOrganizationRdsServersConnectionState(int orgItemId, int rdsServerId, bool enabled, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Rds/Rds/SetOrganizationRdsServersConnectionState", new
        {
            orgItemId,
            rdsServerId,
            enabled
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// Needs both the organization item id and the package id, bundled into one object, and reads
    /// the reply back as a bool.
    /// </summary>
    public async Task<bool> CanAddServerToOrganization(int orgItemId, int packageId)
    {
        return await Post<bool>("Organizations/Rds/Rds/CanAddServerToOrganization", new
        {
            orgItemId,
            packageId
        });
    }

    public async Task<bool> CanAddServerToOrganization(int orgItemId, int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Organizations/Rds/Rds/CanAddServerToOrganization", new
        {
            orgItemId,
            packageId
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the organization item id and server id together; the caller gets only completion.
    /// </summary>
    public async Task RemoveRdsServerFromOrganization(int orgItemId, int rdsServerId)
    {
        await Post("Organizations/Rds/Rds/RemoveRdsServerFromOrganization", new
        {
            orgItemId,
            rdsServerId
        });
    }

    public async Task RemoveRdsServerFromOrganization(int orgItemId, int rdsServerId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Rds/Rds/RemoveRdsServerFromOrganization", new
        {
            orgItemId,
            rdsServerId
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// Keyed by package id, whereas GetOrganizationFreeRdsServers below is keyed by organization
    /// item id; both read the reply as an RdsServerUi array.
    /// </summary>
    public async Task<RdsServerUi[]> GetFreeRdsServers(int packageId)
    {
        return await Post<RdsServerUi[]>("Organizations/Rds/Rds/GetFreeRdsServers", packageId);
    }

    public async Task<RdsServerUi[]> GetFreeRdsServers(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<RdsServerUi[]>("Organizations/Rds/Rds/GetFreeRdsServers", packageId, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the organization item id unwrapped, as the counterpart of the package-keyed call
    /// above.
    /// </summary>
    public async Task<RdsServerUi[]> GetOrganizationFreeRdsServers(int orgItemId)
    {
        return await Post<RdsServerUi[]>("Organizations/Rds/Rds/GetOrganizationFreeRdsServers", orgItemId);
    }

    public async Task<RdsServerUi[]> GetOrganizationFreeRdsServers(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<RdsServerUi[]>("Organizations/Rds/Rds/GetOrganizationFreeRdsServers", orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// Carries all three ids, organization item, package and server, in a single anonymous object
    /// under their parameter names.
    /// </summary>
    public async Task AddRdsServerToOrganization(int orgItemId, int packageId, int rdsServerId)
    {
        await Post("Organizations/Rds/Rds/AddRdsServerToOrganization", new
        {
            orgItemId,
            packageId,
            rdsServerId
        });
    }

    public async Task AddRdsServerToOrganization(int orgItemId, int packageId, int rdsServerId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Rds/Rds/AddRdsServerToOrganization", new
        {
            orgItemId,
            packageId,
            rdsServerId
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns ServiceInfoUi records for one organization item; GetAzureServices further down
    /// returns the same type but takes no id.
    /// </summary>
    public async Task<ServiceInfoUi[]> GetAzureServicesByItemId(int orgItemId)
    {
        return await Post<ServiceInfoUi[]>("Organizations/Rds/Rds/GetAzureServicesByItemId", orgItemId);
    }

    public async Task<ServiceInfoUi[]> GetAzureServicesByItemId(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ServiceInfoUi[]>("Organizations/Rds/Rds/GetAzureServicesByItemId", orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// Three of the four identifiers are nullable ids and one is a server name string; each is
    /// placed in the anonymous object whether or not it has a value, so the body always carries all
    /// four property names.
    /// </summary>
    public async Task RestartRdsServer(int? orgItemId, string serverName, int? serverId, int? azureServiceId)
    {
        await Post("Organizations/Rds/Rds/RestartRdsServer", new
        {
            orgItemId,
            serverName,
            serverId,
            azureServiceId
        });
    }

    public async Task RestartRdsServer(int? orgItemId, string serverName, int? serverId, int? azureServiceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Rds/Rds/RestartRdsServer", new
        {
            orgItemId,
            serverName,
            serverId,
            azureServiceId
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// Builds exactly the same four-property body as RestartRdsServer and differs from it only in
    /// the route.
    /// </summary>
    public async Task ShutdownRdsServer(int? orgItemId, string serverName, int? serverId, int? azureServiceId)
    {
        await Post("Organizations/Rds/Rds/ShutdownRdsServer", new
        {
            orgItemId,
            serverName,
            serverId,
            azureServiceId
        });
    }

    public async Task ShutdownRdsServer(int? orgItemId, string serverName, int? serverId, int? azureServiceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Rds/Rds/ShutdownRdsServer", new
        {
            orgItemId,
            serverName,
            serverId,
            azureServiceId
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// Same four-property body as restart and shutdown; the nullable type argument lets the awaited
    /// result be null.
    /// </summary>
    public async Task<RdsServerInfoUi?> GetRdsServerInfo(int? orgItemId, string serverName, int? serverId, int? azureServiceId)
    {
        return await Post<RdsServerInfoUi?>("Organizations/Rds/Rds/GetRdsServerInfo", new
        {
            orgItemId,
            serverName,
            serverId,
            azureServiceId
        });
    }

    public async Task<RdsServerInfoUi?> GetRdsServerInfo(int? orgItemId, string serverName, int? serverId, int? azureServiceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<RdsServerInfoUi?>("Organizations/Rds/Rds/GetRdsServerInfo", new
        {
            orgItemId,
            serverName,
            serverId,
            azureServiceId
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// Shares its filter and result types with GetOrganizationRdsServersPaged above, posting to a
    /// different route.
    /// </summary>
    public async Task<TablePagedDataUi<RdsServerUi>> GetRdsServersPaged(RdsServersTablePagedFilter filter)
    {
        return await Post<TablePagedDataUi<RdsServerUi>>("Organizations/Rds/Rds/GetRdsServersPaged", filter);
    }

    public async Task<TablePagedDataUi<RdsServerUi>> GetRdsServersPaged(RdsServersTablePagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<RdsServerUi>>("Organizations/Rds/Rds/GetRdsServersPaged", filter, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts a whole RdsServerUi as the body, and the caller receives only completion.
    /// </summary>
    public async Task InstallSessionHostsCertificate(RdsServerUi model)
    {
        await Post("Organizations/Rds/Rds/InstallSessionHostsCertificate", model);
    }

    public async Task InstallSessionHostsCertificate(RdsServerUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Rds/Rds/InstallSessionHostsCertificate", model, cancellationToken, timeout);
    }

    /// <summary>
    /// Sends the server id unwrapped; DetachRdsServer and RemoveRdsServer both take only a server
    /// id and differ only in route.
    /// </summary>
    public async Task DetachRdsServer(int serverId)
    {
        await Post("Organizations/Rds/Rds/DetachRdsServer", serverId);
    }

    public async Task DetachRdsServer(int serverId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Rds/Rds/DetachRdsServer", serverId, cancellationToken, timeout);
    }

    /// <summary>
    /// Wraps the model and the nullable organization item id together, so the body holds the server
    /// under a nested model property instead of at the top level, and orgItemId is present as a
    /// property even when it is null.
    /// </summary>
    public async Task AddRdsServer(RdsServerUi model, int? orgItemId)
    {
        await Post("Organizations/Rds/Rds/AddRdsServer", new
        {
            model,
            orgItemId
        });
    }

    public async Task AddRdsServer(RdsServerUi model, int? orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Rds/Rds/AddRdsServer", new
        {
            model,
            orgItemId
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// Has no arguments, yet still posts an empty anonymous object, so the request follows the same
    /// Post path as every other call here.
    /// </summary>
    public async Task<ServiceInfoUi[]> GetAzureServices()
    {
        return await Post<ServiceInfoUi[]>("Organizations/Rds/Rds/GetAzureServices", new { });
    }

    public async Task<ServiceInfoUi[]> GetAzureServices(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ServiceInfoUi[]>("Organizations/Rds/Rds/GetAzureServices", new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// Parameterless like GetAzureServices, sending the same empty body and reading an
    /// ExchangeOrganizationUi array.
    /// </summary>
    public async Task<ExchangeOrganizationUi[]> GetAllExchangeOrganizations()
    {
        return await Post<ExchangeOrganizationUi[]>("Organizations/Rds/Rds/GetAllExchangeOrganizations", new { });
    }

    public async Task<ExchangeOrganizationUi[]> GetAllExchangeOrganizations(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ExchangeOrganizationUi[]>("Organizations/Rds/Rds/GetAllExchangeOrganizations", new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// Same empty body and result type as GetAllExchangeOrganizations, but a different route.
    /// </summary>
    public async Task<ExchangeOrganizationUi[]> GetExchangeOrganizationsWithRdsCollection()
    {
        return await Post<ExchangeOrganizationUi[]>("Organizations/Rds/Rds/GetExchangeOrganizationsWithRdsCollection", new { });
    }

    public async Task<ExchangeOrganizationUi[]> GetExchangeOrganizationsWithRdsCollection(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ExchangeOrganizationUi[]>("Organizations/Rds/Rds/GetExchangeOrganizationsWithRdsCollection", new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// Identifies the server by the fqdName string plus nullable server and Azure service ids;
    /// unlike GetRdsServerInfo, its body has no organization item id.
    /// </summary>
    public async Task<RdsServerStatusUi> GetRdsServerStatus(string fqdName, int? serverId, int? azureServiceId)
    {
        return await Post<RdsServerStatusUi>("Organizations/Rds/Rds/GetRdsServerStatus", new
        {
            fqdName,
            serverId,
            azureServiceId
        });
    }

    public async Task<RdsServerStatusUi> GetRdsServerStatus(string fqdName, int? serverId, int? azureServiceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<RdsServerStatusUi>("Organizations/Rds/Rds/GetRdsServerStatus", new
        {
            fqdName,
            serverId,
            azureServiceId
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the edited server model unwrapped to its own route, as AddRdsServer does not.
    /// </summary>
    public async Task UpdateRdsServer(RdsServerUi model)
    {
        await Post("Organizations/Rds/Rds/UpdateRdsServer", model);
    }

    public async Task UpdateRdsServer(RdsServerUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Rds/Rds/UpdateRdsServer", model, cancellationToken, timeout);
    }

    /// <summary>
    /// The route string repeats the method name exactly as spelled here, GetRdsSrever, like every
    /// other route in this class; the nullable result type allows a null reply.
    /// </summary>
    public async Task<RdsServerUi?> GetRdsSrever(int serverId)
    {
        return await Post<RdsServerUi?>("Organizations/Rds/Rds/GetRdsSrever", serverId);
    }

    public async Task<RdsServerUi?> GetRdsSrever(int serverId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<RdsServerUi?>("Organizations/Rds/Rds/GetRdsSrever", serverId, cancellationToken, timeout);
    }

    /// <summary>
    /// Each of the three GetRDSCustomApplications methods posts only the bare server id and reads a
    /// ChocoApplicationUi array; they differ only in route, each spelled as its method name.
    /// </summary>
    public async Task<ChocoApplicationUi[]> GetRDSCustomApplicationsInstalled(int serverId)
    {
        return await Post<ChocoApplicationUi[]>("Organizations/Rds/Rds/GetRDSCustomApplicationsInstalled", serverId);
    }

    public async Task<ChocoApplicationUi[]> GetRDSCustomApplicationsInstalled(int serverId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ChocoApplicationUi[]>("Organizations/Rds/Rds/GetRDSCustomApplicationsInstalled", serverId, cancellationToken, timeout);
    }

    public async Task<ChocoApplicationUi[]> GetRDSCustomApplicationsUpgarde(int serverId)
    {
        return await Post<ChocoApplicationUi[]>("Organizations/Rds/Rds/GetRDSCustomApplicationsUpgarde", serverId);
    }

    public async Task<ChocoApplicationUi[]> GetRDSCustomApplicationsUpgarde(int serverId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ChocoApplicationUi[]>("Organizations/Rds/Rds/GetRDSCustomApplicationsUpgarde", serverId, cancellationToken, timeout);
    }

    public async Task<ChocoApplicationUi[]> GetRDSCustomApplicationsUnistalled(int serverId)
    {
        return await Post<ChocoApplicationUi[]>("Organizations/Rds/Rds/GetRDSCustomApplicationsUnistalled", serverId);
    }

    public async Task<ChocoApplicationUi[]> GetRDSCustomApplicationsUnistalled(int serverId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ChocoApplicationUi[]>("Organizations/Rds/Rds/GetRDSCustomApplicationsUnistalled", serverId, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the bare server id, the same body that DetachRdsServer sends.
    /// </summary>
    public async Task RemoveRdsServer(int serverId)
    {
        await Post("Organizations/Rds/Rds/RemoveRdsServer", serverId);
    }

    public async Task RemoveRdsServer(int serverId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Rds/Rds/RemoveRdsServer", serverId, cancellationToken, timeout);
    }

    /// <summary>
    /// The three Choco package actions each send a serverId and appId pair in one object and differ
    /// only in route.
    /// </summary>
    public async Task UninstallChocoPackageOnRdsServer(int serverId, int appId)
    {
        await Post("Organizations/Rds/Rds/UninstallChocoPackageOnRdsServer", new
        {
            serverId,
            appId
        });
    }

    public async Task UninstallChocoPackageOnRdsServer(int serverId, int appId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Rds/Rds/UninstallChocoPackageOnRdsServer", new
        {
            serverId,
            appId
        }, cancellationToken, timeout);
    }

    public async Task UpgradeChocoPackageOnRdsServer(int serverId, int appId)
    {
        await Post("Organizations/Rds/Rds/UpgradeChocoPackageOnRdsServer", new
        {
            serverId,
            appId
        });
    }

    public async Task UpgradeChocoPackageOnRdsServer(int serverId, int appId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Rds/Rds/UpgradeChocoPackageOnRdsServer", new
        {
            serverId,
            appId
        }, cancellationToken, timeout);
    }

    public async Task InstallChocoPackageOnRdsServer(int serverId, int appId)
    {
        await Post("Organizations/Rds/Rds/InstallChocoPackageOnRdsServer", new
        {
            serverId,
            appId
        });
    }

    public async Task InstallChocoPackageOnRdsServer(int serverId, int appId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Rds/Rds/InstallChocoPackageOnRdsServer", new
        {
            serverId,
            appId
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// The organization item id is nullable and posted unwrapped, so a null value becomes the body
    /// itself rather than a property inside an object.
    /// </summary>
    public async Task<RdsUserSessionUi[]> GetRdsUserSessions(int? orgItemId)
    {
        return await Post<RdsUserSessionUi[]>("Organizations/Rds/Rds/GetRdsUserSessions", orgItemId);
    }

    public async Task<RdsUserSessionUi[]> GetRdsUserSessions(int? orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<RdsUserSessionUi[]>("Organizations/Rds/Rds/GetRdsUserSessions", orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// Sends five properties: the item id, session id and host server name, plus optional server
    /// and Azure service ids; the first parameter is named itemId rather than orgItemId, so the
    /// body property carries that name.
    /// </summary>
    public async Task LogOffRdsUser(int itemId, string sessionId, string hostServer, int? serverId, int? azureServiceId)
    {
        await Post("Organizations/Rds/Rds/LogOffRdsUser", new
        {
            itemId,
            sessionId,
            hostServer,
            serverId,
            azureServiceId
        });
    }

    /// <summary>
    /// The anonymous object lists the same five properties, in the same order, as the overload
    /// above, with the token and timeout passed alongside.
    /// </summary>
    public async Task LogOffRdsUser(int itemId, string sessionId, string hostServer, int? serverId, int? azureServiceId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Organizations/Rds/Rds/LogOffRdsUser", new
        {
            itemId,
            sessionId,
            hostServer,
            serverId,
            azureServiceId
        }, cancellationToken, timeout);
    }
}
