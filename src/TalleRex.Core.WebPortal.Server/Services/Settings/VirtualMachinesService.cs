/*
 * Builds the virtual machine settings view for a hosting package: it works out which grid actions
 * and network options the signed-in user may use, creates virtual machines, and turns a flat
 * snapshot list into a tree. Each decision combines the authorized user and role, the cached
 * package context whose quotas switch features on, and per-package service settings read from the
 * virtualization server. Permission checks go through the peer role service, which either compares
 * the returned access level against NoAccess or tests a flag. Public methods resolve the user and
 * package context themselves and pass them to private helpers, so callers need no particular call
 * order.
 */
using System.Collections.Specialized;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.Virtualization;

namespace TalleRex.Core.WebPortal.Server.Services.Settings;

public class VirtualMachinesService : IScopedService
{
    private readonly IProxyProvider _proxyProvider;
    private readonly AuthorizedUserProvider _authorizedUser;
    private readonly PackageContextService _packageContextService;
    private readonly PeerRoleService _peerRoleService;

    public VirtualMachinesService(
        IProxyProvider proxyProvider,
        AuthorizedUserProvider authorizedUser,
        PackageContextService packageContextService,
        PeerRoleService peerRoleService)
    {
        _proxyProvider = proxyProvider;
        _authorizedUser = authorizedUser;
        _packageContextService = packageContextService;
        _peerRoleService = peerRoleService;
    }

    /// <summary>
    /// Without a package id only SpaceEnabled and AllowEditAndDetach are filled in, and every other
    /// option keeps its default. Space is enabled when the server reports at least one
    /// storage-supported service.
    /// </summary>
    public async Task<VirtualMachinesGridOptions> GetVirtualMachinesGridOptions(int? packageId)
    {
        var user = await _authorizedUser.GetUser();

        var options = new VirtualMachinesGridOptions
        {
            SpaceEnabled = (await _proxyProvider.VirtualizationServer.GetStorageSupportedServicesAsync()).Any(),
            AllowEditAndDetach = await AllowMoveAndDetach(user)
        };

        if (packageId == null)
        {
            return options;
        }

        bool isAdmin = user.Role == UserRole.Administrator;

        var packageContext = await _packageContextService.GetCachedPackageContext(packageId.Value);

        // The settings become a StringDictionary, whose indexer returns null for an absent key, so
        // the later ReplicaMode, PrivateIPAddress and ExternalNetworkId lookups treat a missing
        // setting like an empty one.
        var serviceSettings = (await _proxyProvider.VirtualizationServer.GetServiceSettingsByPackageIdAsync(packageId.Value)).ToStringDictionary();

        var allowManage = await IsVirtualMachineManagementAllowed(packageId.Value, user, packageContext);

        options.IsReplicationEnabled = PackageContextHelper.IsQuotaEnabled(packageContext, "VPS2016.ReplicationEnabled");
        // The && short-circuits, so the account type is fetched only when the replication quota is
        // on; management also requires the ClientSelf account type.
        options.IsReplicationManagementAllowed = options.IsReplicationEnabled && await _authorizedUser.GetAccountType(user) == PeerPermContext.ClientSelf;

        // A missing or unrecognised ReplicaMode makes TryParse fail, which leaves the mode at the
        // enum's default value.
        options.ReplicaMode = Enum.TryParse<ReplicaModeUi>(serviceSettings["ReplicaMode"], out var mode)
            ? mode
            : default;

        options.IsCreateAllowed = allowManage;
        // Import needs both the management check and the Administrator role, while creation needs
        // only the management check.
        options.IsImportAllowed = allowManage & isAdmin;
        options.IsStartShutdownAllowed = PackageContextHelper.IsQuotaEnabled(packageContext, "VPS2016.StartShutdownAllowed");
        options.IsPauseResumeAllowed = PackageContextHelper.IsQuotaEnabled(packageContext, "VPS2016.PauseResumeAllowed");
        options.IsResetAllowed = PackageContextHelper.IsQuotaEnabled(packageContext, "VPS2016.ResetAlowed");
        // The null-conditional keeps a context without a package from throwing; the comparison
        // then yields false.
        options.IsPackageActive = packageContext.Package?.StatusId == 1;

        options.IsVirtualNetworksEnabled = await _proxyProvider.VirtualizationServer.IsVirtualNetworkEnabledAsync(packageId.Value);
        options.HasAccessToVirtualMachineNetwork = await HasAccessToVirtualMachineNetwork(user, packageContext);
        options.HasAccessToPrivateNetwork = await HasAccessToPrivateNetwork(user, packageContext, serviceSettings);
        
        // The last argument skips the quota and setting test only for an administrator viewing
        // package id 1; for anyone else both the quota and the ExternalNetworkId setting must be
        // present.
        options.HasAccessToExternalNetwork = await HasAccessToExternalNetwork(user, packageContext, serviceSettings, isAdmin && packageId == 1);

        return options;
    }

