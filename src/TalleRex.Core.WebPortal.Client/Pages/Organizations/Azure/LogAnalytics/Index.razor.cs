/*
 * Renders a page listing the Azure Log Analytics workspaces of one organization item, with create,
 * open and delete actions, by building the render tree by hand. BuildRenderTree wraps everything
 * in an Authorize component for view access, and its child content calls RenderTable. RenderTable
 * sets up a SimpleTable whose data loader calls DevicesController with OrgItemId, and whose
 * actions bar, empty state and columns come from the other render methods. The table reference
 * captured there is what OnDeleteClick reloads after a successful delete. LogLevelItem pairs a log
 * level with a selection flag.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.LogAnalytics;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/azure/log-analytics/index")]
public class Index : ComponentBase
{
    [Inject] public IJSRuntime Js { get; set; } = null!;
    [Inject] public IDevicesController DevicesController { get; set; } = null!;
    [Inject] public NavigationManager NavigationManager { get; set; } = null!;

    /// <summary>
    /// Filled from the "orgItemId" query string; when the query has no such key it keeps the
    /// default 0, which is then passed on to the controller calls and the built URLs.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    /// <summary>
    /// Assigned only by the reference capture in RenderTable, so it stays null until the table has
    /// rendered once; the delete handler relies on this having happened.
    /// </summary>
    private SimpleTable<AzureLogAnalyticsWorkspaceUi> _table = null!;
    private SimpleTable<AzureLogAnalyticsWorkspaceUi> Table => _table;

    /// <summary>
    /// The URL of the edit page for one workspace, carrying the workspace id as the Id query
    /// parameter (id 7 gives Id "7") alongside the current org item and package.
    /// </summary>
    private string BuildDetailsUrl(int id) => UrlInfo.BuildUrl(
        Control.SpaceExchangeServer_LogAnalyticsWorkspacesEdit,
        orgItemId: OrgItemId, packageId: PackageId,
        queryParams: new() { [QueryParam.Id] = id.ToString() });

    /// <summary>
    /// Navigates to the same edit page as BuildDetailsUrl, but without an Id query parameter.
    /// </summary>
    private void AddItemClick()
        => NavigationManager.NavigateTo(UrlInfo.BuildUrl(
            Control.SpaceExchangeServer_LogAnalyticsWorkspacesEdit,
            orgItemId: OrgItemId, packageId: PackageId));

    /// <summary>
    /// Asks the user to confirm first, with the localized message formatted with the workspace
    /// name; on cancel it returns without calling the server.
    /// </summary>
    private async Task OnDeleteClick(int id, string name)
    {
        bool result = await JsHelper.Confirm(Js, string.Format(LocalizationHelper.Localize<Index>(this, "ConfirmDeleteWorkspace"), name));
        if (!result) return;

        try
        {
            // Disposal happens when the try block is left, so the spinner is gone before the catch
            // block shows an error toast.
            await using var spinner = await JsHelper.ShowSpinner(Js);
            await DevicesController.DeleteAzureLogAnalyticsWorkspace(OrgItemId, id);
            await JsHelper.ToastSuccess(Js);
            // Reloading calls the table's Data delegate again, so the deleted row disappears
            // without a page navigation.
            await Table.Reload(true);
        }
        catch (Exception ex)
        {
            // Any failure in the delete, the success toast or the reload ends here as an error
            // toast and is not rethrown.
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <summary>
    /// Sequence numbers are fixed literals per call site, as Blazor's diffing expects; each nested
    /// fragment's builder starts again at 0.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "azure-monitor-page");
        builder.OpenComponent<Authorize>(2);
        builder.AddComponentParameter(3, "Control", Control.SpaceExchangeServer_LogAnalyticsWorkspaces);
        builder.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.View);
        // The RoleAccessTypeUi argument passed by Authorize is ignored; the fragment always
        // renders the table.
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(_ => RenderTable));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderTable(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleTable<AzureLogAnalyticsWorkspaceUi>>(0);
        builder.AddComponentParameter(1, "Title", Control.SpaceExchangeServer_LogAnalyticsWorkspaces.Title);
        builder.AddComponentParameter(2, "IconClass", "brilalin-monitor-running-apps");
        // Rows start sorted ascending by Name until the user picks another sort.
        builder.AddComponentParameter(3, "DefaultOrderByAsc", (Expression<Func<AzureLogAnalyticsWorkspaceUi, object>>)(x => x.Name));
        // Passed as a delegate rather than data, so the table fetches on each load or reload and
        // reads OrgItemId at call time.
        builder.AddComponentParameter(4, "Data", new Func<Task<AzureLogAnalyticsWorkspaceUi[]>>(() => DevicesController.GetAzureLogAnalyticsWorkspaces(OrgItemId)));
        builder.AddComponentParameter(5, "ActionsBar", (RenderFragment)RenderActionsBar);
        builder.AddComponentParameter(6, "EmptyTemplate", (RenderFragment)RenderEmptyTemplate);
        builder.AddComponentParameter(7, "Columns", (RenderFragment)RenderColumns);
        // Stores the rendered table instance in _table so handlers can call Reload on it.
        builder.AddComponentReferenceCapture(8, value => _table = (SimpleTable<AzureLogAnalyticsWorkspaceUi>)value);
        builder.CloseComponent();
    }

    private void RenderActionsBar(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "azure-monitor-actions");
        builder.OpenComponent<Button>(2);
        builder.AddComponentParameter(3, "Class", "azure-monitor-create-button");
        builder.AddComponentParameter(4, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(5, "IconClass", "brilalin-plus");
        // Creating the callback with this as receiver makes Blazor re-render this component after
        // the handler runs.
        builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create(this, AddItemClick));
        // Passes the Create access level to the button, next to the View level the page itself
        // requests.
        builder.AddComponentParameter(7, "Access", (AuthAccessType?)AuthAccessType.Create);
        builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(content =>
            content.AddContent(0, LocalizationHelper.Localize<Index>(this, "Create"))));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderEmptyTemplate(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "azure-monitor-empty-state");
        // Static markup with no dynamic values, so it is emitted as a single raw frame.
        builder.AddMarkupContent(2, "<img src=\"img/ufo-empty-state.svg\" alt class=\"azure-monitor-empty-state-img\">");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "azure-monitor-empty-state-text");
        builder.OpenElement(5, "span");
        builder.AddAttribute(6, "class", "azure-monitor-empty-state-title");
        builder.AddContent(7, LocalizationHelper.Localize<Index>(this, "NoRecordsYet"));
        builder.CloseElement();
        builder.OpenElement(8, "span");
        builder.AddAttribute(9, "class", "azure-monitor-empty-state-subtitle");
        builder.AddContent(10, LocalizationHelper.Localize<Index>(this, "NoMonitorsHint"));
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderColumns(RenderTreeBuilder builder)
    {
        // Columns use sequence blocks 0, 10, 20 and 30, so each call site in this method keeps a
        // distinct sequence number.
        builder.OpenComponent<SimpleColumn<AzureLogAnalyticsWorkspaceUi>>(0);
        builder.AddComponentParameter(1, "Field", (Expression<Func<AzureLogAnalyticsWorkspaceUi, object>>)(x => x.Name));
        builder.AddComponentParameter(2, "Sortable", true);
        builder.AddComponentParameter(3, "Filterable", true);
        // The three data columns take 32 + 34 + 22 = 88 percent of the width; the actions column
        // is a fixed 88 pixels.
        builder.AddComponentParameter(4, "Width", (int?)32);
        builder.AddComponentParameter(5, "WidthUnit", SizeUnit.Percent);
        builder.AddComponentParameter(6, "ChildContent", (RenderFragment<AzureLogAnalyticsWorkspaceUi>)(item => cell =>
        {
            cell.OpenComponent<LinkButton>(0);
            cell.AddComponentParameter(1, "Class", "azure-monitor-name");
            // Each row's name links to that workspace's edit page, and the title attribute repeats
            // the name so truncated text stays readable on hover.
            cell.AddComponentParameter(2, "Url", BuildDetailsUrl(item.Id));
            cell.AddComponentParameter(3, "Title", item.Name);
            cell.AddComponentParameter(4, "ChildContent", (RenderFragment)(content => content.AddContent(0, item.Name)));
            cell.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<AzureLogAnalyticsWorkspaceUi>>(10);
        builder.AddComponentParameter(11, "Field", (Expression<Func<AzureLogAnalyticsWorkspaceUi, object>>)(x => x.WorkspaceId));
        builder.AddComponentParameter(12, "Sortable", true);
        builder.AddComponentParameter(13, "Filterable", true);
        builder.AddComponentParameter(14, "Width", (int?)34);
        builder.AddComponentParameter(15, "WidthUnit", SizeUnit.Percent);
        builder.AddComponentParameter(16, "ChildContent", (RenderFragment<AzureLogAnalyticsWorkspaceUi>)(item => cell =>
        {
            cell.OpenElement(0, "span");
            cell.AddAttribute(1, "class", "azure-monitor-workspace-id");
            // The id is also set as the title so the full value shows on hover.
            cell.AddAttribute(2, "title", item.WorkspaceId);
            cell.AddContent(3, item.WorkspaceId);
            cell.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<AzureLogAnalyticsWorkspaceUi>>(20);
        // Sortable but not filterable, unlike the two text columns.
        builder.AddComponentParameter(21, "Field", (Expression<Func<AzureLogAnalyticsWorkspaceUi, object>>)(x => x.SyncSentinelWatchLists));
        builder.AddComponentParameter(22, "Sortable", true);
        builder.AddComponentParameter(23, "Width", (int?)22);
        builder.AddComponentParameter(24, "WidthUnit", SizeUnit.Percent);
        builder.AddComponentParameter(25, "ChildContent", (RenderFragment<AzureLogAnalyticsWorkspaceUi>)(item => cell =>
        {
            cell.OpenElement(0, "span");
            // One flag drives three outputs: true gives the enabled class, a check icon and
            // "Enabled"; false gives the disabled class, a cross icon and "Disabled".
            cell.AddAttribute(1, "class", item.SyncSentinelWatchLists
                ? "azure-monitor-state azure-monitor-state--enabled"
                : "azure-monitor-state azure-monitor-state--disabled");
            cell.OpenElement(2, "i");
            cell.AddAttribute(3, "class", item.SyncSentinelWatchLists ? "brilalin-check" : "brilalin-cross");
            // Hides the icon from assistive technology, so only the Enabled/Disabled text is
            // announced.
            cell.AddAttribute(4, "aria-hidden", "true");
            cell.CloseElement();
            cell.AddContent(5, item.SyncSentinelWatchLists
                ? LocalizationHelper.Localize<Index>(this, "Enabled")
                : LocalizationHelper.Localize<Index>(this, "Disabled"));
            cell.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<AzureLogAnalyticsWorkspaceUi>>(30);
        builder.AddComponentParameter(31, "Title", LocalizationHelper.Localize<Index>(this, "Actions"));
        builder.AddComponentParameter(32, "Width", (int?)88);
        builder.AddComponentParameter(33, "WidthUnit", SizeUnit.Px);
        builder.AddComponentParameter(34, "Align", (ColumnAlign?)ColumnAlign.Center);
        builder.AddComponentParameter(35, "ChildContent", (RenderFragment<AzureLogAnalyticsWorkspaceUi>)(item => cell =>
        {
            cell.OpenElement(0, "div");
            cell.AddAttribute(1, "class", "azure-monitor-row-actions");
            cell.OpenComponent<LinkButton>(2);
            cell.AddComponentParameter(3, "Class", "azure-monitor-row-action azure-monitor-row-action--delete");
            cell.AddComponentParameter(4, "IconClass", "brilalin-trash");
            cell.AddComponentParameter(5, "Title", LocalizationHelper.Localize<Index>(this, "Delete"));
            // The delete link receives the Delete access level, separate from the View level of
            // the page.
            cell.AddComponentParameter(6, "Access", (AuthAccessType?)AuthAccessType.Delete);
            // The lambda captures the row's item, so each row's button deletes its own id and
            // shows its own name in the confirmation.
            cell.AddComponentParameter(7, "OnClick", EventCallback.Factory.Create(this, () => OnDeleteClick(item.Id, item.Name)));
            cell.CloseComponent();
            cell.CloseElement();
        }));
        builder.CloseComponent();
    }
}

/// <summary>
/// Holds a log level together with a flag for whether it is selected.
/// </summary>
public class LogLevelItem
{
    public LogLevels LogLevel { get; set; }
    public bool Selected { get; set; }
}
