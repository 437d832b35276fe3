/*
 * Keeps the menu defaults for the user, package and org ids found in the current URL, and fills in
 * ids that a URL leaves out. On each navigation the ids are parsed again. When they change, the
 * lazily loaded defaults are replaced and MenuDefaultsChangedEvent is published so subscribers
 * read Defaults again. GetParametersFromUrl completes missing ids from the values stored by
 * SetCurrent and SetRoot.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Threading.Tasks;
using BlazorComponentBus;
using TalleRex.Core.WebPortal.Client.Events;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;

namespace TalleRex.Core.WebPortal.Client.Services
{
    public class MenuSingleton : IDisposable
    {
        /// <summary>
        /// Stored by SetCurrent and used to fill missing ids. While it is null, only the ids in the
        /// URL come out, or the root values when the URL has none.
        /// </summary>
        private MenuDefaults? _current;
        private MenuDefaults? _root;
        private readonly NavigationManager _navigationManager;
        private readonly IMenuController _menuController;
        private readonly ComponentBus _bus;
        /// <summary>
        /// The controller is called on the first read of Value, not at construction. The field is
        /// swapped for a new Lazy when the URL ids change, so readers holding the old one keep the
        /// old task.
        /// </summary>
        private Lazy<Task<MenuDefaults>> _defaults;
        private (int? UserId, int? PackageId, int? OrgId)? _defaultsIdentity;

        public MenuSingleton(NavigationManager navigationManager, IMenuController menuController, ComponentBus bus)
        {
            _navigationManager = navigationManager;
            _menuController = menuController;
            _bus = bus;
            _defaultsIdentity = ReadIdentity(navigationManager.RelativeUrl());
            navigationManager.LocationChanged += NavigationManager_LocationChanged;
            _defaults = new Lazy<Task<MenuDefaults>>(GetDefaults);
        }
        private void NavigationManager_LocationChanged(object? sender, LocationChangedEventArgs e)
        {
            var identity = ReadIdentity(_navigationManager.RelativeUrl());
            // Tuple equality compares all three nullable ids. Going from user 5 in package 2 to
            // user 6 in package 2 is a change, while moving between pages of user 5 in package 2
            // is not.
            if (_defaultsIdentity is { } defaultsIdentity && defaultsIdentity == identity)
            {
                return;
            }
            _defaultsIdentity = identity;
            _defaults = new Lazy<Task<MenuDefaults>>(GetDefaults);
            _bus.Publish(new MenuDefaultsChangedEvent());
        }
        private static (int? UserId, int? PackageId, int? OrgId) ReadIdentity(string? url)
        {
            // A URL that fails to parse gives (null, null, null), so moving between two such URLs
            // is not seen as a change.
            return UrlInfo.TryParse(url, out var urlInfo) && urlInfo is not null
                ? (urlInfo.UserId, urlInfo.PackageId, urlInfo.OrgId)
                : (null, null, null);
        }
        private Task<MenuDefaults> GetDefaults()
        {
            // The catch only covers exceptions thrown synchronously by the controller call, which
            // then yield an empty MenuDefaults; a task that faults later reaches callers as is.
            try
            {
                return _menuController.GetDefaults(_navigationManager.RelativeUrl());
            }
            catch (Exception)
            {
                return Task.FromResult(new MenuDefaults());
            }
        }

        public Lazy<Task<MenuDefaults>>? Defaults => _defaults;

        public void SetCurrent(MenuDefaults current) => _current = current;

        public void SetRoot(MenuDefaults root) => _root = root;

        public void UpdateMenuItems()
        {
            _bus.Publish(new MenuUpdatedEvent());
        }

        public void GetParametersFromUrl(string url,
            out int? userId, out int? packageId, out int? orgId, out Control control)
        {
            var info = UrlInfo.Parse(url);
            PrepareParameters(_current, info.UserId, info.PackageId, info.OrgId, 
                out userId, out packageId, out orgId);
            control = info.Control;
        }

        private void PrepareParameters(MenuDefaults? defaults,
            int? queryUserId, int? queryPackageId, int? queryOrgId,
            out int? userId, out int? packageId, out int? orgId)
        {
            // Precedence is org id, then package id, then user id, then root values. A value from
            // defaults is reused only when defaults agree with the id it hangs on.
            if (queryOrgId.HasValue)
            {
                // Example: query org 3 with defaults org 3, package 7, user 12 gives org 3,
                // package 7, user 12. With defaults org 4 the package is null, and because
                // defaults package 7 differs from null the user is null too.
                orgId = queryOrgId;
                
                // if packageId not in query, try to use current
                // 1 take current packageId 
                // 2 check that current packageId inside defined orgId - check defaults
                // 3 if yes, then use current packageId
                // 4 if not, then use null
                packageId = queryPackageId ??
                            ((defaults?.OrgId == orgId)
                                ? defaults.PackageId
                                : null);
                
                // same for userId
                userId = queryUserId ??
                         ((defaults?.PackageId == packageId && defaults != null)
                             ? defaults.UserId
                             : null);
                return;
            }

            // Example: query package 7 with defaults package 7, org 3, user 12 gives org 3,
            // package 7, user 12. With defaults package 8 the org is null and the user comes only
            // from the query.
            if (queryPackageId.HasValue)
            {
                // take org from packageId
                orgId = (defaults?.PackageId == queryPackageId && defaults != null)
                    ? defaults.OrgId
                    : null;
                
                // take package from query
                packageId = queryPackageId;
                
                // if userId not in query, try to use current
                // 1 take current userId 
                // 2 check if current userId inside defined packageId - check defaults
                // 3 if yes, then use current userId
                // 4 if not, then use null
                userId = queryUserId ??
                         ((defaults?.PackageId == packageId && defaults != null)
                             ? defaults.UserId
                             : null);
                return;
            }
            // Query user 12 with defaults user 12, org 3, package 7 gives org 3 and package 7;
            // with any other defaults user both are null.
            if (queryUserId.HasValue)
            {
                // if we have userId - get org from defined userId
                orgId = (defaults?.UserId == queryUserId && defaults != null)
                    ? defaults.OrgId
                    : null;
                
                // if we have userId - get package from defined userId
                packageId = (defaults?.UserId == queryUserId && defaults != null)
                    ? defaults.PackageId
                    : null;
                
                userId = queryUserId;
                return;
            }
            
            // if no userId and no packageId and no orgId
            // then use root as default values
            orgId = _root?.OrgId;
            packageId = _root?.PackageId;
            userId = _root?.UserId;
        }

        public void Dispose()
        {
            // Without this the navigation manager keeps invoking the handler on this instance.
            _navigationManager.LocationChanged -= NavigationManager_LocationChanged;
        }
    }
}