    /// <summary>
    /// Lets callers that hold only a package id run the management check; it loads the current user
    /// and the cached package context first.
    /// </summary>
    public async Task<bool> IsVirtualMachineManagementAllowed(int packageId)
    {
        var user = await _authorizedUser.GetUser();
        var packageContext = await _packageContextService.GetCachedPackageContext(packageId);
        return await IsVirtualMachineManagementAllowed(packageId, user, packageContext);
    }

    private async Task<bool> HasAccessToVirtualMachineNetwork(UserInfo user, PackageContext packageContext)
    {
        // Check current package contains virtual network quota.
        if (packageContext.Quotas.TryGetValue("VPS2016.NumberOfVirtualNetworks", out var quota) &&
            quota.QuotaAllocatedValue != 0)
        {
            // If current user doesn't allowed to add virtual networks, return false.
            return await _peerRoleService.GetPermAccess(user, PeerPerm.HostingSolution_AddVirtualMachineNetworks) != RoleAccessTypeUi.NoAccess;
        }

        return false;
    }

    private async Task<bool> HasAccessToPrivateNetwork(UserInfo user, PackageContext packageContext, StringDictionary serviceSettings)
    {
        // Check current package contains virtual network quota and virtual machine private network address is set.
        if (PackageContextHelper.IsQuotaEnabled(packageContext, "VPS2016.PrivateNetworkEnabled") &&
            !string.IsNullOrEmpty(serviceSettings["PrivateIPAddress"]))
        {
            // If current user doesn't allowed to assign private ip address, return false.
            return await _peerRoleService.GetPermAccess(user, PeerPerm.HostingSolution_AssignPrivateIPAddressToVirtualMachine) != RoleAccessTypeUi.NoAccess;
        }

        return false;
    }

    private async Task<bool> HasAccessToExternalNetwork(UserInfo user, PackageContext packageContext, StringDictionary serviceSettings, bool isAdmin)
    {
        // Check current package contains virtual network quota and virtual machine external network is set.
        if ((PackageContextHelper.IsQuotaEnabled(packageContext, "VPS2016.ExternalNetworkEnabled") &&
             !string.IsNullOrEmpty(serviceSettings["ExternalNetworkId"])) || isAdmin)
        {
            // If current user doesn't allowed to assign external ip address, return false.
            return await _peerRoleService.GetPermAccess(user, PeerPerm.HostingSolution_AssignExternalIPAddressToVirtualMachine) != RoleAccessTypeUi.NoAccess;
        }

        return false;
    }

    private async Task<bool> AllowMoveAndDetach(UserInfo user)
    {
        // Administrators pass without a permission lookup because of the short-circuit. Other
        // users need an access level that contains the DeleteData flag, so a level other than
        // NoAccess that lacks that bit still fails.
        return user.Role == UserRole.Administrator ||
               (await _peerRoleService.GetPermAccess(user,
                    PeerPerm.HostingSolution_DetachAndMoveVmToAnotherArea)).HasFlag(RoleAccessTypeUi.DeleteData);
    }

    private async Task<bool> IsVirtualMachineManagementAllowed(int packageId, UserInfo user, PackageContext packageContext)
    {
        // The package's own ManagingAllowed quota is the default answer. Administrators always get
        // true, and resellers may have it replaced. Users with any other role keep the package's
        // quota.
        var manageAllowed = PackageContextHelper.IsQuotaEnabled(packageContext, "VPS2016.ManagingAllowed");

        if (user.Role != UserRole.Administrator)
        {
            if (user.Role == UserRole.Reseller)
            {
                var package = await _proxyProvider.Packages.GetPackageAsync(packageId);

                // Example: a reseller with user id 5 viewing a package owned by user 9 is judged
                // by the parent package's quota, while the same reseller viewing a package it owns
                // keeps that package's own quota.
                if (package.UserId != user.UserId)
                {
                    var parentPackageContext = await _packageContextService.GetCachedPackageContext(package.ParentPackageId.Value);

                    manageAllowed = PackageContextHelper.IsQuotaEnabled(parentPackageContext, "VPS2016.ManagingAllowed");
                }
            }
        }
        else
        {
            manageAllowed = true;
        }

        return manageAllowed;
    }

