/*
 * Code-behind for a page that lists the RDS servers of one organization, which is chosen by the
 * orgItemId and packageId query values. After the first render it reads the current user's role
 * and permissions once. It then loads organization statistics and whether servers can be added,
 * each only when the matching permission is held. Delete, detach and connection-state actions show
 * a spinner while the controller call runs and toast the outcome. On success they refresh both the
 * table and the statistics through ReloadData.
 */
using TalleRex.Base.Access;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Servers.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormControls;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Shared.Url;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Servers;

[Route("/organizations/organization/rds/servers")]
[Layout(typeof(Client.Shared.MainLayout))]
[Authorize]
public partial class Index
{
    /// <summary>
    /// Starts true so the page shows its loading state until the first statistics load ends; each
    /// ReloadStats sets it back to true while it runs.
    /// </summary>
    private bool _isLoading = true;
    [Inject] private IconsService Icons { get; set; }
    [Inject] protected IRdsController Controller { get; set; }
    [Inject] protected IOrganizationSharedController OrganizationSharedController { get; set; }
    [Inject] protected IJSRuntime JS { get; set; }

    [Inject] protected AuthStateProvider AuthStateProvider { get; set; }
    
    [Parameter, SupplyParameterFromQuery(Name="orgItemId")]
    public int OrgItemId { get; set; }
    [Parameter, SupplyParameterFromQuery(Name="packageId")]
    public int PackageId { get; set; }

    private SimpleTable<RdsServerUi> _table;
    private AddServerModalDialog _addServerModal;

    /// <summary>
    /// Set once after the first render from the user's role.
    /// </summary>
    private bool _isServerAdmin;
    private bool _canViewOrganizationStatistics;
    private bool _canAddRdsServersFromPool;
    private OrganizationStatisticsUi _stats;
    /// <summary>
    /// False whenever _canAddRdsServersFromPool is false; otherwise it holds the controller's
    /// answer for this organization and package.
    /// </summary>
    private bool _canAddServers;

    /// <summary>
    /// A new filter is built on every read, so it always carries the current OrgItemId.
    /// </summary>
    private RdsServersTablePagedFilter Filter => new RdsServersTablePagedFilter { OrgItemId = OrgItemId };

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Only the first render loads data; later renders return at once, so permissions are not
        // read again.
        if (!firstRender)
            return;

        var user = await AuthStateProvider.GetCurrentUser();
        _isServerAdmin = user.Role == UserRoleUi.Administrator;
        _canAddRdsServersFromPool = user.HasConfiguredPermission(PeerPerm.SpaceExchangeServerRdsServers, RoleAccessTypeUi.Create);
        // Statistics are shown if the user can read either organization statistics or RDS
        // collections.
        _canViewOrganizationStatistics = user.HasConfiguredPermission(PeerPerm.SpaceExchangeServerOrganizationStatistics, RoleAccessTypeUi.Read) ||
                                         user.HasConfiguredPermission(PeerPerm.SpaceExchangeServerRdsCollections, RoleAccessTypeUi.Read);
        await ReloadStats();
        // Data loaded in OnAfterRenderAsync needs an explicit re-render to appear on the page.
        await InvokeAsync(StateHasChanged);
    }

    private async Task ReloadData()
    {
        // _table stays null until rendering assigns the component reference; in that case only the
        // statistics are refreshed.
        if (_table != null)
            await _table.Reload(true);

        await ReloadStats();
    }

    private async Task ReloadStats()
    {
        // ReloadStats reads the permission flags, so they must be set before it is called.
        _isLoading = true;
        // Without the permission, stats become null and the controller is not called.
        _stats = _canViewOrganizationStatistics
            ? await OrganizationSharedController.GetOrganizationStatisticsByOrganization(OrgItemId)
            : null;
        _canAddServers = _canAddRdsServersFromPool
            ? await Controller.CanAddServerToOrganization(OrgItemId, PackageId)
            : false;
        _isLoading = false;
    }

    private async Task OpenAddServerModal()
    {
        if (_addServerModal != null)
            await _addServerModal.OpenDialog();
    }

    /// <summary>
    /// Builds the edit page URL with the server's Id as the Id query value.
    /// </summary>
    private string GetEditPage(RdsServerUi server)
    {
        var parameters = new QueryParams
        {
            { QueryParam.Id, server.Id.ToString() }
        };

        return UrlInfo.BuildUrl(Control.RDSServers_Index_Edit, queryParams: parameters);
    }

    private async Task ConfirmDeleteServer(RdsServerUi server)
    {
        // A server that belongs to a collection is refused with an error toast before any
        // confirmation is asked.
        if (server.RdsCollectionId.HasValue)
        {
            await JsHelper.ToastError(JS, LocalizationHelper.Localize<Index>(this, "Message_ServerHasCollection"));
            return;
        }

        var confirmed = await JsHelper.Confirm(JS,
            LocalizationHelper.Localize<Index>(this, "Message_ConfirmDeleteServer"),
            Icons.Class(IconUi.Delete));

        if (!confirmed)
            return;

        try
        {
            // The spinner is disposed when the try block is left, including on an exception,
            // before the catch shows its toast.
            await using var _ = await JsHelper.ShowSpinner(JS);
            // If ItemId is null, the null-forgiving access throws InvalidOperationException, which
            // the catch turns into the failure toast.
            await Controller.RemoveRdsServerFromOrganization(server.ItemId!.Value, server.Id);

            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<Index>(this, "Message_DeleteServerSuccess"));
            await ReloadData();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize<Index>(this, "Message_DeleteServerFailed"));
        }
    }

    private async Task ConfirmDetachServer(RdsServerUi server)
    {
        var confirmed = await JsHelper.Confirm(JS,
            LocalizationHelper.Localize<Index>(this, "Message_ConfirmDetachServer"),
            Icons.Class(IconUi.Server));

        if (!confirmed)
            return;

        try
        {
            await using var _ = await JsHelper.ShowSpinner(JS);
            // Detach passes only the server Id and, unlike delete, has no collection check.
            await Controller.DetachRdsServer(server.Id);
            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<Index>(this, "Message_DetachServerSuccess"));
            await ReloadData();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize<Index>(this, "Message_DetachServerFailed"));
        }
    }

    /// <summary>
    /// Runs without a confirmation prompt; enable selects both the success and the failure message.
    /// </summary>
    private async Task ToggleConnectionState(RdsServerUi server, bool enable)
    {
        try
        {
            await using var _ = await JsHelper.ShowSpinner(JS);
            await Controller.SetOrganizationRdsServersConnectionState(server.ItemId!.Value, server.Id, enable);

            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<Index>(this, enable ? "Message_StateEnabledSuccess" : "Message_StateDisabledSuccess"));
            await ReloadData();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize<Index>(this, enable ? "Message_StateEnabledFailed" : "Message_StateDisabledFailed"));
            // After a failure only the table is reloaded, not the statistics, and it passes false
            // where ReloadData passes true.
            await _table.Reload(false);
        }
    }
}
