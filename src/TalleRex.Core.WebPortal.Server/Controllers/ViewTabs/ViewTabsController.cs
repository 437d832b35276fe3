/*
 * Decides which tabs the detail views of assets, passwords, locations, devices and notes show
 * within a package. Each endpoint maps its tab enum values to a quota key, with an empty key for
 * tabs that need no quota. The shared GetViewTabs keeps a tab when its key is empty or the
 * package's cached context holds that quota. When no package context is found, no tabs are
 * returned.
 */
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Documentation.Notes;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebPortal.Server.Controllers.ViewTabs
{
    [ApiController]
    [Route("api/[controller]/[action]")]
    [Authorize]
    public class ViewTabsController : ControllerBaseExt, IViewTabsController
    {
        /// <summary>
        /// Supplies the cached package context whose quotas decide which tabs appear.
        /// </summary>
        private readonly PackageContextService _packageContextService;

        public ViewTabsController(IProxyProvider proxies,
            AuthorizedUserProvider authorizedUser, PackageContextService packageContextService) : base(proxies, authorizedUser)
        {
            _packageContextService = packageContextService;
        }

        [HttpPost]
        public async Task<List<AssetViewTab>> GetAssetViewTabs(int packageId)
        {
            // Tabs with an empty key always appear; for example, Photos appears only when the
            // package has the "Documentation.Photos" quota, while General needs no quota.
            var tabsKeyMap = new Dictionary<AssetViewTab, string>
            {
                { AssetViewTab.General, string.Empty },
                { AssetViewTab.Passwords, "Documentation.Passwords" },
                { AssetViewTab.Certificates, "Documentation.Certificates" },
                { AssetViewTab.Notes, "Documentation.Notes" },
                { AssetViewTab.Photos, "Documentation.Photos" },
                { AssetViewTab.Documents, "Documentation.Documents" },
                { AssetViewTab.Predecessors, string.Empty },
                { AssetViewTab.Logs, string.Empty },
            };

            var viewTabs = await GetViewTabs(packageId, tabsKeyMap);
            return viewTabs;
        }

        [HttpPost]
        public async Task<List<PasswordViewTab>> GetPasswordViewTabs(int packageId)
        {
            // Only Notes depends on a quota here; the other password tabs appear whenever the
            // package context exists.
            var tabsKeyMap = new Dictionary<PasswordViewTab, string>
            {
                { PasswordViewTab.General, string.Empty },
                { PasswordViewTab.History, string.Empty },
                { PasswordViewTab.ShareHistory, string.Empty },
                { PasswordViewTab.Logs, string.Empty },
                { PasswordViewTab.Notes, "Documentation.Notes" },
            };

            var viewTabs = await GetViewTabs(packageId, tabsKeyMap);
            return viewTabs;
        }

        [HttpPost]
        public async Task<List<LocationViewTabs>> GetLocationViewTabs(int? id, int packageId)
		{
            // A location that has no id yet is new and gets only the General tab, without the
            // package context being looked up.
            if (!id.HasValue)
            {
                return new List<LocationViewTabs>
                {
                    // always show overview for new item
                    LocationViewTabs.General,
                };
            }

            var tabsKeyMap = new Dictionary<LocationViewTabs, string>
            {
                { LocationViewTabs.General, string.Empty },
                { LocationViewTabs.Notes, "Documentation.Notes" },
                { LocationViewTabs.Photos, "Documentation.Photos" },
                { LocationViewTabs.Passwords, "Documentation.Passwords" },
                { LocationViewTabs.Certificates, "Documentation.Certificates" },
                { LocationViewTabs.Documents, "Documentation.Documents" },
                { LocationViewTabs.IpAddresses, string.Empty },
            };

            var viewTabs = await GetViewTabs(packageId, tabsKeyMap);
            return viewTabs;
        }

        [HttpPost]
        public async Task<List<DeviceViewTabs>> GetDeviceViewTabs(int packageId)
        {
            // FileSharing has an empty key, so it is not gated by a quota here, unlike the
            // documentation tabs.
            var tabsKeyMap = new Dictionary<DeviceViewTabs, string>
            {
                { DeviceViewTabs.General, string.Empty },
                { DeviceViewTabs.Notes, "Documentation.Notes" },
                { DeviceViewTabs.Photos, "Documentation.Photos" },
                { DeviceViewTabs.Passwords, "Documentation.Passwords" },
                { DeviceViewTabs.Certificates, "Documentation.Certificates" },
                { DeviceViewTabs.Documents, "Documentation.Documents" },
                { DeviceViewTabs.FileSharing, string.Empty },
            };

            var viewTabs = await GetViewTabs(packageId, tabsKeyMap);
            return viewTabs;
        }

        [HttpPost]
        public async Task<List<NoteViewTab>> GetNoteViewTabs(int packageId)
        {
            // Every note tab has an empty key, so all three appear whenever the package context
            // exists and none appear when it does not.
            var tabsKeyMap = new Dictionary<NoteViewTab, string>
            {
                { NoteViewTab.General, string.Empty },
                { NoteViewTab.Logs, string.Empty },
                { NoteViewTab.Passwords, string.Empty },
            };

            var viewTabs = await GetViewTabs(packageId, tabsKeyMap);
            return viewTabs;
        }

        /// <summary>
        /// Walks the map and keeps each tab whose quota key is empty or held by the package,
        /// returning the tabs in the dictionary's enumeration order.
        /// </summary>
        private async Task<List<T>> GetViewTabs<T>(int packageId, Dictionary<T, string> tabsDictionary) where T : Enum
        {
            var packageContext = await _packageContextService.GetCachedPackageContext(packageId, true);

            var viewTabs = new List<T>();
            // A missing context returns an empty list, so even the quota-free tabs such as General
            // are hidden.
            if (packageContext == null)
            {
                return viewTabs;
            }

            foreach (var (tab, quotaId) in tabsDictionary)
            {
                // For a device in a package holding only "Documentation.Notes", this keeps
                // General, Notes and FileSharing, and drops Photos, Passwords, Certificates and
                // Documents.
                if (string.IsNullOrEmpty(quotaId) || PackageContextHelper.HasQuota(packageContext, quotaId))
                {
                    viewTabs.Add(tab);
                }
            }

            return viewTabs;
        }
    }
}