    /// <summary>
    /// Maps the creation model onto the server call, optionally stores the admin password, and
    /// returns the value from the server result. A failed result is raised as an API exception
    /// instead of being returned.
    /// </summary>
    public async Task<int> CreateVirtualMachine(CreateVirtualMachineModel model)
    {
        ArgumentNullException.ThrowIfNull(model, nameof(model));

        // The host name is the name and domain joined by a dot; for example, "web" and
        // "example.com" give "web.example.com". The same string becomes the vault entry name.
        var hostName = model.HostName.Name + "." + model.HostName.Domain;
        var settings = new VirtualMachine
        {
            Generation = (int?)model.Template.Generation ?? 0,
            SecureBootEnabled = model.Template?.Generation is GenerationType.Generation2 && !(model.Template.DisableSecureBootValue),
            DynamicMemory = new DynamicMemory
                {
                    Enabled = model.Template.DynamicMemoryEnabledValue,
                    Minimum = model.Template.DynamicMemoryMinimumValue,
                    Maximum = model.Template.DynamicMemoryMaximumValue,
                    Buffer = model.Template.DynamicMemoryBufferValue,
                    Priority = model.Template.DynamicMemoryPriorityValue
                }
        };

        // For each network, Skip sends a count of 0 and an empty address list. When not skipped, a
        // null random address count becomes 0. The summary email is passed only when SendSummary
        // is set, otherwise null.
        var result = await _proxyProvider.VirtualizationServer.CreateVirtualMachineAsync(
            model.PackageId,
            model.Server,
            hostName,
            model.Template.FileTemplateName,
            model.AdminPassword,
            model.SendSummary ? model.SummaryEmail : null,
            model.Template.CpuCores,
            model.Template.RamSize,
            model.Template.HddSize,
            model.Template.HddIoPsMinValue,
            model.Template.HddIoPsMaxValue,
            model.Template.SnapshotsValue,
            model.Template.DvdInstalledValue,
            model.Template.BootFromCdValue,
            model.Template.NumLockValue,
            model.ExternalNetwork.Skip ? 0 : model.ExternalNetwork.RandomAddressesCount ?? 0,
            model.ExternalNetwork.IsRandom,
            model.ExternalNetwork.Skip ? [] : model.ExternalNetwork.IpAddresses,
            model.PrivateNetwork.Skip ? 0 : model.PrivateNetwork.RandomAddressesCount ?? 0,
            model.PrivateNetwork.IsRandom,
            model.PrivateNetwork.Skip ? [] : model.PrivateNetwork.IpAddresses,
            model.SkipAddManagementNetwork,
            settings,
            model.Template.AvailabilitySets,
            model.Template.ScvmmTemplaetId);

        if (result.IsSuccess)
        {
            // The vault save runs only after the machine was created successfully, so a creation
            // failure never stores a password.
            if (model.SavePasswordInVault)
            {
                // Ignore exception, because we don't want to fail creation,
                // if we couldn't save password in a vault.
                try
                {
                    await _proxyProvider.Passwords.SavePasswordByNameAsync(model.PackageId, hostName, model.AdminPassword);
                }
                catch (Exception e)
                {
                    // The failure is recorded only as an audit entry with the exception message,
                    // and the method still returns the result value.
                    await _proxyProvider.Auth.WriteAuditLogAsync(
                        EnterpriseServer.Base.Tasks.AuditLogSeverity.Exception,
                        EnterpriseServer.Base.Tasks.AuditLogSource.Password,
                        nameof(CreateVirtualMachine),
                        null,
                        e.Message);
                }
            }

            return result.Value;
        }

        throw ApiExceptionHelper.CreateApiException(result);
    }

    public async Task<List<VirtualMachineSnapshotUi>> GetVirtualMachineSnapshots(int id)
    {
        // Snapshots arrive as a flat array; root snapshots are those whose ParentId is null, which
        // is why the walk starts with a null parent id.
        var snapshots = await _proxyProvider.VirtualizationServer.GetVirtualMachineSnapshotsAsync(id);
        var rootNode = new List<VirtualMachineSnapshotUi>();

        AddChildNodes(rootNode, null, snapshots);
        return rootNode;
    }

    /// <summary>
    /// Builds the tree by recursion. Each call scans the whole array for snapshots whose ParentId
    /// equals parentId, adds them under parent, and then descends into each one, so the work grows
    /// with the square of the snapshot count. A null array leaves the tree empty.
    /// </summary>
    private void AddChildNodes(ICollection<VirtualMachineSnapshotUi> parent, string parentId, VirtualMachineSnapshot[] snapshots)
    {
        if (snapshots == null)
        {
            return;
        }

        foreach (var snapshot in snapshots)
        {
            if (snapshot.ParentId == parentId)
            {
                var node = new VirtualMachineSnapshotUi
                {
                    Id = snapshot.Id,
                    Name = snapshot.Name,
                    IsExpanded = true,
                    Children = new List<VirtualMachineSnapshotUi>(),
                };

                parent.Add(node);

                // The current snapshot gets an extra localized "Now" child with an empty Id, so it
                // is told apart from the real snapshots that have ids.
                if (snapshot.IsCurrent)
                {
                    var nowNode = new VirtualMachineSnapshotUi
                    {
                        Name = LocalizationHelper.Localize<VirtualMachinesService>(this, "Now"),
                        Id = string.Empty,
                    };

                    node.Children.Add(nowNode);
                }

                // Real children are added after the "Now" node. For example, A as root, B under A
                // and current, and C under B give A, then B, then Now followed by C.
                AddChildNodes(node.Children, snapshot.Id, snapshots);
            }
        }
    }
}
