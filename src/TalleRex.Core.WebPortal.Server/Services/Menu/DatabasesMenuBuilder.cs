/*
 * Builds the optional "Databases" menu group for one hosting package. It reads the package's
 * cached context and offers MS SQL, MS SQL Linux, MySQL and MySQL Linux entries, plus ODBC, based
 * on the resource groups and quotas in that context. When a group's ShowServiceName quota is
 * present, AddSqlServiceMenuItems asks the server for the package's services in that group and
 * adds one entry per service, titled with the service name. Build returns null when nothing was
 * added.
 */
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Services;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Settings;

namespace TalleRex.Core.WebPortal.Server.Services.Menu;

public class DatabasesMenuBuilder : MenuBuilderBase, IScopedService
{
    private readonly PackageContextService _packageContextService;

    public DatabasesMenuBuilder(IStringLocalizer<DatabasesMenuBuilder> loc, PeerRoleService peerRoleService, IHttpContextAccessor httpContextAccessors,
        IProxyProvider proxyProvider, PackageContextService packageContextService)
        : base(loc, peerRoleService, httpContextAccessors, proxyProvider)
    {
        _packageContextService = packageContextService;
    }

    private async Task<List<MenuItem>?> GetMenuItems(UserInfo currentUser, ITinyUser selectedUser, int? packageId)
    {
        var result = new List<MenuItem>();

        // Without a package id no context is fetched, and the method falls through to return an
        // empty list.
        var cntx = packageId == null ? null : await _packageContextService.GetCachedPackageContext(packageId.Value);

        // Administrators as the selected user never get database entries. Checking packageId again
        // lets packageId.Value be used safely in the calls below.
        if (cntx != null && packageId != null && selectedUser.Role != UserRole.Administrator)
        {
            if (PackageContextHelper.HasGroup(cntx, "MsSqlServer"))
            {
                // With the ShowServiceName quota the group is split into one entry per service,
                // for example two MySQL services give two entries. Without it a single generic
                // entry is added for the whole group.
                if (PackageContextHelper.HasQuota(cntx, "MsSqlServer.ShowServiceName"))
                {
                    await AddSqlServiceMenuItems(result, currentUser, selectedUser.UserId, packageId.Value, "MsSqlServer",
                        Consts.Control.SpaceMsSqlServer_Index);
                }
                else
                {
                    await AddMenuItemIfAllowed(result, currentUser, Consts.Control.SpaceMsSqlServer_Index, selectedUser.UserId, packageId);
                }
            }
            if (PackageContextHelper.HasGroup(cntx, "MsSqlServerLinux"))
            {
                if (PackageContextHelper.HasQuota(cntx, "MsSqlServerLinux.ShowServiceName"))
                {
                    await AddSqlServiceMenuItems(result, currentUser, selectedUser.UserId, packageId.Value, "MsSqlServerLinux",
                        Consts.Control.SpaceMsSqlServerLinux_Index);
                }
                else
                {
                    await AddMenuItemIfAllowed(result, currentUser, Consts.Control.SpaceMsSqlServerLinux_Index, selectedUser.UserId, packageId);
                }
            }
            if (PackageContextHelper.HasGroup(cntx, "MySQL"))
            {
                if (PackageContextHelper.HasQuota(cntx, "MySQL.ShowServiceName"))
                {
                    await AddSqlServiceMenuItems(result, currentUser, selectedUser.UserId, packageId.Value, "MySQL",
                        Consts.Control.SpaceMySQL_Index);
                }
                else
                {
                    await AddMenuItemIfAllowed(result, currentUser, Consts.Control.SpaceMySQL_Index, selectedUser.UserId, packageId);
                }
            }

            if (PackageContextHelper.HasGroup(cntx, "MySQLLinux"))
            {
                if (PackageContextHelper.HasQuota(cntx, "MySQLLinux.ShowServiceName"))
                {
                    await AddSqlServiceMenuItems(result, currentUser, selectedUser.UserId, packageId.Value, "MySQLLinux",
                        Consts.Control.SpaceMySQLLinux_Index);
                }
                else
                {
                    await AddMenuItemIfAllowed(result, currentUser, Consts.Control.SpaceMySQLLinux_Index, selectedUser.UserId, packageId);
                }
            }
            // ODBC needs both the OS group and the OS.ODBC quota.
            if (PackageContextHelper.HasGroup(cntx, "OS") && PackageContextHelper.HasQuota(cntx, "OS.ODBC"))
            {
                await AddMenuItemIfAllowed(result, currentUser, Consts.Control.SpaceOdbc_Index, selectedUser.UserId, packageId);
            }
        }

        return result;
    }

    private async Task AddSqlServiceMenuItems(List<MenuItem> result, UserInfo currentUser, int selectedUserId, int packageId,
        string groupName, Consts.Control control)
    {
        // Check if user has permission for this control
        if (control.Perm != null && !await this.PeerRoleService.HasPerm(currentUser, control.Perm.Value, RoleAccessTypeUi.View))
        {
            // Returning before the service lookup means a user without view permission triggers no
            // remote calls and gets no per-service entries. A control with no Perm skips the check
            // entirely.
            return;
        }

        // Get service IDs for this resource group and package
        var serviceIds = await ProxyProvider.Packages.GetPackageServiceIdsAsync(packageId, groupName);

        // Each service id becomes its own entry, in the order the ids are returned. An empty
        // result adds nothing, and no fallback generic entry is added either.
        foreach (var serviceId in serviceIds)
        {
            // Get service info to get the display name
            TalleRex.EnterpriseServer.Base.Servers.ServiceInfo? serviceInfo = null;
            // A failed info request is swallowed and serviceInfo stays null. One unreachable
            // service therefore does not stop the remaining entries from being built.
            try
            {
                serviceInfo = await ProxyProvider.Servers.GetServiceInfoAsync(serviceId);
            }
            catch
            {
                // Ignore errors when getting service info
            }

            // Falls back to the control's title when the info request failed or the name is blank
            // or whitespace. In that case several services can show the same title and differ only
            // by the ServiceId in their URL.
            var displayName = !string.IsNullOrWhiteSpace(serviceInfo?.ServiceName) ? serviceInfo.ServiceName : control.Title;

            // Built directly rather than through AddMenuItemIfAllowed because each entry needs its
            // own ServiceId query parameter. The permission check was already done once at the top
            // of this method.
            result.Add(new MenuItem
            {
                Title = displayName,
                Url = UrlInfo.BuildUrl(control, selectedUserId, packageId, queryParams: new()
                {
                    {Consts.QueryParam.ServiceId, serviceId.ToString()},
                }),
                Icon = control.Icon,
                HomeIcon = HomeIconType.Standard
            });
        }
    }

    public async Task<MenuItem?> Build(UserInfo currentUser, ITinyUser selectedUser, int? packageId)
    {
        var menuItems = await GetMenuItems(currentUser, selectedUser, packageId);
        // GetMenuItems always returns a list, possibly empty, so Count is safe here. An empty list
        // yields null so the caller can leave out the group.
        if (menuItems.Count > 0)
        {
            return new MenuItem
            {
                Key = MenuItemKey.Databases,
                Title = Loc["SpaceDatabases"],
                Icon = IconUi.Database,
                Items = menuItems
            };
        }

        return null;
    }
}
