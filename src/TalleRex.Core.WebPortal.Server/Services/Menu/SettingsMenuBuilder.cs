/*
 * Builds the Settings top-level menu from the current user's roles, the selected user, an optional
 * package id and a list of provider names. Build calls GetMenuItems, which collects entries
 * through the base class's AddMenuItemIfAllowed into one flat list. Helper methods build titled
 * sub-groups (documentation, GDAP, storage, system settings), and each group is attached only once
 * it holds at least one item. Most entries sit behind the Administrator role, a few are reached
 * through checks that also name Reseller, and several depend on a provider name being present. If
 * nothing is collected, Build returns null rather than an empty Settings node.
 */
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Menu;
using TalleRex.Core.WebPortal.Shared;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Server.Services.Menu
{
    public class SettingsMenuBuilder : MenuBuilderBase, IScopedService
    {
        public SettingsMenuBuilder(IStringLocalizer<SettingsMenuBuilder> loc, PeerRoleService peerRoleService, IHttpContextAccessor httpContextAccessors, IProxyProvider proxyProvider)
            :base(loc, peerRoleService, httpContextAccessors, proxyProvider)
        {
        }

        /// <summary>
        /// The order of the calls below is the order of the entries in the finished menu, so moving
        /// a block changes what the user sees.
        /// </summary>
        private async Task<List<MenuItem>> GetMenuItems(UserInfo currentUser, ITinyUser selectedUser, int? packageId, string[] supportedProviders)
        {
            List<MenuItem> result = new List<MenuItem>();
            // Matches by case-insensitive substring rather than equality. For example, a provider
            // named "HyperV2012" satisfies anyProvider("hyperv"). With an empty supportedProviders
            // array, every provider-gated entry is skipped.
            var anyProvider = new Func<string, bool>((string providerName) => supportedProviders.Any(p => p.Contains(providerName, StringComparison.InvariantCultureIgnoreCase)));

            if (currentUser.HasRole("Administrator"))
            {
                await AddMenuItemIfAllowed(result, currentUser, Consts.Control.VirtualServers_Index);
                await AddMenuItemIfAllowed(result, currentUser, Consts.Control.Servers_Index);
                await AddMenuItemIfAllowed(result, currentUser, Consts.Control.ChocoSources_Index);
                if (anyProvider("remotedesktopservices"))
                {
                    await AddMenuItemIfAllowed(result, currentUser, Consts.Control.RDSServers_Index);
                    await AddMenuItemIfAllowed(result, currentUser, Consts.Control.RDSUsers_Index);
                }

                // The group is built first and added afterwards, so the same permission checks
                // decide whether the heading appears at all.
                var devicesGroup = new MenuItem
                {
                    Title = Loc["Devices"],
                    Items = new List<MenuItem>()
                };
                await AddMenuItemIfAllowed(devicesGroup.Items, currentUser, Consts.Control.DevicesGrid_Index);
                await AddMenuItemIfAllowed(devicesGroup.Items, currentUser, Consts.Control.DevicesGLobalMap_Index);
                await AddMenuItemIfAllowed(devicesGroup.Items, currentUser, Consts.Control.DevicesApplications_Index);
                await AddMenuItemIfAllowed(devicesGroup.Items, currentUser, Consts.Control.DeviceAppGroups_Index);
                await AddMenuItemIfAllowed(devicesGroup.Items, currentUser, Consts.Control.Settings_DevicesSettings);
                await AddMenuItemIfAllowed(devicesGroup.Items, currentUser, Consts.Control.PolicySettings_IntuneDeviceTemplates);
                await AddMenuItemIfAllowed(devicesGroup.Items, currentUser, Consts.Control.IntuneComplianceTemplates);
                await AddMenuItemIfAllowed(devicesGroup.Items, currentUser, Consts.Control.WindowsAutopilotTemplates_Index);
                await AddMenuItemIfAllowed(devicesGroup.Items, currentUser, Consts.Control.IntuneEspTemplates);
                // An empty group is dropped so the menu never shows a heading with no children.
                // The same pattern is used for every group in this class.
                if (devicesGroup.Items.Count > 0) result.Add(devicesGroup);

                // Placed before the provider-gated entries so Documentation keeps its position
                // whatever providers exist.
                await AddDocumentationMenu(currentUser, result, selectedUser, packageId);
                if (anyProvider("microsoftonlineservices"))
                {   
                    await AddAzureGdapMenu(currentUser, result);
                    var azureAppGroup = new MenuItem
                    {
                        Title = Loc["AzureAppRegistrations"],
                        Items = new List<MenuItem>()
                    };
                    await AddMenuItemIfAllowed(azureAppGroup.Items, currentUser, Consts.Control.AzureAppDashboard_Index);
                    await AddMenuItemIfAllowed(azureAppGroup.Items, currentUser, Consts.Control.AzureAppRegistrations_Index);
                    await AddMenuItemIfAllowed(azureAppGroup.Items, currentUser, Consts.Control.AzureApplicationGroups_Index);
                    await AddMenuItemIfAllowed(azureAppGroup.Items, currentUser, Consts.Control.AzureConsentApprovals_Index);
                    if (azureAppGroup.Items.Count > 0) result.Add(azureAppGroup);
                }
                // The same scvmm/hyperv check appears again below for VM templates. The IP
                // addresses check also accepts iis, and virtual networks require scvmm alone.
                if (anyProvider("scvmm") || anyProvider("hyperv"))
                    await AddMenuItemIfAllowed(result, currentUser, Consts.Control.VirtualMachinesGrid_Index);
                await AddStorageSpaceMenu(currentUser, anyProvider, result);
                if (anyProvider("scvmm") || anyProvider("hyperv") || anyProvider("iis"))
                    await AddMenuItemIfAllowed(result, currentUser, Consts.Control.IPAddresses_Index);
                if (anyProvider("scvmm"))
                    await AddMenuItemIfAllowed(result, currentUser, Consts.Control.VirtualNetworks_Index);
                if (anyProvider("scvmm") || anyProvider("hyperv"))
                    await AddMenuItemIfAllowed(result, currentUser, Consts.Control.VmTemplates_Index);
                if (anyProvider("spamexperts") || anyProvider("exchange"))
                    await AddMenuItemIfAllowed(result, currentUser, Consts.Control.EmailSecurityRoutes_Index);
                // Unlike the email security routes above, this entry has no provider condition.
                await AddMenuItemIfAllowed(result, currentUser, Consts.Control.EmailActionApprovals_Index);

                // The group is created here but filled, and added only if non-empty, by
                // AddsystemSettingsMenu.
                MenuItem systemSettingsGroup = new()
                {
                    Title = Loc["SystemSettings"],
                    Items = new List<MenuItem>()
                };
                await AddsystemSettingsMenu(currentUser, systemSettingsGroup, result);
            }

            // Resellers see policy settings only when the server-side setting does not hide them.
            // The `&&` means the server is queried only for resellers who are not administrators.
            if (currentUser.HasRole("Administrator") || (currentUser.HasRole("Reseller") && await CanResellersViewPolicySettings()))
            {
                // Only an administrator or reseller target is passed on as the context user. For
                // example, a selected reseller with id 42 yields 42, while a plain user yields
                // null.
                int? selectedUserId = selectedUser.Role switch {
                    UserRole.Administrator or UserRole.Reseller => selectedUser.UserId,
                    _ => null
                };
                await AddMenuItemIfAllowed(result, currentUser, Consts.Control.UserAccountPolicySettings_Index, selectedUserId);
            }

            if (currentUser.HasRole("Administrator"))
                await AddMenuItemIfAllowed(result, currentUser, Consts.Control.SchedulingGroupsSettings_Index, selectedUser.UserId, packageId);

            // The role string lists two names separated by a comma, unlike the single-name checks
            // above.
            if (currentUser.HasRole("Administrator,Reseller"))
                await AddMenuItemIfAllowed(result, currentUser, Consts.Control.UserAccountMailTemplateSettings_Index);
            // Passes the current user's effective id, not the selected user's id, unlike the
            // scheduling entry above.
            if (currentUser.HasRole("Administrator,Reseller"))
                await AddMenuItemIfAllowed(result, currentUser, Consts.Control.UserRoleTemplates_Index, currentUser.EffectiveUserId());
            
            if (currentUser.HasRole("Administrator"))
            {
                await AddMenuItemIfAllowed(result, currentUser, Consts.Control.UpdateDashboard_Index);
                await AddMenuItemIfAllowed(result, currentUser, Consts.Control.Licensing_Index);
            }
            return result;
        }

        /// <summary>
        /// Inverts the server flag, so true means the reseller policy menu may be shown.
        /// </summary>
        private async Task<bool> CanResellersViewPolicySettings()
        {
            var hidePolicies =  await ProxyProvider.Users.HidePoliciesMenuForResellersAsync();

            return !hidePolicies;
        }

        /// <summary>
        /// Adds the group to result only after both system settings entries have been tried.
        /// </summary>
        private async Task AddsystemSettingsMenu(UserInfo currentUser, MenuItem systemSettingsGroup, List<MenuItem> result)
        {
            await AddMenuItemIfAllowed(systemSettingsGroup.Items, currentUser, Consts.Control.SystemSettings_Index);
            await AddMenuItemIfAllowed(systemSettingsGroup.Items, currentUser, Consts.Control.SystemSettings_Security);

            if (systemSettingsGroup.Items.Count > 0) result.Add(systemSettingsGroup);
        }

        /// <summary>
        /// The whole group depends on a storagespace provider. Without one, nothing is added and no
        /// permission checks run.
        /// </summary>
        private async Task AddStorageSpaceMenu(UserInfo currentUser, Func<string, bool> anyProvider, ICollection<MenuItem> result)
        {
            if (anyProvider("storagespace"))
            {
                var group = new MenuItem
                {
                    Title = Loc["SpaceStorages"],
                    Items = new List<MenuItem>()
                };
                await AddMenuItemIfAllowed(group.Items, currentUser, Consts.Control.StorageSpaces_Index);
                await AddMenuItemIfAllowed(group.Items, currentUser, Consts.Control.StorageSpaceLevels_Index);
                // Volumes need both the peer permission and at least one supported service.
                // Because `&&` short-circuits, the service list is fetched only when the
                // permission holds.
                if (await PeerRoleService.HasPerm(currentUser, TalleRex.Base.Access.PeerPerm.PERM_STORAGE_SPACE_VOLUMES) && (await ProxyProvider.ElraLia.GetStorageVolumesSupportedServicesAsync()).Any())
                    await AddMenuItemIfAllowed(group.Items, currentUser, Consts.Control.StorageSpaceVolumes_Index);
                await AddMenuItemIfAllowed(group.Items, currentUser, Consts.Control.StorageMigrations_Index);
                if (group.Items.Count > 0) result.Add(group);
            }
        }

        /// <summary>
        /// Has a single candidate entry, so the GDAP heading appears exactly when that entry is
        /// added.
        /// </summary>
        private async Task AddAzureGdapMenu(UserInfo currentUser, ICollection<MenuItem> result)
        {
            var group = new MenuItem
            {
                Title = Loc["AzureGdap"],
                Items = new List<MenuItem>()
            };
            await AddMenuItemIfAllowed(group.Items, currentUser, Consts.Control.AzureGdap_DelegatedAdminRelationships);
            if (group.Items.Count > 0) result.Add(group);
        }

        /// <summary>
        /// Both entries carry the selected user's id and the package id, so their targets depend on
        /// the current selection.
        /// </summary>
        private async Task AddDocumentationMenu(UserInfo currentUser, ICollection<MenuItem> result, ITinyUser selectedUser, int? packageId)
        {
            var group = new MenuItem
            {
                Title = Loc["Documentation"],
                Items = new List<MenuItem>()
            };
            await AddMenuItemIfAllowed(group.Items, currentUser, Consts.Control.UserAccountPolicySettings_AssetManager, selectedUser.UserId, packageId);
            await AddMenuItemIfAllowed(group.Items, currentUser, Consts.Control.UserAccountPolicySettings_AssetManagerDeviceMappingIndex, selectedUser.UserId, packageId);
            if (group.Items.Count > 0) result.Add(group);
        }

        /// <summary>
        /// Callers receive null when no entries survive, so the Settings node can be left out
        /// rather than shown empty.
        /// </summary>
        public async Task<MenuItem?> Build(UserInfo currentUser, ITinyUser selectedUser, int? packageId, string[] supportedProviders)
        {
            var menu = await GetMenuItems(currentUser, selectedUser, packageId, supportedProviders);
            if (menu.Count > 0)
            {
                return new()
                {
                    Key = MenuItemKey.Settings,
                    Title = Loc["Settings"],
                    Icon = IconUi.Cog,
                    Items = menu,
                    HomeIcon = HomeIconType.None,
                };
            }

            return null;
        }
    }
}
