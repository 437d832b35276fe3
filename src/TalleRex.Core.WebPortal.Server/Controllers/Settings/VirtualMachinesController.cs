/*
 * Exposes virtual machine management to the web portal as authenticated POST actions. Most actions
 * pass their arguments to a virtualization, packages or servers proxy taken from the base class,
 * then map the returned server objects to UI types through WebMapper. A few actions hand their
 * work to VirtualMachinesService, UserSettingsService or PackageContextService instead; these are
 * injected once and held in read-only fields, and no other state is shared between requests. Most
 * actions that change something inspect the returned result and turn a failure into an API
 * exception through ApiExceptionHelper. The caller then gets either an empty success response or
 * an error. CreateVirtualMachine reuses GetVirtualMachineItem to return the saved machine.
 */
using System.Net.Http;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using TalleRex.Base;
using TalleRex.Base.Exceptions;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Server;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.Virtualization;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.Virtualization;
using TalleRex.Providers.Base.Virtualization.Config;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings;

/// <summary>
/// Each public method is a POST endpoint under this route, and every one requires an authenticated
/// user.
/// </summary>
[ApiController, Route("api/Settings/[controller]/[action]"), Authorize]
public class VirtualMachinesController : ControllerBaseExt, IVirtualMachinesController
{
    /// <summary>
    /// Handles VM creation, grid options, snapshot listing and the management-allowed check. The
    /// matching actions call it instead of a proxy.
    /// </summary>
    private readonly VirtualMachinesService _virtualMachinesService;
    /// <summary>
    /// Used only by GetAzureKeyVaultEnabled, to read a per-user policy object.
    /// </summary>
    private readonly UserSettingsService _userSettingsService;
    /// <summary>
    /// Supplies the cached package context. Its quotas drive the flags built in GetNetworkPolicies
    /// and GetVirtualMachinePolicies.
    /// </summary>
    private readonly PackageContextService _packageContextService;

