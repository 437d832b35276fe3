/*
 * Blazor page that lists the RDS collections of one organization item, taken from the orgItemId
 * and packageId query parameters. After the first render it reads the current user, works out the
 * view permissions, and then calls ReloadStats to load statistics and the add/import flags. Delete
 * and detach actions ask for confirmation in the browser and call the controller while a spinner
 * shows. They then toast the result and call ReloadData to refresh both the table and the
 * statistics.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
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
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections;

[Layout(typeof(MainLayout))]
[Route("/organizations/organization/rds/collections")]
[Authorize]
public partial class Index
{
    private SimpleTable<RdsCollectionUi>? _table;

    private CreateCollectionModalDialog? _createCollectionModal;
    private ImportCollectionModalDialog? _importCollectionModal;

    /// <summary>
    /// Starts true and is cleared only at the end of ReloadStats, so an exception there leaves it
    /// true.
    /// </summary>
    private bool _isLoading = true;

    [Inject]
    protected IRdsController Controller { get; set; } = null!;

    [Inject]
    protected IOrganizationSharedController OrganizationSharedController { get; set; } = null!;

    [Inject]
    protected IJSRuntime JS { get; set; } = null!;

    [Inject] private IconsService Icons { get; set; } = null!;

    [Inject] protected AuthStateProvider AuthStateProvider { get; set; } = null!;

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    /// <summary>
    /// A new filter is built on every read, so it always carries the current OrgItemId; it holds no
    /// PackageId.
    /// </summary>
    private RdsCollectionsTablePagedFilter Filter => new()
    {
        OrgItemId = OrgItemId
    };

    private bool _isServerAdmin;
    private bool _canViewRdsServers;

    private bool _canViewOrganization;

    private bool _canViewOrganizationStatistics;
    private OrganizationStatisticsUi? _stats;

    private bool _canAddCollection;
    private bool _canImportCollection;

    /// <summary>
    /// Permissions and statistics load only on the first render. Field changes made here do not
    /// re-render by themselves, which is why StateHasChanged is called at the end.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (!firstRender) return;

        var user = await AuthStateProvider.GetCurrentUser();

        _isServerAdmin = user.Role.GetValueOrDefault() == UserRoleUi.Administrator;

        _canViewRdsServers = PermissionHelper.HasConfiguredPermission(user, PeerPerm.SpaceExchangeServerRdsServers, RoleAccessTypeUi.View);
        _canViewOrganization = PermissionHelper.HasConfiguredPermission(user, PeerPerm.SpaceExchangeServerOrganizations, RoleAccessTypeUi.View);

        // Organization view permission alone is enough to see statistics; otherwise the dedicated
        // statistics permission is checked.
        _canViewOrganizationStatistics = _canViewOrganization ||
                                         PermissionHelper.HasConfiguredPermission(user, PeerPerm.SpaceExchangeServerOrganizationStatistics, RoleAccessTypeUi.View);

        await ReloadStats();

        await InvokeAsync(StateHasChanged);
    }

    private async Task ReloadData()
    {
        // If the table reference is not set yet, only the statistics are reloaded.
        if (_table != null)
        {
            await _table.Reload();
        }

        await ReloadStats();
    }

    private async Task ReloadStats()
    {
        _isLoading = true;

        // Without statistics permission no request is made and _stats stays null.
        _stats = _canViewOrganizationStatistics ? await OrganizationSharedController.GetOrganizationStatisticsByOrganization(OrgItemId) : null;

        // The && operators short-circuit, so the server is asked only when both permissions hold.
        // For example, a user without RDS server view gets false with no request sent.
        _canAddCollection = _canViewOrganization && _canViewRdsServers && await Controller.CanAddCollection(OrgItemId);
        _canImportCollection = _canViewOrganization && await Controller.CanImportCollection(OrgItemId);

        _isLoading = false;
    }

    private string GetEditLink(RdsCollectionUi rdsCollection)
    {
        return UrlInfo.BuildUrl(Control.SpaceExchangeServer_RdsCollectionEditUsers, packageId: PackageId, orgItemId: OrgItemId, queryParams: new()
        {
            { QueryParam.SpaceExchangeServer_RdsEditCollection_CollectionId, rdsCollection.Id.ToString() }
        });
    }

    private async Task ConfirmDeleteCollection(RdsCollectionUi rdsCollection)
    {
        // If the user cancels the confirmation, nothing is called and nothing reloads.
        if (await JsHelper.Confirm(JS, LocalizationHelper.Localize<Index>(this, "Message_ConfirmDeleteCollection")))
        {
            try
            {
                // The spinner is disposed when the try block exits, including on an exception,
                // before the catch shows its toast.
                await using var spinner = await JsHelper.ShowSpinner(JS);

                // Removal needs both the owning item id and the collection id, while detach uses
                // only the collection id.
                await Controller.RemoveRdsCollection(rdsCollection.ItemId, rdsCollection.Id);

                await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<Index>(this, "Message_DeleteCollectionSuccess"));

                // The reload runs inside the try, so a failure while reloading is also reported
                // with the delete-failed message.
                await ReloadData();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize<Index>(this, "Message_DeleteCollectionFailed"));
            }
        }
    }

    private async Task ConfirmDetachCollection(RdsCollectionUi rdsCollection)
    {
        if (await JsHelper.Confirm(JS, LocalizationHelper.Localize<Index>(this, "Message_ConfirmDetachCollection")))
        {
            try
            {
                await using var spinner = await JsHelper.ShowSpinner(JS);

                await Controller.DetachRdsCollection(rdsCollection.Id);

                await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<Index>(this, "Message_DetachCollectionSuccess"));

                await ReloadData();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize<Index>(this, "Message_DetachCollectionFailed"));
            }
        }
    }

    private async Task OpenAddCollectionModal()
    {
        // Does nothing if the dialog reference has not been set.
        if (_createCollectionModal != null)
        {
            await _createCollectionModal.OpenDialog();
        }
    }

    private async Task OpenImportCollectionModal()
    {
        if (_importCollectionModal != null)
        {
            await _importCollectionModal.OpenDialog();
        }
    }
}
