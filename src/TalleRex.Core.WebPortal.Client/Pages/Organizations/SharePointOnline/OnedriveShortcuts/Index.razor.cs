/*
 * Renders a page listing the OneDrive shortcuts for one organization item, building the whole
 * render tree in code instead of Razor markup. The outer page container applies access control for
 * View. Inside it, a SimpleTable loads its rows by calling GetOneDriveShortcuts with the
 * query-string OrgItemId and shows columns for site URL, list name, name, a sync status icon and
 * per-row edit and delete buttons. The delete handler confirms with the user, calls
 * SetOneDriveShortcut with null as the last argument, then reloads the table through the reference
 * captured during rendering. Edit and create navigate to other pages whose URLs are built from
 * PackageId and OrgItemId.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.SharePointOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.SharePointOnline.OnedriveShortcuts;

[Authorize, Route("/organizations/share-point-online/onedrive-shortcuts/index"), Layout(typeof(MainLayout))]
public class Index : ComponentBase
{
    /// <summary>
    /// Set by the reference capture in BuildRenderTree. It stays null until the table has rendered,
    /// and OnDeleteClick depends on it to reload.
    /// </summary>
    private SimpleTable<SharepointOnlineOneDriveShortcutUi> _table = null!;

    /// <summary>
    /// Bound from the orgItemId query value. If that value is absent it stays 0, and 0 is then used
    /// for the data fetch, the delete call and every built URL.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    /// <summary>
    /// Used only when building navigation URLs. The shortcut fetch and the delete call never take
    /// it.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Inject] private NavigationManager NavManager { get; set; } = null!;
    [Inject] private IJSRuntime JS { get; set; } = null!;
    [Inject] private ISharePointOnlineController SiteCollectionProxy { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // One control descriptor supplies the access key, the title and the icon, so the page gate
        // and the table header describe the same control.
        var control = Control.SpaceExchangeServer_SharepointOnlineOneDriveShortcuts;

        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", control);
        builder.AddComponentParameter(2, "AccessControl", control);
        // The page needs View access only. The row buttons ask for Edit and Delete access
        // separately in BuildRowActions.
        builder.AddComponentParameter(3, "Access", (AuthAccessType?)AuthAccessType.View);
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(tableBuilder =>
        {
            tableBuilder.OpenComponent<SimpleTable<SharepointOnlineOneDriveShortcutUi>>(5);
            tableBuilder.AddComponentParameter(6, "Title", control.Title);
            tableBuilder.AddComponentParameter(7, "IconClass", IconsHelper.Class(control.Icon));
            // Passed as a delegate rather than an already fetched array, so the server call runs
            // each time the table invokes it, including after Reload.
            tableBuilder.AddComponentParameter(8, "Data",
                new Func<Task<SharepointOnlineOneDriveShortcutUi[]>>(() => SiteCollectionProxy.GetOneDriveShortcuts(OrgItemId)));
            tableBuilder.AddAttribute(9, "Columns", (RenderFragment)BuildColumns);
            tableBuilder.AddAttribute(51, "ActionsBar", (RenderFragment)BuildActionsBar);
            // Reassigned on every render so that _table always points at the live table instance
            // that OnDeleteClick reloads.
            tableBuilder.AddComponentReferenceCapture(56, value => _table = (SimpleTable<SharepointOnlineOneDriveShortcutUi>)value);
            tableBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<SharepointOnlineOneDriveShortcutUi>>(10);
        builder.AddComponentParameter(11, "Field", (Expression<Func<SharepointOnlineOneDriveShortcutUi, object>>)(x => x.SiteUrl));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<SharepointOnlineOneDriveShortcutUi>>(13);
        builder.AddComponentParameter(14, "Field", (Expression<Func<SharepointOnlineOneDriveShortcutUi, object>>)(x => x.ListName));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<SharepointOnlineOneDriveShortcutUi>>(16);
        builder.AddComponentParameter(17, "Field", (Expression<Func<SharepointOnlineOneDriveShortcutUi, object>>)(x => x.Name));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<SharepointOnlineOneDriveShortcutUi>>(19);
        // This column has no Field binding. Its cell comes entirely from ChildContent, and
        // BuildStatusIcon renders it per row.
        builder.AddComponentParameter(20, "Title", LocalizationHelper.Localize<Index>(this, "StatusColumn"));
        builder.AddComponentParameter(21, "Width", (int?)80);
        builder.AddComponentParameter(22, "ChildContent",
            (RenderFragment<SharepointOnlineOneDriveShortcutUi>)(row => statusBuilder => BuildStatusIcon(statusBuilder, row)));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<SharepointOnlineOneDriveShortcutUi>>(36);
        builder.AddComponentParameter(37, "Title", LocalizationHelper.Localize<Index>(this, "Actions"));
        builder.AddComponentParameter(38, "Width", (int?)60);
        builder.AddComponentParameter(39, "ChildContent",
            (RenderFragment<SharepointOnlineOneDriveShortcutUi>)(context => actionsBuilder => BuildRowActions(actionsBuilder, context)));
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders exactly one icon by precedence, and each branch returns early. Errors beat warnings,
    /// warnings beat a recorded sync, and anything else shows the clock. For example,
    /// SyncErrorCount 0 and SyncWarningCount 2 give the warning triangle, with 2 formatted into its
    /// tooltip.
    /// </summary>
    private void BuildStatusIcon(RenderTreeBuilder builder, SharepointOnlineOneDriveShortcutUi row)
    {
        if (row.SyncErrorCount > 0)
        {
            builder.OpenElement(23, "i");
            builder.AddAttribute(24, "class", "fas fa-exclamation-circle text-danger");
            builder.AddAttribute(25, "title", LocalizationHelper.LocalizeFormat<Index>(this, "StatusErrorTooltip", row.SyncErrorCount));
            builder.CloseElement();
            return;
        }

        if (row.SyncWarningCount > 0)
        {
            builder.OpenElement(26, "i");
            builder.AddAttribute(27, "class", "fas fa-exclamation-triangle text-warning");
            builder.AddAttribute(28, "title", LocalizationHelper.LocalizeFormat<Index>(this, "StatusWarningTooltip", row.SyncWarningCount));
            builder.CloseElement();
            return;
        }

        if (row.LastSyncDate.HasValue)
        {
            builder.OpenElement(29, "i");
            builder.AddAttribute(30, "class", "fas fa-check-circle text-success");
            builder.AddAttribute(31, "title", LocalizationHelper.Localize<Index>(this, "StatusOkTooltip"));
            builder.CloseElement();
            return;
        }

        // Reached only when neither count is above zero and LastSyncDate is null, meaning the row
        // was never synced.
        builder.OpenElement(32, "i");
        builder.AddAttribute(33, "class", "fas fa-clock text-muted");
        builder.AddAttribute(34, "title", LocalizationHelper.Localize<Index>(this, "StatusNotCheckedTooltip"));
        builder.CloseElement();
    }

    /// <summary>
    /// Each lambda captures this row's context, so every button acts on the row it was rendered in.
    /// </summary>
    private void BuildRowActions(RenderTreeBuilder builder, SharepointOnlineOneDriveShortcutUi context)
    {
        builder.OpenComponent<LinkButton>(40);
        builder.AddComponentParameter(41, "IconClass", "far fa-edit fa-lg");
        builder.AddComponentParameter(42, "Title", LocalizationHelper.Localize<Index>(this, "Edit"));
        builder.AddComponentParameter(43, "Access", (AuthAccessType?)AuthAccessType.Edit);
        builder.AddComponentParameter(44, "OnClick", EventCallback.Factory.Create(this, () => OnEditClick(context)));
        builder.CloseComponent();

        builder.OpenComponent<LinkButton>(46);
        builder.AddComponentParameter(47, "IconClass", "far fa-trash-alt fa-lg");
        builder.AddComponentParameter(48, "Title", LocalizationHelper.Localize<Index>(this, "Delete"));
        builder.AddComponentParameter(49, "Access", (AuthAccessType?)AuthAccessType.Delete);
        builder.AddComponentParameter(50, "OnClick", EventCallback.Factory.Create(this, () => OnDeleteClick(context)));
        builder.CloseComponent();
    }

    private void BuildActionsBar(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Button>(52);
        // The create URL is computed at render time from the current PackageId and OrgItemId.
        builder.AddComponentParameter(53, "NavigateUrl", BuildCrateUrl());
        builder.AddAttribute(54, "ChildContent", (RenderFragment)(contentBuilder =>
        {
            contentBuilder.AddContent(55, LocalizationHelper.Localize<Index>(this, "CreateNew"));
        }));
        builder.CloseComponent();
    }

    private async Task OnDeleteClick(SharepointOnlineOneDriveShortcutUi item)
    {
        // A null Name appears as an empty string in the prompt. If the user cancels, nothing is
        // called.
        if (await JsHelper.Confirm(JS, LocalizationHelper.LocalizeFormat<Index>(this, "ConfirmDelete", item.Name ?? "")))
        {
            try
            {
                // The spinner is disposed when the try block exits, whether it finishes or throws,
                // so it is gone before the error toast shows.
                await using var spinner = await JsHelper.ShowSpinner(JS);

                // Identifies the row by its site URL and list id and name, with null as the final
                // argument.
                await SiteCollectionProxy.SetOneDriveShortcut(OrgItemId, item.SiteUrl, item.ListId, item.ListName, null);
                await JsHelper.ToastSuccess(JS);

                // The reload runs only after the call and the success toast both succeed. A
                // failure here is also caught and shown as an error toast.
                await _table.Reload();
            }
            catch (Exception ex)
            {
                // Any exception from the call, the toast or the reload is shown to the user
                // instead of escaping the click handler.
                await ErrorHelper.ToastError(JS, ex);
            }
        }
    }

    private async Task OnEditClick(SharepointOnlineOneDriveShortcutUi item)
    {
        // The row's ListId goes into the generic Id parameter and its SiteId into the site
        // collection parameter that the list permissions page reads.
        var qparams = new QueryParams
        {
            { QueryParam.Id, item.ListId.ToString() },
            { QueryParam.SpaceExchangeServer_SharepointEditSitecollection_SiteCollectionId, item.SiteId.ToString() }
        };

        var url = UrlInfo.BuildUrl(
            control: Control.SpaceExchangeServer_SharepointOnlineListPermissions,
            packageId: PackageId,
            orgItemId: OrgItemId,
            queryParams: qparams);

        NavManager.NavigateTo(url);

        // Navigation is synchronous. This await only gives the async method a completed await so
        // its Task signature fits the EventCallback.
        await Task.CompletedTask;
    }

    /// <summary>
    /// Carries no row data, only the package and organization item needed by the create page.
    /// </summary>
    private string BuildCrateUrl()
    {
        return UrlInfo.BuildUrl(
            control: Control.SpaceExchangeServer_SharepointOnlineOneDriveShortcutsCreate,
            packageId: PackageId,
            orgItemId: OrgItemId);
    }
}