    /// <summary>
    /// The proxy provider and the authorized user go to the base class, which supplies the Proxies
    /// property used by the proxy-based actions. The three services are stored for the actions that
    /// delegate to them.
    /// </summary>
    public VirtualMachinesController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser,
        VirtualMachinesService virtualMachinesService, UserSettingsService userSettingsService, PackageContextService packageContextService)
        : base(proxies, authorizedUser)
    {
        _virtualMachinesService = virtualMachinesService;
        _userSettingsService = userSettingsService;
        _packageContextService = packageContextService;
    }

    #region GridView

    /// <summary>
    /// Sends the filter's package, filter column and value, and ordering to the proxy. The page
    /// position becomes a starting row through TablePagedFilterHelper.StartRow. The trailing true
    /// is also passed by GetVirtualMachinesByServiceId, so both read the list the same way.
    /// </summary>
    [HttpPost]
    public async Task<TablePagedDataUi<VirtualMachineMetaItemUi>> GetVirtualMachines(
        VirtualMachinesTablePagedFilter filter)
    {
        // The filter arrives in the request body and is required.
        ArgumentNullException.ThrowIfNull(filter);

        // The null-forgiving operators below assume a result with an Items array. A null result or
        // a null array would raise a NullReferenceException while the response is built.
        var result = await Proxies.VirtualizationServer.GetVirtualMachinesAsync(
            filter.PackageId, filter.FilterColumn, filter.FilterValue, filter.OrderBy,
            TablePagedFilterHelper.StartRow(filter), filter.PageSize, true);

        // Data holds only the requested page, while Total is the full matching count used for
        // paging.
        return new TablePagedDataUi<VirtualMachineMetaItemUi>
        {
            Data = result!.Items!.ToArray(WebMapper.ToVirtualMachineMetaItemUi),
            Total = result.Count
        };
    }

    /// <summary>
    /// A null packageId is passed to the service unchanged. Whatever the service does with it
    /// decides the options returned.
    /// </summary>
    [HttpPost]
    public async Task<VirtualMachinesGridOptions> GetVirtualMachinesGridOptions(int? packageId)
    {
        return await _virtualMachinesService.GetVirtualMachinesGridOptions(packageId);
    }

    /// <summary>
    /// Goes through the packages proxy rather than the virtualization proxy, which is why its
    /// result is checked with IsError.
    /// </summary>
    [HttpPost]
    public async Task DetachPackageItem(int itemId)
    {
        var result = await Proxies.Packages.DetachPackageItemAsync(itemId);

        // Package operations return a plain code, which IsError checks. Virtualization calls
        // return result objects checked through IsSuccess.
        if (ApiExceptionHelper.IsError(result))
            throw ApiExceptionHelper.CreateApiException(result);
    }

    /// <summary>
    /// The replication state is sent as its enum name through ToString, so the client compares
    /// strings rather than numbers.
    /// </summary>
    [HttpPost]
    public async Task<string> GetReplicationStatus(int itemId)
    {
        var machine = await Proxies.VirtualizationServer.GetVirtualMachineItemAsync(itemId);
        // An unknown item id yields an empty string rather than an error.
        return machine != null ? machine.ReplicationState.ToString() : string.Empty;
    }

    /// <summary>
    /// No package or user id is sent, so the answer comes from a check that is not scoped by any
    /// argument of this action.
    /// </summary>
    [HttpPost]
    public async Task<bool> AnyVmTemplate()
    {
        return await Proxies.VirtualizationServer.AnyVmTemplateAsync();
    }

    /// <summary>
    /// The UI state enum is handed to the proxy unchanged. A failed result becomes an API
    /// exception, so the client sees an error instead of a silent no-op.
    /// </summary>
    [HttpPost]
    public async Task ChangeVirtualMachineState(int itemId, VirtualMachineRequestedStateUi state)
    {
        var result = await Proxies.VirtualizationServer.ChangeVirtualMachineStateAsync(itemId, state);

        if (!result.IsSuccess)
            throw ApiExceptionHelper.CreateApiException(result);
    }

    /// <summary>
    /// Only the item id is sent. No snapshot name or options are supplied from here.
    /// </summary>
    [HttpPost]
    public async Task CreateSnapshot(int itemId)
    {
        var result = await Proxies.VirtualizationServer.CreateSnapshotAsync(itemId);
        if (!result.IsSuccess)
            throw ApiExceptionHelper.CreateApiException(result);
    }

    [HttpPost]
    public async Task<int> ImportVirtualMachine(int packageId, VirtualMachineImportModel model)
    {
        ArgumentNullException.ThrowIfNull(model);

        // The empty string and the false literal fill positional parameters that this endpoint
        // never exposes. Keep their positions if the proxy signature changes.
        var result = await Proxies.VirtualizationServer.ImportVirtualMachineAsync(packageId, model.ServiceId,
            model.VirtualMachineId, string.Empty, model.AdminPassword, model.StartShutdownAllowed,
            model.PauseResumeAllowed, model.RebootAllowed, model.ResetAllowed, false,
            model.ExternalNicMacAddress, model.ExternalAddresses, model.ManagementNicMacAddress,
            model.ManagementAddress);

        // Returns the new item id only on success. Any other result becomes an API exception.
        if (result.IsSuccess)
            return result.Value;

        throw ApiExceptionHelper.CreateApiException(result);
    }

    /// <summary>
    /// Tables[0] throws if the DataSet has no tables. An empty first table maps to an empty array.
    /// </summary>
    [HttpPost]
    public async Task<VirtualPrivateServer[]> GetVirtualPrivateServers()
    {
        // The services query returns a DataSet, and only its first table is read.
        var servers = (await Proxies.Servers.GetRawServicesByGroupNameAsync("VPS")).Tables[0];
        // CreateDataReader lets the mapper read the table row by row, building one
        // VirtualPrivateServer per row.
        return WebMapper.ToVirtualPrivateServerList(servers.CreateDataReader()).ToArray();
    }

    [HttpPost]
    public async Task<VirtualMachineUi[]> GetVirtualMachinesByServiceId(int serviceId, int packageId)
    {
        // The service-side list is filtered below against the package's current items before it is
        // returned.
        var list = await Proxies.VirtualizationServer.GetVirtualMachinesByServiceIdAsync(serviceId);
        // Reads every machine in the package in one page, starting at row 0 with int.MaxValue as
        // the page size, so the name filter below sees all of them and not just the first page.
        var existingVms = await Proxies.VirtualizationServer.GetVirtualMachinesAsync(packageId, null, null, null, 0, int.MaxValue, true);

        // Drops every machine on the service whose name already matches an item in the package, so
        // only machines not yet imported are offered. The match is by name and case-sensitive.
        // With an empty package, TrueForAll holds for every machine and the whole list is
        // returned.
        list = list.Where(o => Array.TrueForAll(existingVms.Items, o1 => o1.ItemName != o.Name)).ToArray();

        // For example, if the service reports machines A, B and C and the package already holds an
        // item named B, only A and C are mapped and returned.
        return list.ToArray(WebMapper.ToVirtualMachineUi);
    }

    /// <summary>
    /// Identifies the machine by a service id and a string machine id. Most other actions use an
    /// integer item id instead.
    /// </summary>
    [HttpPost]
    public async Task<VirtualMachineUi> GetVirtualMachineExtendedInfo(int serviceId, string id)
    {
        var virtualMachine = await Proxies.VirtualizationServer.GetVirtualMachineExtendedInfoAsync(serviceId, id);
        return WebMapper.ToVirtualMachineUi(virtualMachine);
    }

    [HttpPost]
    public async Task<NetworkPoliciesModel> GetNetworkPolicies(int packageId)
    {
        var packageContext = await _packageContextService.GetCachedPackageContext(packageId);
        // When the cached context has no package, 0 is sent as the package id. The quota checks
        // below still use the same context.
        var serviceSettingsArray = await Proxies.VirtualizationServer
            .GetServiceSettingsByPackageIdAsync(packageContext.Package?.PackageId ?? 0);
        // Each flag below needs both an enabled quota and a non-empty service setting. For
        // example, an enabled external-network quota with an empty ExternalNetworkId still gives
        // false.
        var serviceSettings = KeyValuerHelper.ToStringDictionary(serviceSettingsArray);
        // The two availability flags use CheckQuota, while the three quota-enabled flags use
        // IsQuotaEnabled, all on the same cached context. Only IsVirtualNetworksEnabled is fetched
        // from the proxy by the requested packageId. PrivateIpAddressesCount reads the allocated
        // value straight from the quota entry, so the quotas collection must contain that key.
        var policies = new NetworkPoliciesModel
        {
            IsVirtualNetworksEnabled = await Proxies.VirtualizationServer.IsVirtualNetworkEnabledAsync(packageId),
            IsExternalNetworkAvailability = PackageContextHelper.CheckQuota(packageContext, "VPS2016.ExternalNetworkEnabled"),
            IsManagementNetworkAvailability = PackageContextHelper.CheckQuota(packageContext, "VPS2016.ManagementNetworkEnabled"),
            IsExternalNetworkQuotaEnabled = PackageContextHelper.IsQuotaEnabled(packageContext, "VPS2016.ExternalNetworkEnabled") &&
                                            !string.IsNullOrEmpty(serviceSettings["ExternalNetworkId"]),
            PrivateIpAddressesCount = packageContext.Quotas["VPS2016.PrivateIPAddressesNumber"].QuotaAllocatedValue,
            IsPrivateNetworkQuotaEnabled = PackageContextHelper.IsQuotaEnabled(packageContext, "VPS2016.PrivateNetworkEnabled") &&
                                           !string.IsNullOrEmpty(serviceSettings["PrivateIPAddress"]),
            IsManagementNetworkQuotaEnabled = PackageContextHelper.IsQuotaEnabled(packageContext, "VPS2016.ManagementNetworkEnabled") &&
                                              !string.IsNullOrEmpty(serviceSettings["ManagementNetworkId"])
        };
        return policies;
    }

    /// <summary>
    /// Asks the servers proxy for unallotted addresses of the package under the VPS group name and
    /// the given pool. The final 0 is passed as is.
    /// </summary>
    [HttpPost]
    public async Task<IPAddressInfoUi[]> GetUnAllottedIPAddresses(int packageId, IPAddressPoolUi pool)
    {
        var items =
            await Proxies.Servers.GetUnallottedIPAddressesAsync(packageId, "VPS", pool, 0);

        return items.ToArray(WebMapper.ToIPAddressInfoUi);
    }

    [HttpPost]
    public async Task<VirtualMachineUi> CreateVirtualMachine(CreateVirtualMachineModel model)
    {
        // The service performs the creation and yields the new item id, which is then used for the
        // reload.
        var itemId = await _virtualMachinesService.CreateVirtualMachine(model);

        // Reloads the created item so the caller gets the stored state, not the submitted model.
        return await GetVirtualMachineItem(itemId);
    }

    [HttpPost]
    public async Task<string[]> GetServers(int packageId)
    {
        return await Proxies.VirtualizationServer.GetServersAsync(packageId);
    }

    /// <summary>
    /// Template ids are integers here, so the result uses IntKeyValueUi. The SCVMM and
    /// operating-system lists use string keys.
    /// </summary>
    [HttpPost]
    public async Task<IntKeyValueUi[]> GetVmTemplatesDataSource(int packageId)
    {
        var templates = await Proxies.VirtualizationServer.GetVmTemplatesByPackageIdAsync(packageId);

        // A null template name is sent as an empty string so the client never receives a null
        // label.
        return templates.Select(template => new IntKeyValueUi
        {
            Key = template.Id,
            Value = template.Name ?? String.Empty
        }).ToArray();
    }

    /// <summary>
    /// Reads the same template as GetVmTemplateEditById. Only the mapper differs: this one produces
    /// the display model.
    /// </summary>
    [HttpPost]
    public async Task<VirtualMachineTemplateUi> GetVmTemplateById(int templateId)
    {
        var template = await Proxies.VirtualizationServer.GetVmTemplateByIdAsync(templateId);

        return WebMapper.ToVirtualMachineTemplateUi(template);
    }

    /// <summary>
    /// Same proxy call as GetVmTemplateById, mapped to the edit model that SetVmTemplate accepts
    /// back.
    /// </summary>
    [HttpPost]
    public async Task<VirtualMachineTemplateEditUi> GetVmTemplateEditById(int templateId)
    {
        var template = await Proxies.VirtualizationServer.GetVmTemplateByIdAsync(templateId);

        return WebMapper.ToVirtualMachineTemplateEditUi(template);
    }

    /// <summary>
    /// The policy is read for the userId given in the request, through UserSettingsService rather
    /// than a proxy.
    /// </summary>
    [HttpPost]
    public async Task<bool> GetAzureKeyVaultEnabled(int userId)
    {
        // Reads the per-user Azure Key Vault policy and reports only whether certificate
        // management is enabled.
        var applicationSettings = await _userSettingsService.GetUserSettings<PasswordManagerPolicyUi>(userId, UserSettings.AZURE_KEY_VAULT_POLICY);

        return applicationSettings.CertificateManagerEnabled;
    }

    [HttpPost]
    public async Task<bool> IsScVmmEnabled(int packageId)
    {
        return await Proxies.VirtualizationServer.IsScVmmEnabledAsync(packageId);
    }

    [HttpPost]
    public async Task<string[]> GetAvailabilitySets(int packageId)
    {
        return await Proxies.VirtualizationServer.GetAvailabilitySetsAsync(packageId);
    }

    /// <summary>
    /// Package-level private network details. GetPrivateNetworkAdapterDetails returns the same UI
    /// type for a single machine.
    /// </summary>
    [HttpPost]
    public async Task<NetworkAdapterDetailsUi> GetPrivateNetworkDetails(int packageId)
    {
        var details = await Proxies.VirtualizationServer.GetPrivateNetworkDetailsAsync(packageId);
        return WebMapper.ToNetworkAdapterDetailsUi(details);
    }

    /// <summary>
    /// Also called by CreateVirtualMachine to return the stored state of a newly created machine.
    /// </summary>
    [HttpPost]
    public async Task<VirtualMachineUi> GetVirtualMachineItem(int id)
    {
        var virtualMachine = await Proxies.VirtualizationServer.GetVirtualMachineItemAsync(id);

        return WebMapper.ToVirtualMachineUi(virtualMachine);
    }

    [HttpPost]
    public async Task<bool> IsVirtualMachineManagementAllowed(int packageId)
    {
        return await _virtualMachinesService.IsVirtualMachineManagementAllowed(packageId);
    }

    /// <summary>
    /// Maps to the same VirtualMachineUi type as GetVirtualMachineItem, so the client can reuse one
    /// model for both.
    /// </summary>
    [HttpPost]
    public async Task<VirtualMachineUi> GetVirtualMachineGeneralDetails(int id)
    {
        var virtualMachine = await Proxies.VirtualizationServer.GetVirtualMachineGeneralDetailsAsync(id);
        return WebMapper.ToVirtualMachineUi(virtualMachine);
    }

    /// <summary>
    /// The image is returned as raw bytes, which ASP.NET Core's JSON output writes as a base64
    /// string.
    /// </summary>
    [HttpPost]
    public async Task<byte[]> GetVirtualMachineThumbnail(int id)
    {
        // The thumbnail is always requested at the large size.
        return await Proxies.VirtualizationServer.GetVirtualMachineThumbnailAsync(id, ThumbnailSize.Large);
    }

    /// <summary>
    /// Each flag reports only whether the matching quota is enabled in the cached context.
    /// IsPackageActive is false when the context has no package, because a null StatusId never
    /// equals the Active value.
    /// </summary>
    [HttpPost]
    public async Task<VirtualMachinePoliciesModel> GetVirtualMachinePolicies(int packageId)
    {
        var packageContext = await _packageContextService.GetCachedPackageContext(packageId);
        return new VirtualMachinePoliciesModel
        {
            IsStartShutdownQuotaEnabled = PackageContextHelper.IsQuotaEnabled(packageContext, "VPS2016.StartShutdownAllowed"),
            IsPauseResumeQuotaEnabled = PackageContextHelper.IsQuotaEnabled(packageContext, "VPS2016.PauseResumeAllowed"),
            IsResetQuotaEnabled = PackageContextHelper.IsQuotaEnabled(packageContext, "VPS2016.ResetAlowed"),
            IsRebootQuotaEnabled = PackageContextHelper.IsQuotaEnabled(packageContext, "VPS2016.RebootAllowed"),
            IsPackageActive = packageContext.Package?.StatusId == (int)PackageStatus.Active
        };
    }

    /// <summary>
    /// model.HostName must also be non-null. Only the model itself is checked before its parts are
    /// read.
    /// </summary>
    [HttpPost]
    public async Task UpdateVirtualMachineHostName(int id, UpdateHostNameModel model)
    {
        ArgumentNullException.ThrowIfNull(model);

        // Builds the fully qualified name from its two parts. For example, Name "web01" and Domain
        // "example.com" give "web01.example.com".
        var result = await Proxies.VirtualizationServer.UpdateVirtualMachineHostNameAsync(
            id, model.HostName.Name + "." + model.HostName.Domain, model.IsUpdateNetBios);

        if (!result.IsSuccess)
            throw ApiExceptionHelper.CreateApiException(result);
    }

    /// <summary>
    /// Both the integer item id and the string machine id are sent, and the counter selects which
    /// metric series comes back.
    /// </summary>
    [HttpPost]
    public async Task<PerformanceMetricUi[]> GetPerformanceMetrics(int id, string virtualMachineId,
        PerformanceMetricCounterUi counter)
    {
        var metrics = await Proxies.VirtualizationServer.GetPerformanceMetricsAsync(id, virtualMachineId, counter);

        return WebMapper.ToArray<PerformanceMetric, PerformanceMetricUi>(metrics,
            WebMapper.ToPerformanceMetricUi);
    }

    /// <summary>
    /// Maps configuration details into VirtualMachineTemplateUi, the same type
    /// UpdateVirtualMachineConfiguration accepts, so the client can edit it and send it back.
    /// </summary>
    [HttpPost]
    public async Task<VirtualMachineTemplateUi> GetVirtualMachineConfigurationDetails(int id)
    {
        var virtualMachine = await Proxies.VirtualizationServer.GetVirtualMachineConfigurationDetailsAsync(id);
        return WebMapper.ToVirtualMachineTemplateUi(virtualMachine);
    }

    /// <summary>
    /// packageId and vmName are used only for the optional vault save. The password change itself
    /// needs just the item id.
    /// </summary>
    [HttpPost]
    public async Task ChangeAdministratorPassword(int id, int packageId, string vmName, VirtualMachineChangePasswordModel model)
    {
        ArgumentNullException.ThrowIfNull(model);

        var result = await Proxies.VirtualizationServer.ChangeAdministratorPasswordAsync(id, model.Password);

        // The vault step runs only after the machine password has been changed. A vault failure is
        // written to the audit log and not rethrown, because the new password is already in effect
        // and the call must still report success.
        if (result.IsSuccess)
        {
            if (model.SavePasswordInVault)
            {
                try
                {
                    // The vault entry is addressed by package id and VM name and receives the same
                    // password just applied to the machine.
                    await Proxies.Passwords.SavePasswordByNameAsync(packageId, vmName, model.Password);
                }
                catch (Exception ex)
                {
                    // Only the exception message is logged. The password itself never goes into
                    // the audit entry.
                    await Proxies.Auth.WriteAuditLogAsync(AuditLogSeverity.Error, AuditLogSource.EnterpriseServer,"ChangeAdministratorPassword", null, ex.Message);
                }
            }
        }
        else
            throw ApiExceptionHelper.CreateApiException(result);
    }

    [HttpPost]
    public async Task EjectDvdDisk(int id)
    {
        var result = await Proxies.VirtualizationServer.EjectDvdDiskAsync(id);

        if (!result.IsSuccess)
            throw ApiExceptionHelper.CreateApiException(result);
    }

    /// <summary>
    /// Returns a library item in every case, so the client tells "no disk" apart by the item's
    /// empty fields.
    /// </summary>
    [HttpPost]
    public async Task<LibraryItemUi> GetInsertedDvdDisk(int id)
    {
        var disk = await Proxies.VirtualizationServer.GetInsertedDvdDiskAsync(id);

        // When no disk is inserted, an empty library item is mapped so the client always gets an
        // object.
        return WebMapper.ToLibraryItemUi(disk ?? new LibraryItem());
    }

    /// <summary>
    /// Snapshot listing is built by the service and already returned as UI objects, so no mapping
    /// is done here.
    /// </summary>
    [HttpPost]
    public async Task<List<VirtualMachineSnapshotUi>> GetVirtualMachineSnapshots(int id)
    {
        return await _virtualMachinesService.GetVirtualMachineSnapshots(id);
    }

    /// <summary>
    /// The snapshot actions below identify a snapshot by its string id within the machine given by
    /// id. Each one throws an API exception on a failed result.
    /// </summary>
    [HttpPost]
    public async Task ApplySnapshot(int id, string snapshotId)
    {
        var result = await Proxies.VirtualizationServer.ApplySnapshotAsync(id, snapshotId);
        if (!result.IsSuccess)
            throw ApiExceptionHelper.CreateApiException(result);
    }

    [HttpPost]
    public async Task RenameSnapshot(int id, string snapshotId, string newName)
    {
        var result = await Proxies.VirtualizationServer.RenameSnapshotAsync(id, snapshotId, newName);
        if (!result.IsSuccess)
            throw ApiExceptionHelper.CreateApiException(result);
    }

    /// <summary>
    /// Takes the same arguments as DeleteSnapshotSubtree. The two differ only in which proxy method
    /// they call.
    /// </summary>
    [HttpPost]
    public async Task DeleteSnapshot(int id, string snapshotId)
    {
        var result = await Proxies.VirtualizationServer.DeleteSnapshotAsync(id, snapshotId);
        if (!result.IsSuccess)
            throw ApiExceptionHelper.CreateApiException(result);
    }

    [HttpPost]
    public async Task DeleteSnapshotSubtree(int id, string snapshotId)
    {
        var result = await Proxies.VirtualizationServer.DeleteSnapshotSubtreeAsync(id, snapshotId);
        if (!result.IsSuccess)
            throw ApiExceptionHelper.CreateApiException(result);
    }

    [HttpPost]
    public async Task<VirtualMachineNetworkAdapterUi[]> GetVirtualMachineNetworkingDetails(int id)
    {
        var list = await Proxies.VirtualizationServer.GetVirtualMachineNetworkingDetailsAsync(id);

        return list.ToArray(WebMapper.ToVirtualMachineNetworkAdapterUi);
    }

    [HttpPost]
    public async Task<NetworkAdapterIPAddressUi[]> GetExternalNetworkAdapterIpAddresses(int id)
    {
        // Reading IPAddresses assumes the proxy returned adapter details. A null result would fail
        // here with a NullReferenceException.
        var externalNetwork = await Proxies.VirtualizationServer.GetExternalNetworkAdapterDetailsAsync(id);

        // Only the addresses of the external adapter are returned. The adapter details themselves
        // are discarded.
        return externalNetwork.IPAddresses.ToArray(WebMapper.ToNetworkAdapterIPAddressUi);
    }

    /// <summary>
    /// The ids are forwarded unchanged, including an empty array, and a failed result becomes an
    /// API exception.
    /// </summary>
    [HttpPost]
    public async Task DeleteVirtualMachineExternalIPAddresses(int id, int[] ipAddressesIds)
    {
        var result = await Proxies.VirtualizationServer.DeleteVirtualMachineExternalIPAddressesAsync(id, ipAddressesIds);

        if (!result.IsSuccess)
            throw ApiExceptionHelper.CreateApiException(result);
    }

    [HttpPost]
    public async Task SetVirtualMachinePrimaryExternalIPAddress(int id, int selectedItem)
    {
        var result = await Proxies.VirtualizationServer.SetVirtualMachinePrimaryExternalIPAddressAsync(id, selectedItem);

        if (!result.IsSuccess)
            throw ApiExceptionHelper.CreateApiException(result);
    }

    /// <summary>
    /// The action completes once the proxy call returns. No result object is inspected here.
    /// </summary>
    [HttpPost]
    public async Task UpdateMacAddress(int id, string adapterName, string macAddress)
    {
        await Proxies.VirtualizationServer.UpdateMacAddressAsync(id, adapterName, macAddress);
    }

    /// <summary>
    /// isRandom, addressesCount and addressesIds are all forwarded together. How they combine is up
    /// to the proxy.
    /// </summary>
    [HttpPost]
    public async Task AddVirtualMachineExternalIPAddresses(int id, bool isRandom, int addressesCount, int[] addressesIds)
    {
        var result = await Proxies.VirtualizationServer.AddVirtualMachineExternalIPAddressesAsync(id, isRandom, addressesCount, addressesIds);

        if (!result.IsSuccess)
            throw ApiExceptionHelper.CreateApiException(result);
    }

    [HttpPost]
    public async Task<NetworkAdapterDetailsUi> GetPrivateNetworkAdapterDetails(int id)
    {
        var privateNetworkDetails = await Proxies.VirtualizationServer.GetPrivateNetworkAdapterDetailsAsync(id);

        return WebMapper.ToNetworkAdapterDetailsUi(privateNetworkDetails);
    }

    /// <summary>
    /// Private addresses are passed as strings, while AddVirtualMachineExternalIPAddresses takes
    /// integer address ids.
    /// </summary>
    [HttpPost]
    public async Task AddVirtualMachinePrivateIPAddresses(int id, bool isRandom, int addressesCount, string[] addresses)
    {
        var result = await Proxies.VirtualizationServer.AddVirtualMachinePrivateIPAddressesAsync(id, isRandom, addressesCount, addresses);

        if (!result.IsSuccess)
            throw ApiExceptionHelper.CreateApiException(result);
    }

    [HttpPost]
    public async Task SetVirtualMachinePrimaryPrivateIPAddress(int id, int selectedItem)
    {
        var result = await Proxies.VirtualizationServer.SetVirtualMachinePrimaryPrivateIPAddressAsync(id, selectedItem);

        if (!result.IsSuccess)
            throw ApiExceptionHelper.CreateApiException(result);
    }

    [HttpPost]
    public async Task DeleteVirtualMachinePrivateIPAddresses(int id, int[] ipAddressesIds)
    {
        var result = await Proxies.VirtualizationServer.DeleteVirtualMachinePrivateIPAddressesAsync(id, ipAddressesIds);

        if (!result.IsSuccess)
            throw ApiExceptionHelper.CreateApiException(result);
    }

    /// <summary>
    /// Lists the library disks available to the machine, mapped with the same mapper
    /// GetInsertedDvdDisk uses.
    /// </summary>
    [HttpPost]
    public async Task<LibraryItemUi[]> GetLibraryDisks(int id)
    {
        var disks = await Proxies.VirtualizationServer.GetLibraryDisksAsync(id);

        return disks.ToArray(WebMapper.ToLibraryItemUi);
    }

    /// <summary>
    /// The ISO path is forwarded as given. No check on it is made in this action.
    /// </summary>
    [HttpPost]
    public async Task InsertDvdDisk(int id, string isoPath)
    {
        var result = await Proxies.VirtualizationServer.InsertDvdDiskAsync(id, isoPath);

        if (!result.IsSuccess)
            throw ApiExceptionHelper.CreateApiException(result);
    }

    /// <summary>
    /// The lookup by indexer requires the ServerName key to be present in the converted settings.
    /// </summary>
    [HttpPost]
    public async Task<string> GetServiceSettingServerName(int serviceId)
    {
        var settingsArray = await Proxies.VirtualizationServer.GetServiceSettingsByServiceIdAsync(serviceId);
        var dictionarySettings = KeyValuerHelper.ToStringDictionary(settingsArray);

        // Returns the ServerName value from the service settings.
        return dictionarySettings["ServerName"];
    }

    /// <summary>
    /// Returns replication settings in VmReplicationUi, the type SetVmReplication accepts, so they
    /// can be edited and sent back.
    /// </summary>
    [HttpPost]
    public async Task<VmReplicationUi> GetReplication(int id)
    {
        var replication = await Proxies.VirtualizationServer.GetReplicationAsync(id);

        return WebMapper.ToVmReplicationUi(replication);
    }

    [HttpPost]
    public async Task<ReplicationDetailInfoUi> GetReplicationInfo(int id)
    {
        var info = await Proxies.VirtualizationServer.GetReplicationInfoAsync(id);

        return WebMapper.ToReplicationDetailInfoUi(info);
    }

    /// <summary>
    /// Certificates are listed for a computer name under the given service rather than for a
    /// machine item id.
    /// </summary>
    [HttpPost]
    public async Task<CertificateInfoUi[]> GetCertificates(int serviceId, string computerName)
    {
        var certificates = await Proxies.VirtualizationServer.GetCertificatesAsync(serviceId, computerName);

        return certificates.ToArray(WebMapper.ToCertificateInfoUi);
    }

    [HttpPost]
    public async Task DisableVmReplication(int id)
    {
        var result = await Proxies.VirtualizationServer.DisableVmReplicationAsync(id);
        if (!result.IsSuccess)
            throw ApiExceptionHelper.CreateApiException(result);
    }

    [HttpPost]
    public async Task ResumeReplication(int id)
    {
        var result = await Proxies.VirtualizationServer.ResumeReplicationAsync(id);
        if (!result.IsSuccess)
            throw ApiExceptionHelper.CreateApiException(result);
    }

    [HttpPost]
    public async Task PauseReplication(int id)
    {
        var result = await Proxies.VirtualizationServer.PauseReplicationAsync(id);
        if (!result.IsSuccess)
            throw ApiExceptionHelper.CreateApiException(result);
    }

    /// <summary>
    /// The UI model is converted back to the provider's replication type with
    /// WebMapper.ToVmReplication before the call.
    /// </summary>
    [HttpPost]
    public async Task SetVmReplication(int id, VmReplicationUi vmReplica)
    {
        var result = await Proxies.VirtualizationServer.SetVmReplicationAsync(id, WebMapper.ToVmReplication(vmReplica));
        if (!result.IsSuccess)
            throw ApiExceptionHelper.CreateApiException(result);
    }

    /// <summary>
    /// For example, a Generation2 model with DisableSecureBootValue false gives SecureBootEnabled
    /// true. Any other generation gives false, whatever that flag says.
    /// </summary>
    [HttpPost]
    public async Task UpdateVirtualMachineConfiguration(int id, VirtualMachineTemplateUi model)
    {
        ArgumentNullException.ThrowIfNull(model);

        // Only the secure boot, availability set and dynamic memory fields are filled in here.
        // CPU, RAM, disk and the other settings are passed to the call as separate arguments.
        var updateVm = new VirtualMachine
        {
            SecureBootEnabled = model.Generation == GenerationType.Generation2 && !model.DisableSecureBootValue,
            AvailabilitySets = model.AvailabilitySets,
            DynamicMemory = new DynamicMemory
            {
                Enabled = model.DynamicMemoryEnabledValue,
                Minimum = model.DynamicMemoryMinimumValue,
                Maximum = model.DynamicMemoryMaximumValue,
                Buffer = model.DynamicMemoryBufferValue,
                Priority = model.DynamicMemoryPriorityValue
            }
        };

        // The argument order must match the proxy signature. Several neighbouring values share a
        // type, so a swap would still compile but send the wrong settings.
        var result = await Proxies.VirtualizationServer.UpdateVirtualMachineConfigurationAsync(
            id, model.CpuCores, model.RamSize, model.HddSize, model.HddIoPsMinValue, model.HddIoPsMaxValue,
            model.SnapshotsValue, model.DvdInstalledValue, model.BootFromCdValue, model.NumLockValue,
            updateVm);
        if (!result.IsSuccess)
            throw ApiExceptionHelper.CreateApiException(result);
    }

    /// <summary>
    /// Package-scoped. GetScVmmTemplatesByServiceId below does the same mapping for a service.
    /// </summary>
    [HttpPost]
    public async Task<KeyValueUi[]> GetScVmmTemplates(int packageId)
    {
        var templates = await Proxies.VirtualizationServer.GetScVmmTemplatesAsync(packageId);

        return templates.Select(template => new KeyValueUi
        {
            Key = template.Id,
            Value = template.Name ?? String.Empty
        }).ToArray();
    }

    /// <summary>
    /// Package-scoped. GetOperatingSystemTemplatesByServiceId applies the same path-keyed mapping
    /// for a service.
    /// </summary>
    [HttpPost]
    public async Task<KeyValueUi[]> GetOperatingSystemTemplates(int packageId)
    {
        var templates = await Proxies.VirtualizationServer.GetOperatingSystemTemplatesAsync(packageId);

        // The template path, not an id, serves as the key for operating system templates.
        return templates.Select(template => new KeyValueUi
        {
            Key = template.Path,
            Value = template.Name ?? String.Empty
        }).ToArray();
    }

    [HttpPost]
    public async Task DeleteVirtualMachine(int id, DeleteVirtualMachineModel model)
    {
        ArgumentNullException.ThrowIfNull(model);

        // The export path matters only when the export flag is set. The save-files and export
        // flags are passed through unchanged.
        var result = await Proxies.VirtualizationServer.DeleteVirtualMachineAsync(id, model.IsSaveFiles,
            model.IsExportVps, model.ExportPath);
        if (!result.IsSuccess)
            throw ApiExceptionHelper.CreateApiException(result);
    }

    /// <summary>
    /// Returns the item's default export path as a plain string, of the same kind
    /// DeleteVirtualMachine takes as ExportPath.
    /// </summary>
    [HttpPost]
    public async Task<string> GetDefaultExportPath(int id)
    {
        return await Proxies.VirtualizationServer.GetDefaultExportPathAsync(id);
    }

    /// <summary>
    /// Moves the item to the destination service through the packages proxy, so the result is a
    /// plain code checked with IsError, as in DetachPackageItem.
    /// </summary>
    [HttpPost]
    public async Task MovePackageItem(int id, MoveVirtualMachineModel model)
    {
        ArgumentNullException.ThrowIfNull(model);

        var result = await Proxies.Packages.MovePackageItemAsync(id, model.DestinationServiceId);

        if (ApiExceptionHelper.IsError(result))
            throw ApiExceptionHelper.CreateApiException(result);
    }

    /// <summary>
    /// Takes no package or service id and maps each template to a grid row.
    /// </summary>
    [HttpPost]
    public async Task<VirtualMachineTemplateRow[]> GetVmTemplates()
    {
        var templates = await Proxies.VirtualizationServer.GetVmTemplatesAsync();

        return WebMapper.ToArray<VmTemplate, VirtualMachineTemplateRow>(templates, WebMapper.ToVirtualMachineTemplateRow);
    }

    /// <summary>
    /// The action completes once the proxy call returns. No result is inspected.
    /// </summary>
    [HttpPost]
    public async Task DeleteVmTemplate(int id)
    {
        await Proxies.VirtualizationServer.DeleteVmTemplateAsync(id);
    }

    /// <summary>
    /// Follows the same DataSet pattern as GetVirtualPrivateServers: only the first table is read,
    /// one list item per row.
    /// </summary>
    [HttpPost]
    public async Task<HostingAddonListItem[]> GetHostingAddons(int adminId, bool inheritableByReseller, bool importAll)
    {
        var packagesTable =
            (await Proxies.Packages.GetHostingAddonsAsync(adminId, inheritableByReseller, importAll)).Tables[0];
        return WebMapper.ToHostingAddonListItemList(packagesTable.CreateDataReader()).ToArray();
    }

    /// <summary>
    /// Converts the edit model back to a VmTemplate, the reverse of the mapping in
    /// GetVmTemplateEditById, and completes without inspecting any result.
    /// </summary>
    [HttpPost]
    public async Task SetVmTemplate(VirtualMachineTemplateEditUi template)
    {
        var updateTemplate = WebMapper.ToVmTemplate(template);
        await Proxies.VirtualizationServer.SetVmTemplateAsync(updateTemplate);
    }

    /// <summary>
    /// Looks up a service by id through the servers proxy and maps it for the client.
    /// </summary>
    [HttpPost]
    public async Task<ServiceInfoUi> GetServiceInfo(int serviceId)
    {
        var serviceInfo = await Proxies.Servers.GetServiceInfoAsync(serviceId);
        return WebMapper.ToServiceInfoUi(serviceInfo);
    }

    [HttpPost]
    public async Task<ProviderInfoUi> GetProvider(int providerId)
    {
        var provider = await Proxies.Servers.GetProviderAsync(providerId);

        return WebMapper.ToProviderInfoUi(provider);
    }

    /// <summary>
    /// Service-scoped version of GetScVmmTemplates, with the same id-keyed mapping and empty-string
    /// fallback for names.
    /// </summary>
    [HttpPost]
    public async Task<KeyValueUi[]> GetScVmmTemplatesByServiceId(int serviceId)
    {
        var templates = await Proxies.VirtualizationServer.GetScVmmTemplatesByServiceIdAsync(serviceId);

        return templates.Select(template => new KeyValueUi
        {
            Key = template.Id,
            Value = template.Name ?? String.Empty
        }).ToArray();
    }

    /// <summary>
    /// Service-scoped version of GetOperatingSystemTemplates. The template path is again the key.
    /// </summary>
    [HttpPost]
    public async Task<KeyValueUi[]> GetOperatingSystemTemplatesByServiceId(int serviceId)
    {
        var templates = await Proxies.VirtualizationServer.GetOperatingSystemTemplatesByServiceIdAsync(serviceId);

        return templates.Select(template => new KeyValueUi
        {
            Key = template.Path,
            Value = template.Name ?? String.Empty
        }).ToArray();
    }

    #endregion
}
