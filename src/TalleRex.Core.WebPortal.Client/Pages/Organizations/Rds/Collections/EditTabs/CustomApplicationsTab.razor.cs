/*
 * Shows a collection's custom applications in a sortable, searchable table and lets users with
 * management access add, upgrade or uninstall them. The render tree is built by hand, and
 * references to the table and the add dialog are captured so toolbar handlers can read the checked
 * rows and open the dialog. Row icons and toolbar buttons both lead into UpgradeApps or
 * UninstallApps. These send package ids to the controller, show a spinner and a toast, and reload
 * the table on success. Two busy flags set by those methods drive the loading and disabled states
 * of the toolbar buttons.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/organization/rds/collections/edit/custom-applications")]
public class CustomApplicationsTab : ComponentBase
{
    /// <summary>
    /// Assigned by the reference capture in BuildTabContent, so it is null until the table has
    /// rendered once; every handler null-checks it before use.
    /// </summary>
    private SimpleTable<ChocoApplicationUi>? _table = null;
    /// <summary>
    /// Captured only when the dialog is rendered, which needs management access; for other users it
    /// stays null and OpenAddAppsModal does nothing.
    /// </summary>
    private AddCustomApplicationsModalDialog? _addAppModal = null;

    /// <summary>
    /// Starts at None so any render before OnInitializedAsync finishes shows no management
    /// controls, selection checkboxes or actions column.
    /// </summary>
    private RdsCollectionEditAccess _access = RdsCollectionEditAccess.None;
    /// <summary>
    /// While true, the upgrade button is disabled and the delete button shows its loading state;
    /// _isUpgrading works the same way with the roles swapped.
    /// </summary>
    private bool _isDeleting = false;
    private bool _isUpgrading = false;

    [Inject] protected IRdsCollectionController Controller { get; set; } = null!;
    [Inject] protected IJSRuntime JS { get; set; } = null!;
    [Inject] protected AuthStateProvider AuthStateProvider { get; set; } = null!;
    /// <summary>
    /// Used only to turn icon values into CSS class strings for the toolbar buttons.
    /// </summary>
    [Inject] private IconsService I { get; set; } = null!;

    /// <summary>
    /// Bound from the query string; a missing value leaves the int at 0. CollectionId is the one
    /// sent in every controller call here.
    /// </summary>
    [SupplyParameterFromQuery(Name = "orgItemId")]
    [Parameter] public int OrgItemId { get; set; }
    [SupplyParameterFromQuery(Name = "packageId")]
    [Parameter] public int PackageId { get; set; }
    [SupplyParameterFromQuery(Name = "collectionId")]
    [Parameter] public int CollectionId { get; set; }
    [SupplyParameterFromQuery(Name = "accountId")]
    [Parameter] public int AccountId { get; set; }

    /// <summary>
    /// Passed to the edit wrapper as its model; nothing in this class fills or reads it.
    /// </summary>
    private ChocoApplicationUi Model { get; set; } = new ChocoApplicationUi();

    protected override async Task OnInitializedAsync()
    {
        // Access is worked out once from the current user and not recomputed on later renders.
        _access = RdsCollectionEditAccess.FromUser(await AuthStateProvider.GetCurrentUser());
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Single-row entry points wrap the item into the params array, so row icons and the toolbar
    /// share one code path.
    /// </summary>
    private Task UpgradeApp(ChocoApplicationUi app) =>
        UpgradeApps(app);

    private Task UninstallApp(ChocoApplicationUi app) =>
        UninstallApps(app);

    /// <summary>
    /// Needs an installed version that differs from the available one. Example: installed "1.2",
    /// available "1.3" gives true; installed null gives false. The string comparison is ordinal and
    /// case-sensitive, so "1.2.0" against "1.2" also counts as upgradable.
    /// </summary>
    private static bool IsUpgradable(ChocoApplicationUi app) =>
        !string.IsNullOrWhiteSpace(app.InstalledVersion) &&
        !app.InstalledVersion.Equals(app.Version);

    private static bool IsInstalled(ChocoApplicationUi app) =>
        !string.IsNullOrWhiteSpace(app.InstalledVersion);

    // ── Toolbar-triggered actions (applied to checkbox-selected rows) ─────────

    private async Task OpenAddAppsModal()
    {
        if (_addAppModal is not null)
            await _addAppModal.OpenDialog();
    }

    private async Task UpgradeSelectedApps()
    {
        if (_table is null) return;
        // ToArray copies the current selection before any await, so the request uses the rows
        // checked at click time.
        await UpgradeApps(_table.Selected.ToArray());
    }

    private async Task UninstallSelectedApps()
    {
        if (_table is null) return;
        await UninstallApps(_table.Selected.ToArray());
    }

    private async Task UninstallApps(params ChocoApplicationUi[] apps)
    {
        // An empty selection returns before the confirm prompt, so no dialog or request appears.
        if (apps.Length == 0) return;

        // Only uninstall asks for confirmation; upgrade goes ahead directly.
        bool ok = await JsHelper.Confirm(JS,
            LocalizationHelper.Localize<CustomApplicationsTab>(this, "Message_ConfirmUninstallApps"));
        if (!ok) return;

        // The spinner is disposed when the method exits, after the finally block, on success,
        // failure or cancel past this point.
        await using var spinner = await JsHelper.ShowSpinner(JS);

        _isDeleting = true;
        // Re-rendering before the network call lets the buttons pick up the busy flag while the
        // request is pending.
        StateHasChanged();

        try
        {
            await Controller.UninstallCollectionCustomApplications(CollectionId, apps.Select(x => x.PackageId).ToArray());

            await JsHelper.ToastSuccess(JS,
                LocalizationHelper.Localize<CustomApplicationsTab>(this, "Message_UninstallCollectionCustomApplicationsSuccess"),
                timeout: 5000);

            // The table reloads only after success; on failure it keeps showing the previous data.
            await RefreshTable();
        }
        catch (Exception ex)
        {
            // The exception is shown as a toast and not rethrown, so the click handler that
            // started this always completes normally.
            await ErrorHelper.ToastError(JS, ex,
                LocalizationHelper.Localize<CustomApplicationsTab>(this, "Message_UninstallCollectionCustomApplicationsFailed"),
                timeoutMs: 5000);
        }
        finally
        {
            // Reset in finally so the buttons are enabled again even when the controller call
            // throws.
            _isDeleting = false;
            StateHasChanged();
        }
    }

    private async Task UpgradeApps(params ChocoApplicationUi[] apps)
    {
        if (apps.Length == 0) return;

        await using var spinner = await JsHelper.ShowSpinner(JS);

        _isUpgrading = true;
        StateHasChanged();

        try
        {
            // The upgrade request sends only package ids; the versions shown come back through the
            // table reload below.
            await Controller.UpgradeCollectionCustomApplications(CollectionId, apps.Select(x => x.PackageId).ToArray());

            await JsHelper.ToastSuccess(JS,
                LocalizationHelper.Localize<CustomApplicationsTab>(this, "Message_UpgradeCollectionCustomApplicationsSuccess"),
                timeout: 5000);

            // The reload makes the table fetch the data again, so the new installed versions show
            // up even if the table would otherwise reuse its data.
            await RefreshTable();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex,
                LocalizationHelper.Localize<CustomApplicationsTab>(this, "Message_UpgradeCollectionCustomApplicationsFailed"),
                timeoutMs: 5000);
        }
        finally
        {
            _isUpgrading = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Does nothing before the table reference is captured; it is also the callback the add dialog
    /// fires after installing.
    /// </summary>
    private async Task RefreshTable()
    {
        if (_table is not null)
            await _table.Reload();
    }

    // ── Rendering ─────────────────────────────────────────────────────────────

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals so Blazor's diffing can match frames between
        // renders; they must stay constant per call site, and computing them at runtime would
        // break that matching.
        builder.OpenComponent<Edit<ChocoApplicationUi>>(0);
        builder.AddComponentParameter(1, "AccountId", AccountId);
        builder.AddComponentParameter(2, "CollectionId", CollectionId);
        builder.AddComponentParameter(3, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(4, "PackageId", PackageId);
        builder.AddComponentParameter(5, "Tab", EditTab.CustomApplications);
        builder.AddComponentParameter(6, "ShowSaveAndExitButton", false);
        builder.AddComponentParameter(7, "Model", Model);
        builder.AddComponentParameter(8, "ShowSaveButton", false);
        builder.AddComponentParameter(9, "ShowExitButton", false);
        // Everything in the tab is passed as the wrapper's child content. Its own save and cancel
        // buttons are turned off, because each action here saves on its own.
        builder.AddComponentParameter(11, "ChildContent", (RenderFragment)BuildTabContent);
        builder.CloseComponent();

        // The add dialog is rendered only for managers, which is also the only case where
        // _addAppModal gets set.
        if (_access.CanManageCustomApplications)
        {
            builder.OpenComponent<AddCustomApplicationsModalDialog>(109);
            builder.AddComponentParameter(110, "CollectionId", CollectionId);
            // Once the dialog reports new installs, the table fetches again so the new rows
            // appear.
            builder.AddComponentParameter(111, "OnApplicationsInstalled", EventCallback.Factory.Create(this, RefreshTable));
            builder.AddComponentReferenceCapture(112, value => _addAppModal = (AddCustomApplicationsModalDialog)value);
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Runs as the wrapper's child fragment, so it is rebuilt whenever this component re-renders,
    /// which keeps the button states current.
    /// </summary>
    private void BuildTabContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "rds-custom-apps-tab");

        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "rca-table-section");

        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "rca-table-header");
        // Without management access the header is rendered empty, with no toolbar buttons.
        if (_access.CanManageCustomApplications)
        {
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "rca-header-actions");

            builder.OpenComponent<Button>(24);
            builder.AddComponentParameter(25, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(26, "Class", "rca-action-btn");
            builder.AddComponentParameter(27, "IconClass", I.Class(IconUi.Plus, IconSize.Small));
            builder.AddComponentParameter(28, "OnClick", EventCallback.Factory.Create(this, OpenAddAppsModal));
            builder.AddAttribute(29, "ChildContent", (RenderFragment)(b =>
                b.AddContent(30, LocalizationHelper.Localize<CustomApplicationsTab>(this, "Button_Add"))));
            builder.CloseComponent();

            builder.OpenComponent<Button>(32);
            builder.AddComponentParameter(33, "Style", ButtonStyle.Outline);
            builder.AddComponentParameter(34, "Class", "rca-action-btn");
            builder.AddComponentParameter(35, "IconClass", I.Class(IconUi.Upgrade, IconSize.Small));
            // Disabled when no rows are checked or an uninstall is running. Example: two rows
            // checked and _isDeleting true gives disabled. During its own upgrade it stays enabled
            // and shows IsLoading.
            builder.AddComponentParameter(36, "Disabled", (_table?.Selected.Count ?? 0) == 0 || _isDeleting);
            builder.AddComponentParameter(37, "IsLoading", _isUpgrading);
            builder.AddComponentParameter(38, "OnClick", EventCallback.Factory.Create(this, UpgradeSelectedApps));
            builder.AddAttribute(39, "ChildContent", (RenderFragment)(b =>
                b.AddContent(40, LocalizationHelper.Localize<CustomApplicationsTab>(this, "Button_Upgrade"))));
            builder.CloseComponent();

            builder.OpenComponent<Button>(42);
            builder.AddComponentParameter(43, "Style", ButtonStyle.Outline);
            builder.AddComponentParameter(44, "Class", "rca-action-btn rca-delete-btn");
            builder.AddComponentParameter(45, "IconClass", I.Class(IconUi.Trash, IconSize.Small));
            // Mirrors the upgrade button: disabled with no selection or while an upgrade runs, and
            // shows loading during its own uninstall.
            builder.AddComponentParameter(46, "Disabled", (_table?.Selected.Count ?? 0) == 0 || _isUpgrading);
            builder.AddComponentParameter(47, "IsLoading", _isDeleting);
            builder.AddComponentParameter(48, "OnClick", EventCallback.Factory.Create(this, UninstallSelectedApps));
            builder.AddAttribute(49, "ChildContent", (RenderFragment)(b =>
                b.AddContent(50, LocalizationHelper.Localize<CustomApplicationsTab>(this, "Button_Delete"))));
            builder.CloseComponent();

            builder.CloseElement();
        }
        builder.CloseElement();

        builder.OpenElement(52, "div");
        builder.AddAttribute(53, "class", "rca-table-wrapper");

        builder.OpenComponent<SimpleTable<ChocoApplicationUi>>(55);
        builder.AddComponentParameter(56, "ShowInPanel", false);
        // The table calls this delegate to load rows, and calls it again on Reload; a new delegate
        // instance is created on each render.
        builder.AddComponentParameter(57, "Data", new Func<Task<ChocoApplicationUi[]>>(async () =>
            await Controller.GetCollectionCustomApplications(CollectionId)));
        // Rows start sorted by name ascending until the user picks another sortable column.
        builder.AddComponentParameter(58, "DefaultOrderByAsc", (Expression<Func<ChocoApplicationUi, object>>)(x => x.Name));
        // Checkboxes appear only for managers, so for other users Selected stays empty and the
        // toolbar logic never runs.
        builder.AddComponentParameter(59, "Selectable", _access.CanManageCustomApplications);
        builder.AddComponentParameter(60, "OnSelectedChanged",
            EventCallback.Factory.Create<ChocoApplicationUi[]>(this, _ => StateHasChanged()));
        builder.AddAttribute(61, "Columns", (RenderFragment)BuildColumns);
        // Captured so toolbar handlers can read Selected and RefreshTable can call Reload.
        builder.AddComponentReferenceCapture(108, value => _table = (SimpleTable<ChocoApplicationUi>)value);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<ChocoApplicationUi>>(62);
        builder.AddComponentParameter(63, "Field", (Expression<Func<ChocoApplicationUi, object>>)(x => x.Name));
        builder.AddComponentParameter(64, "Sortable", true);
        builder.AddComponentParameter(65, "Searchable", true);
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<ChocoApplicationUi>>(67);
        builder.AddComponentParameter(68, "Field", (Expression<Func<ChocoApplicationUi, object>>)(x => x.Title));
        builder.AddComponentParameter(69, "Sortable", true);
        builder.AddComponentParameter(70, "Searchable", true);
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<ChocoApplicationUi>>(72);
        builder.AddComponentParameter(73, "Field", (Expression<Func<ChocoApplicationUi, object>>)(x => x.Version));
        builder.AddComponentParameter(74, "Sortable", true);
        builder.AddComponentParameter(75, "Searchable", true);
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<ChocoApplicationUi>>(77);
        builder.AddComponentParameter(78, "Field", (Expression<Func<ChocoApplicationUi, object>>)(x => x.InstalledVersion));
        // The installed-version column can be searched but not sorted, unlike the other three data
        // columns.
        builder.AddComponentParameter(79, "Sortable", false);
        builder.AddComponentParameter(80, "Searchable", true);
        builder.CloseComponent();

        // The actions column is added only for managers, matching the toolbar and the selection
        // checkboxes.
        if (_access.CanManageCustomApplications)
        {
            builder.OpenComponent<SimpleColumn<ChocoApplicationUi>>(81);
            builder.AddComponentParameter(82, "Align", (ColumnAlign?)ColumnAlign.Center);
            // The header ignores the column context and always renders the same localized title.
            builder.AddComponentParameter(83, "TitleContent", (RenderFragment<ISimpleColumn>)(context => BuildActionsHeader));
            // The template is built per row and closes over that row's item, so each cell's
            // handlers act on their own application.
            builder.AddComponentParameter(88, "Template", (RenderFragment<ChocoApplicationUi>)(item => b => BuildActionsCell(b, item)));
            builder.CloseComponent();
        }
    }

    private void BuildActionsHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(84, "span");
        builder.AddAttribute(85, "class", "rca-actions-title");
        builder.AddContent(87, LocalizationHelper.Localize<CustomApplicationsTab>(this, "Column_Actions"));
        builder.CloseElement();
    }

    private void BuildActionsCell(RenderTreeBuilder builder, ChocoApplicationUi item)
    {
        builder.OpenElement(89, "div");
        builder.AddAttribute(90, "class", "rca-icon-group");

        // Rows that are not installed get neither icon and leave an empty group; installed rows
        // already at the available version get only the trash icon.
        if (IsUpgradable(item))
        {
            builder.OpenElement(92, "span");
            builder.AddAttribute(93, "class", "rca-icon-slot");
            builder.OpenComponent<IconButton>(95);
            builder.AddComponentParameter(96, "Icon", (IconUi?)IconUi.Upgrade);
            builder.AddComponentParameter(97, "Class", "rca-row-upgrade");
            // The lambda captures this row's item, so clicking upgrades just this application
            // through the shared path without a confirmation prompt.
            builder.AddComponentParameter(98, "OnClick", EventCallback.Factory.Create(this, () => UpgradeApp(item)));
            builder.AddComponentParameter(99, "Title", LocalizationHelper.Localize<CustomApplicationsTab>(this, "Button_Upgrade"));
            builder.CloseComponent();
            builder.CloseElement();
        }

        if (IsInstalled(item))
        {
            builder.OpenElement(100, "span");
            builder.AddAttribute(101, "class", "rca-icon-slot");
            builder.OpenComponent<IconButton>(103);
            builder.AddComponentParameter(104, "Icon", (IconUi?)IconUi.Trash);
            builder.AddComponentParameter(105, "Class", "rca-row-trash");
            // Uninstalling from the row still passes through the confirmation prompt in
            // UninstallApps.
            builder.AddComponentParameter(106, "OnClick", EventCallback.Factory.Create(this, () => UninstallApp(item)));
            builder.AddComponentParameter(107, "Title", LocalizationHelper.Localize<CustomApplicationsTab>(this, "Button_Uninstall"));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
