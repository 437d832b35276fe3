/*
 * Shows the service items of one hosting package as a paged table, with a quota header, a toolbar,
 * link columns and per-row actions for browsing an item, suspending or activating a database, and
 * detaching it. OnParametersSetAsync compares the incoming parameters with a snapshot and, when
 * they differ, calls LoadContextAsync. That method resets all state, loads the user, quota and
 * database-browser settings, and switches rendering from a loading panel to a SimpleTable whose
 * LoadPage callback fetches rows and database states. A shared version counter is captured before
 * every await and checked after it, so results from an older context or after disposal are
 * dropped. _isMutating allows one detach or state change at a time, and _itemIdForLoading puts a
 * spinner on the row being worked on.
 */
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Database;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Database;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System.Globalization;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Client.Shared.Package;

/// <summary>
/// The whole UI is built in the hand-written BuildRenderTree override below; asynchronous disposal
/// lets pending loads be invalidated through the version counter.
/// </summary>
[Authorize, Layout(typeof(MainLayout))]
public class ServiceItemsTable : ComponentBase, IAsyncDisposable
{
    /// <summary>
    /// Captured reference to the keyed SimpleTable, used by ReloadTable; it is set back to null on
    /// each context load until the new table instance captures itself again.
    /// </summary>
    private ISimpleTable? _table;
    /// <summary>
    /// Quota shown in the table header; while null the header renders nothing.
    /// </summary>
    private QuotaValueInfoUi? _quota;
    /// <summary>
    /// Current item filter; only its Recursive flag carries state between calls, since LoadPage
    /// rebuilds the rest from parameters and the context columns bind their visibility to it.
    /// </summary>
    private ServiceItemsTablePagedFilter _filter = new();
    /// <summary>
    /// Database states for the rows of the last loaded page, keyed by item id; ids missing here are
    /// treated as online by IsSuspended.
    /// </summary>
    private Dictionary<int, DatabaseStateUi> _databaseStates = new();
    /// <summary>
    /// Keeps the loading panel in place until the first context load for the current version
    /// finishes.
    /// </summary>
    private bool _isInitializing = true;
    private bool _isDbViewLinkEnabled = false;
    /// <summary>
    /// Item id whose actions cell shows a spinner instead of buttons; 0 means no row is busy, and
    /// RedirectToExternalLink also uses a non-zero value as a busy flag.
    /// </summary>
    private int _itemIdForLoading = 0;
    private UserUi? _user;
    /// <summary>
    /// Set when the context load fails; the loading panel then shows an error with a retry button
    /// instead of the spinner.
    /// </summary>
    private bool _loadFailed;
    /// <summary>
    /// Set when the last page load fails; the empty template then offers a table reload instead of
    /// the empty message.
    /// </summary>
    private bool _tableLoadFailed;
    /// <summary>
    /// True while a detach or database state change is running; it disables every action button and
    /// makes further clicks return early.
    /// </summary>
    private bool _isMutating;
    /// <summary>
    /// Generation counter, incremented by each context load and by disposal; async work compares
    /// its captured value through IsCurrent, and the table is keyed on it so a new context builds a
    /// fresh table instance.
    /// </summary>
    private int _contextVersion;
    private bool _disposed;
    /// <summary>
    /// Parameter values the current context was loaded for, compared field by field in
    /// OnParametersSetAsync to decide whether to reload.
    /// </summary>
    private (int PackageId, ResourceGroupsUi Group, bool IsDatabase, ServiceProviderItemType? ServiceProviderItemType, int ServiceId, QuotaUi Quota, bool IsAdmin)? _loadedContext;

    /// <summary>
    /// Package whose items are listed; it feeds the filter, the quota request, the browser
    /// configuration request and the add URL.
    /// </summary>
    [Parameter]
    public int PackageId { get; set; }

    [Parameter]
    public string? Title { get; set; }

    [Parameter]
    public string? IconClass { get; set; }
    [Parameter]
    public string? Class { get; set; }

    /// <summary>
    /// Resource group; Sites enables the browse action, and the MsSql2016 through MsSql2022 range
    /// shows the host name column for databases.
    /// </summary>
    [Parameter]
    public ResourceGroupsUi GroupName { get; set; }
    /// <summary>
    /// Adds the server column and the detach action, and is required by DetachItem itself.
    /// </summary>
    [Parameter]
    public bool IsAdmin { get; set; }

    /// <summary>
    /// Determines whether the create button is shown.
    /// Defaults to true.
    /// </summary>
    [Parameter]
    public bool ShowCreateButton { get; set; } = true;

    /// <summary>
    /// Quota to load for the header; a change to it starts a new context load.
    /// </summary>
    [Parameter]
    public QuotaUi Quota { get; set; }

    [Parameter]
    public string? AddButtonTitle { get; set; }

    /// <summary>
    /// Optional override for the detach confirmation message.
    /// Falls back to the generic DetachConfirm label when null.
    /// </summary>
    [Parameter]
    public string? DetachMessage { get; set; }

    /// <summary>
    /// Turns on the host name and status columns, the suspend/activate action, database state
    /// fetching, and the database browse path.
    /// </summary>
    [Parameter]
    public bool IsDatabase { get; set; }

    [Parameter]
    public bool Selectable { get; set; }

    /// <summary>
    /// Receives the selected item ids, and is also called with an empty array at the start of every
    /// context load so the parent drops its old selection.
    /// </summary>
    [Parameter]
    public EventCallback<int[]> OnSelectedItemsChanges { get; set; }

    /// <summary>
    /// Custom title displayed when the resource list is empty. Use to override the
    /// generic NoItemsFound with a resource-specific message.
    /// </summary>
    [Parameter]
    public string? EmptyTitle { get; set; }

    /// <summary>
    /// Optional helper / subtitle shown beneath <see cref="EmptyTitle"/> (or beneath the generic
    /// NoItemsFound heading).
    /// </summary>
    [Parameter]
    public string? EmptyHint { get; set; }

    [Inject]
    private IconsService Icons { get; set; } = null!;
    [Inject]
    private MenuSingleton Menu { get; set; } = null!;

    [Inject]
    private NavigationManager Nav { get; set; } = null!;
    [Inject]
    private IInnerJS<ServiceItemsTable> JS { get; set; } = null!;
    [Inject]
    private IStringLocalizer<ServiceItemsTable> Loc { get; set; } = null!;

    [Inject]
    private IUsersController UsersController { get; set; } = null!;

    [Inject]
    private IStatisticsController StatisticsController { get; set; } = null!;

    [Inject]
    private IPackageQuotasController PackageQuotasController { get; set; } = null!;

    [Inject]
    private IPackageController PackageController { get; set; } = null!;

    [Inject]
    private IDatabaseController DatabaseController { get; set; } = null!;

    /// <summary>
    /// Passed into the item filter and part of the context snapshot, so changing it reloads
    /// everything.
    /// </summary>
    [Parameter]
    public ServiceProviderItemType? ServiceProviderItemType { get; set; }

    /// <summary>
    /// If not 0 adds query param &serviceId=serviceId to add space item control
    /// </summary>
    [Parameter]
    public int ServiceId { get; set; }

    /// <summary>
    /// Extra toolbar content rendered after the create button.
    /// </summary>
    [Parameter]
    public RenderFragment? EmailActions { get; set; }
    /// <summary>
    /// When set, it is used instead of both AddControlForUrl and EditControlForUrl, and it is also
    /// the target page when a database with no users is browsed.
    /// </summary>
    [Parameter]
    public Control? AddEditControlForUrl { get; set; }
    [Parameter]
    public Control? EditControlForUrl { get; set; }
    [Parameter]
    public Control? AddControlForUrl { get; set; }
    /// <summary>
    /// Query parameter name that carries the item id in edit links and in the no-users redirect.
    /// </summary>
    [Parameter, EditorRequired]
    public QueryParam EditQueryParamForUrl { get; set; }

    /// <summary>
    /// Forwarded unchanged to the QuotaViewer in the header.
    /// </summary>
    [Parameter]
    public QuotaProgressPlacement QuotaProgressPlacement { get; set; }

    /// <summary>
    /// Renders a loading Panel while the context is initializing or has failed, and the SimpleTable
    /// otherwise; the table's content is supplied by the Build* fragment methods below.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // The modifier classes come from flags, so an unset flag or a null Class leaves only extra
        // spaces in the attribute.
        builder.AddAttribute(1, "class", "service-items-page " + Class
            + " " + (IsAdmin ? "service-items-page-admin" : "")
            + " " + (IsDatabase ? "service-items-page-database" : "")
            + " " + (Selectable ? "service-items-page-selectable" : ""));
        // A failed load stays on the panel path, where BuildLoadingState swaps the spinner for an
        // error message and a retry button.
        if (_isInitializing || _loadFailed)
        {
            builder.OpenComponent<Panel>(2);
            builder.AddComponentParameter(3, "Title", Title);
            builder.AddComponentParameter(4, "IconClass", IconClass);
            builder.AddAttribute(5, "ChildContent", (RenderFragment)BuildLoadingState);
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<SimpleTable<ServiceItemRow>>(6);
            builder.AddComponentParameter(7, "Title", Title);
            builder.AddComponentParameter(8, "IconClass", IconClass);
            // The table calls LoadPage for every page, sort or search request; LoadPage reads the
            // component's current filter rather than a captured copy.
            builder.AddComponentParameter(9, "PagedData", new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<ServiceItemRow>>>(LoadPage));
            builder.AddComponentParameter(10, "DefaultOrderByAsc", (Expression<Func<ServiceItemRow, object>>)(x => x.ItemName));
            builder.AddComponentParameter(11, "Selectable", Selectable);
            builder.AddComponentParameter(12, "SeparateResponsiveControl", true);
            builder.AddComponentParameter(13, "OnSelectedChanged", EventCallback.Factory.Create<ServiceItemRow[]>(this, OnSelectedChanged));
            builder.AddAttribute(14, "HeaderContent", (RenderFragment)BuildQuotaHeader);
            builder.AddAttribute(15, "ActionsBar", (RenderFragment)BuildActionsBar);
            builder.AddAttribute(16, "Columns", (RenderFragment)BuildColumns);
            builder.AddAttribute(17, "EmptyTemplate", (RenderFragment)BuildEmptyState);
            // Keying on the version makes Blazor discard the old table and create a new one after
            // each context load, so paging, search and selection start again.
            builder.SetKey(_contextVersion);
            // Re-captured on every render of the table, which restores _table after
            // LoadContextAsync has cleared it.
            builder.AddComponentReferenceCapture(18, value => _table = (SimpleTable<ServiceItemRow>)value);
            builder.CloseComponent();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Body of the loading panel: a labeled spinner while loading, or an error message with a retry
    /// button when _loadFailed is set.
    /// </summary>
    private void BuildLoadingState(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "service-items-loading");
        builder.AddAttribute(2, "role", "status");
        if (_loadFailed)
        {
            builder.OpenElement(3, "span");
            builder.AddContent(4, (string)Loc["LoadFailed"]);
            builder.CloseElement();
            builder.AddContent(5, " ");
            // Retry runs the full context load again, which bumps the version and makes any older
            // load stale.
            BuildRetryButton(builder, 6, LoadContextAsync);
        }
        else
        {
            builder.OpenComponent<Spinner>(7);
            builder.AddComponentParameter(8, "DisplayLabel", true);
            builder.CloseComponent();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Wraps the button in a region so its inner sequence numbers start at 0 whatever sequence the
    /// caller passes; the same helper serves the loading panel and the empty template.
    /// </summary>
    private void BuildRetryButton(RenderTreeBuilder builder, int sequence, Func<Task> onRetry)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<Button>(0);
        builder.AddComponentParameter(1, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(2, "Access", AuthAccessType.Read);
        builder.AddComponentParameter(3, "IconClass", Icons.Class(IconUi.Refresh));
        builder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create(this, onRetry));
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(content => content.AddContent(0, (string)Loc["Retry"])));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Header above the table showing quota usage; it renders only once the quota has loaded.
    /// </summary>
    private void BuildQuotaHeader(RenderTreeBuilder builder)
    {
        if (_quota is null)
            return;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "service-items-table-quota-footer");
        builder.OpenComponent<QuotaViewer>(2);
        builder.AddComponentParameter(3, "Label", _quota.QuotaTitle);
        builder.AddComponentParameter(4, "ProgressPlacement", QuotaProgressPlacement);
        builder.AddComponentParameter(5, "QuotaValue", _quota.QuotaAllocatedValue);
        builder.AddComponentParameter(6, "PackageId", PackageId);
        builder.AddComponentParameter(7, "QuotaUsedValue", _quota.QuotaUsedValue);
        builder.AddComponentParameter(8, "QuotaName", _quota.QuotaName);
        builder.AddComponentParameter(9, "QuotaTypeId", _quota.QuotaTypeId);
        // An allocated value of -1 is passed through as -1; otherwise available is allocated minus
        // used, e.g. 10 allocated and 3 used gives 7.
        builder.AddComponentParameter(10, "QuotaAvailable",
            _quota.QuotaAllocatedValue != -1 ? _quota.QuotaAllocatedValue - _quota.QuotaUsedValue : -1);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Toolbar with the optional create button, caller-supplied email actions and, for non-customer
    /// users, the checkbox that toggles nested space items.
    /// </summary>
    private void BuildActionsBar(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "service-items-toolbar");
        if (ShowCreateButton)
        {
            builder.OpenComponent<Button>(2);
            builder.AddComponentParameter(3, "Class", "service-items-create");
            builder.AddComponentParameter(4, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(5, "IconClass", Icons.Class(IconUi.Plus));
            builder.AddComponentParameter(6, "NavigateUrl", GetAddItemUrl());
            builder.AddComponentParameter(7, "Access", AuthAccessType.Create);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(content => content.AddContent(0, AddButtonTitle)));
            builder.CloseComponent();
        }
        if (EmailActions != null)
            builder.AddContent(9, EmailActions);
        // The checkbox stays hidden until the user has loaded, so it does not appear during or
        // after a failed context load.
        if (_user is not null && _user.Role != UserRoleUi.Customer)
        {
            builder.OpenComponent<CheckBox>(10);
            builder.AddComponentParameter(11, "Checked", _filter.Recursive);
            builder.AddComponentParameter(12, "CheckedChanged", EventCallback.Factory.Create<bool>(this, ShowNestedSpaceItemsChanged));
            builder.AddComponentParameter(13, "Label", (string)Loc["ShowNestedSpaceItems"]);
            builder.AddComponentParameter(14, "Class", "service-items-nested");
            builder.CloseComponent();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Defines the columns in fixed order with fixed sequence numbers, so conditionally added
    /// columns keep stable identities across renders.
    /// </summary>
    private void BuildColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<ServiceItemRow>>(0);
        builder.AddComponentParameter(1, "Field", (Expression<Func<ServiceItemRow, object>>)(x => x.ItemName));
        builder.AddComponentParameter(2, "Sortable", true);
        builder.AddComponentParameter(3, "Searchable", true);
        builder.AddComponentParameter(4, "Class", "service-item-name-column");
        builder.AddAttribute(5, "ChildContent", (RenderFragment<ServiceItemRow>)(item => cell
            => BuildLinkCell(cell, "service-item-name", GetEditItemUrl(item), item.ItemName)));
        builder.CloseComponent();

        if (IsDatabase)
        {
            builder.OpenComponent<SimpleColumn<ServiceItemRow>>(6);
            builder.AddComponentParameter(7, "Field", (Expression<Func<ServiceItemRow, object>>)(x => x.ItemHostName));
            builder.AddComponentParameter(8, "Class", "service-item-context-column");
            // Relies on the enum order: any group value from MsSql2016 through MsSql2022 inclusive
            // shows the host name.
            builder.AddComponentParameter(9, "Visible", GroupName is >= ResourceGroupsUi.MsSql2016 and <= ResourceGroupsUi.MsSql2022);
            builder.CloseComponent();
        }

        builder.OpenComponent<SimpleColumn<ServiceItemRow>>(10);
        builder.AddComponentParameter(11, "Title", (string)Loc["Space"]);
        // The space, user and server columns only make sense when nested items from other spaces
        // are listed, so they follow the Recursive flag.
        builder.AddComponentParameter(12, "Visible", _filter.Recursive);
        builder.AddComponentParameter(13, "Class", "service-item-context-column");
        builder.AddAttribute(14, "ChildContent", (RenderFragment<ServiceItemRow>)(item => cell
            => BuildLinkCell(cell, "service-item-link", GetSpaceHomeUrl(item.PackageId), item.PackageName)));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<ServiceItemRow>>(15);
        builder.AddComponentParameter(16, "Title", (string)Loc["User"]);
        builder.AddComponentParameter(17, "Visible", _filter.Recursive);
        builder.AddComponentParameter(18, "Class", "service-item-context-column");
        builder.AddAttribute(19, "ChildContent", (RenderFragment<ServiceItemRow>)(item => cell
            => BuildLinkCell(cell, "service-item-link", GetUserHomeUrl(item.UserId), item.Username)));
        builder.CloseComponent();

        if (IsAdmin)
        {
            builder.OpenComponent<SimpleColumn<ServiceItemRow>>(20);
            builder.AddComponentParameter(21, "Title", (string)Loc["Server"]);
            builder.AddComponentParameter(22, "Visible", _filter.Recursive);
            builder.AddComponentParameter(23, "Class", "service-item-context-column");
            builder.AddAttribute(24, "ChildContent", (RenderFragment<ServiceItemRow>)(item => cell
                => BuildLinkCell(cell, "service-item-link", GetEditServerUrl(item.ServerId), item.ServerName)));
            builder.CloseComponent();
        }

        if (IsDatabase)
        {
            builder.OpenComponent<SimpleColumn<ServiceItemRow>>(25);
            builder.AddComponentParameter(26, "Title", (string)Loc["Status"]);
            builder.AddComponentParameter(27, "Class", "service-item-status-column");
            builder.AddAttribute(28, "ChildContent", (RenderFragment<ServiceItemRow>)(item => cell => BuildStatusCell(cell, item)));
            builder.CloseComponent();
        }

        builder.OpenComponent<SimpleColumn<ServiceItemRow>>(29);
        builder.AddComponentParameter(30, "Title", (string)Loc["Actions"]);
        builder.AddComponentParameter(31, "Align", (ColumnAlign?)ColumnAlign.Center);
        builder.AddComponentParameter(32, "Class", "service-item-actions-column");
        // Mirrors the conditions in BuildActionsCell (browse link, database toggle, admin detach),
        // so the column is hidden when no row could have a button.
        builder.AddComponentParameter(33, "Visible", _isDbViewLinkEnabled || GroupName == ResourceGroupsUi.Sites || IsDatabase || IsAdmin);
        builder.AddAttribute(34, "ChildContent", (RenderFragment<ServiceItemRow>)(item => cell => BuildActionsCell(cell, item)));
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders a read-access LinkButton whose text is used both as its title and as its content.
    /// </summary>
    private static void BuildLinkCell(RenderTreeBuilder builder, string cssClass, string url, string? text)
    {
        builder.OpenComponent<LinkButton>(0);
        builder.AddComponentParameter(1, "Class", cssClass);
        builder.AddComponentParameter(2, "Url", url);
        builder.AddComponentParameter(3, "Title", text);
        builder.AddComponentParameter(4, "Access", AuthAccessType.Read);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(content => content.AddContent(0, text)));
        builder.CloseComponent();
    }

    /// <summary>
    /// Shows Suspended only when a state entry exists and equals Suspended; rows with no entry,
    /// such as after a failed state fetch, show Online.
    /// </summary>
    private void BuildStatusCell(RenderTreeBuilder builder, ServiceItemRow item)
    {
        var suspended = IsSuspended(item.ItemId);
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", "service-item-state " + (suspended ? "service-item-state--suspended" : "service-item-state--online"));
        builder.OpenElement(2, "i");
        builder.AddAttribute(3, "class", Icons.Class(suspended ? IconUi.Pause : IconUi.CircleCheck));
        builder.AddAttribute(4, "aria-hidden", "true");
        builder.CloseElement();
        builder.AddContent(5, " ");
        builder.AddContent(6, (string)Loc[suspended ? "Suspended" : "Online"]);
        builder.CloseElement();
    }

    /// <summary>
    /// Action buttons for one row, or a spinner when that row is busy.
    /// </summary>
    private void BuildActionsCell(RenderTreeBuilder builder, ServiceItemRow item)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "service-items-table-actions");
        // Stops click propagation so pressing an action does not also reach the table row's own
        // click handling.
        builder.AddEventStopPropagationAttribute(2, "onclick", true);
        // The spinner replaces all buttons for the busy row, so none of its actions can be
        // triggered again until the work ends.
        if (_itemIdForLoading == item.ItemId)
        {
            builder.OpenComponent<Spinner>(3);
            builder.AddComponentParameter(4, "DisplayLabel", true);
            builder.CloseComponent();
        }
        else
        {
            if (_isDbViewLinkEnabled || GroupName == ResourceGroupsUi.Sites)
            {
                var browseLabel = (string)Loc[IsDatabase ? "BrowseDatabase" : "Browse"];
                // One browse button serves both cases: a database icon and label for databases, an
                // eye for sites; RedirectToExternalLink picks the path.
                BuildActionButton(builder, 5, "service-items-table-action", AuthAccessType.Read,
                    IsDatabase ? IconUi.Database : IconUi.Eye, browseLabel,
                    () => RedirectToExternalLink(item.ItemId));
            }
            if (IsDatabase)
            {
                // The toggle shows the opposite of the current state: a suspended database offers
                // Play/Activate, and any other state offers Pause/Suspend.
                var suspended = IsSuspended(item.ItemId);
                BuildActionButton(builder, 6, "service-items-table-action", AuthAccessType.Edit,
                    suspended ? IconUi.Play : IconUi.Pause, (string)Loc[suspended ? "Activate" : "Suspend"],
                    () => ChangeDatabaseState(item.ItemId));
            }
            if (IsAdmin)
            {
                // Detach carries the Delete access level and the danger style.
                BuildActionButton(builder, 7, "service-items-table-action service-items-table-action-danger", AuthAccessType.Delete,
                    IconUi.Unlink, (string)Loc["Detach"],
                    () => DetachItem(item.ItemId));
            }
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Icon-only button in its own region; the label serves as title and aria-label, and Disabled
    /// follows _isMutating so every row is locked during a mutation.
    /// </summary>
    private void BuildActionButton(RenderTreeBuilder builder, int sequence, string cssClass, AuthAccessType access, IconUi icon, string label, Func<Task> onClick)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<Button>(0);
        builder.AddComponentParameter(1, "Class", cssClass);
        builder.AddComponentParameter(2, "Style", ButtonStyle.Icon);
        builder.AddComponentParameter(3, "Access", access);
        builder.AddComponentParameter(4, "IconClass", Icons.Class(icon));
        builder.AddComponentParameter(5, "title", label);
        builder.AddComponentParameter(6, "aria-label", label);
        builder.AddComponentParameter(7, "Disabled", _isMutating);
        builder.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create(this, onClick));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Template the table shows when it has no rows; after a failed page load it shows an error
    /// with a table retry instead of the empty message.
    /// </summary>
    private void BuildEmptyState(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "service-items-empty-state");
        builder.AddAttribute(2, "role", "status");
        if (_tableLoadFailed)
        {
            builder.OpenElement(3, "span");
            builder.AddAttribute(4, "class", "service-items-empty-state-title");
            builder.AddContent(5, (string)Loc["LoadFailed"]);
            builder.CloseElement();
            builder.AddContent(6, " ");
            // Retries only the page load through ReloadTable, not the whole context.
            BuildRetryButton(builder, 7, ReloadTable);
        }
        else
        {
            builder.AddMarkupContent(8, "<img src=\"img/ufo-empty-state.svg\" alt class=\"service-items-empty-state-image\">\r\n");
            builder.OpenElement(9, "span");
            builder.AddAttribute(10, "class", "service-items-empty-state-title");
            // Caller-provided texts win; the localized defaults apply only when EmptyTitle or
            // EmptyHint is null.
            builder.AddContent(11, EmptyTitle ?? (string)Loc["NoItemsFound"]);
            builder.CloseElement();
            builder.AddContent(12, " ");
            builder.OpenElement(13, "span");
            builder.AddAttribute(14, "class", "service-items-empty-state-hint");
            builder.AddContent(15, EmptyHint ?? (string)Loc["NoItemsFoundHint"]);
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Starts a context load on the first call, because the snapshot is null, and whenever a
    /// compared parameter differs; other parameters such as Title or Selectable only cause a
    /// re-render.
    /// </summary>
    protected override Task OnParametersSetAsync()
    {
        var loadedContext = _loadedContext;
        var contextChanged = loadedContext is null
            || loadedContext.Value.PackageId != PackageId
            || loadedContext.Value.Group != GroupName
            || loadedContext.Value.IsDatabase != IsDatabase
            || loadedContext.Value.ServiceProviderItemType != ServiceProviderItemType
            || loadedContext.Value.ServiceId != ServiceId
            || loadedContext.Value.Quota != Quota
            || loadedContext.Value.IsAdmin != IsAdmin;

        return contextChanged ? LoadContextAsync() : Task.CompletedTask;
    }

    /// <summary>
    /// Rebuilds everything for the current parameters: it bumps the version, stores the snapshot,
    /// resets state and the filter, clears the parent's selection, loads user and quota in
    /// parallel, then loads the database browser setting. Each await is followed by a version check
    /// so a newer load or disposal wins.
    /// </summary>
    private async Task LoadContextAsync()
    {
        var version = ++_contextVersion;
        var packageId = PackageId;
        var group = GroupName;
        var isDatabase = IsDatabase;
        var quotaName = Quota;
        // The snapshot is stored before any await, so a parameter set arriving mid-load with the
        // same values does not start a second load.
        _loadedContext = (packageId, group, isDatabase, ServiceProviderItemType, ServiceId, quotaName, IsAdmin);

        _isInitializing = true;
        _loadFailed = false;
        _tableLoadFailed = false;
        // Dropping the old table reference makes ReloadTable a no-op until the new keyed table
        // captures itself.
        _table = null;
        _quota = null;
        _user = null;
        _isDbViewLinkEnabled = false;
        _itemIdForLoading = 0;
        _databaseStates = new Dictionary<int, DatabaseStateUi>();
        // Each new context starts non-recursive, so the nested-items checkbox resets to unchecked.
        _filter = CreateFilter();

        try
        {
            if (OnSelectedItemsChanges.HasDelegate)
                await OnSelectedItemsChanges.InvokeAsync(Array.Empty<int>());
            // The parent callback may have triggered another context load or disposal while it
            // ran.
            if (!IsCurrent(version))
                return;

            // The current user id comes from the menu defaults, which are awaited before the user
            // request starts.
            var userId = (await Menu.Defaults.Value).UserId;
            var userTask = UsersController.GetUserInfo(userId);
            var quotaTask = PackageQuotasController.GetQuota(packageId, quotaName);
            // If either request fails, WhenAll throws into the catch; otherwise the later awaits
            // on these tasks only read the results.
            await Task.WhenAll(userTask, quotaTask);

            // Short-circuits for non-database groups, so the browser configuration is requested
            // only when IsDatabase is set.
            var browserEnabled = isDatabase
                && (await DatabaseController.GetDatabaseBrowserConfiguration(packageId, group)).Enabled;
            if (!IsCurrent(version))
                return;

            // State is assigned only after the last version check, so a stale load never
            // overwrites data from a newer one.
            _user = await userTask;
            _quota = await quotaTask;
            _isDbViewLinkEnabled = browserEnabled;
        }
        catch (Exception e)
        {
            // Only the current load reports failure and shows a toast; a stale load fails
            // silently.
            if (IsCurrent(version))
            {
                _loadFailed = true;
                await ErrorHelper.ToastError(JS, e);
            }
        }
        finally
        {
            // A stale load leaves _isInitializing alone, because the newer load that replaced it
            // owns that flag.
            if (IsCurrent(version))
                _isInitializing = false;
        }
    }

    /// <summary>
    /// Disposal sets _disposed and also bumps the version, so every captured version fails this
    /// check afterwards.
    /// </summary>
    private bool IsCurrent(int version)
        => !_disposed && version == _contextVersion;

    /// <summary>
    /// Reads the live parameters rather than the snapshot; recursive defaults to false for new
    /// contexts.
    /// </summary>
    private ServiceItemsTablePagedFilter CreateFilter(bool recursive = false)
        => new()
        {
            PackageId = PackageId,
            GroupName = GroupName,
            IsDatabase = IsDatabase,
            ServiceProviderItemType = ServiceProviderItemType,
            ServiceId = ServiceId,
            Recursive = recursive
        };

    /// <summary>
    /// Opens the item in an external viewer. Sites open their login URL through JavaScript;
    /// databases are fetched, and with no users they redirect to the edit page, otherwise the
    /// view-mode configuration for the first user opens a GET URL or submits a POST form.
    /// </summary>
    private async Task RedirectToExternalLink(int itemId)
    {
        // One browse at a time; clicks during another browse or during a mutation are ignored.
        if (_itemIdForLoading != 0 || _isMutating)
            return;

        var version = _contextVersion;
        try
        {
            // Set before the first await, so the row shows a spinner and repeated clicks hit the
            // guard above.
            _itemIdForLoading = itemId;
            if (GroupName == ResourceGroupsUi.Sites)
            {
                // Use window.open with the actual user gesture — programmatic anchor clicks and NavigationManager
                // navigation often fail to keep cookies across domains when the target prompts for basic auth.
                if (!IsCurrent(version))
                    return;
                await JS.InnerInvokeVoidAsync("openViewUrl", $"api/Web/Statistics/OpenSiteLogin?siteId={itemId}", true);
            }
            else if (IsDatabase && _isDbViewLinkEnabled)
            {
                var database = await DatabaseController.GetSqlDatabase(itemId);
                if (!IsCurrent(version))
                    return;

                // Without a database user there are no credentials for the viewer, so the user
                // gets a warning and is sent to the item's edit page instead.
                if (database.Users is null || database.Users.Length == 0)
                {
                    await JsHelper.ToastWarning(JS, Loc["NoDatabaseUsersViewWarning"]);
                    // Uses the database's own package id rather than PackageId, so items listed
                    // from nested spaces open under their own space.
                    NavigationManagerHelper.RedirectTo(
                        Nav,
                        UrlInfo.BuildUrl(
                            AddEditControlForUrl,
                            packageId: database.PackageId,
                            queryParams: new()
                            {
                                { EditQueryParamForUrl, itemId.ToString(CultureInfo.InvariantCulture) }
                            }));
                    return;
                }

                // Only the first user listed on the database is used to build the viewer
                // configuration.
                var configuration = await DatabaseController.GetViewModeConfiguration(database.PackageId, GroupName, database.Users[0]);
                if (!IsCurrent(version))
                    return;

                // The comparison ignores case; a null or any other method falls through to the
                // POST form submission.
                if (configuration.Method?.Equals("get", StringComparison.OrdinalIgnoreCase) == true)
                    await JS.InnerInvokeVoidAsync("openViewUrl", configuration.GetData, configuration.NewWindow);
                else
                    await JS.InnerInvokeVoidAsync("submitForm", configuration.PostData);
            }
        }
        catch (Exception e)
        {
            if (IsCurrent(version))
                await ErrorHelper.ToastError(JS, e);
        }
        finally
        {
            // A stale call leaves the busy row alone, since the new context already reset it to 0.
            if (IsCurrent(version))
                _itemIdForLoading = 0;
        }
    }

    /// <summary>
    /// Admin-only detach: it asks for confirmation, detaches, reloads the table and then refreshes
    /// the quota. The package id and quota name are captured up front so the refresh targets the
    /// context the click came from.
    /// </summary>
    private async Task DetachItem(int itemId)
    {
        if (_isMutating || !IsAdmin)
            return;

        // Set before the confirmation dialog, so a second click while the dialog is open returns
        // early.
        _isMutating = true;
        var version = _contextVersion;
        var packageId = PackageId;
        var quotaName = Quota;
        try
        {
            var confirmed = await JsHelper.ConfirmYesNo(
                JS,
                DetachMessage ?? Loc["DetachConfirm"],
                iconClass: Icons.Class(IconUi.Unlink));
            // A declined dialog or a context change while the dialog was open ends the call
            // without detaching.
            if (!confirmed || !IsCurrent(version))
                return;

            _itemIdForLoading = itemId;
            await PackageController.DetachPackageItem(itemId);
            if (!IsCurrent(version))
                return;
            // The detached item drops out of this package's list, so the current page is fetched
            // again.
            await ReloadTable();

            // The detach changes the usage count, so the quota is requested again; it is stored
            // only if the context is still current.
            var quota = await PackageQuotasController.GetQuota(packageId, quotaName);
            if (IsCurrent(version))
                _quota = quota;
        }
        catch (Exception e)
        {
            if (IsCurrent(version))
                await ErrorHelper.ToastError(JS, e);
        }
        finally
        {
            if (IsCurrent(version))
                _itemIdForLoading = 0;
            // Cleared even for stale calls, because LoadContextAsync does not reset this flag and
            // it would otherwise keep every action disabled.
            _isMutating = false;
        }
    }

    /// <summary>
    /// Suspends or activates a database after confirmation. The direction comes from the last known
    /// state, and on success the local state is updated without reloading the table.
    /// </summary>
    private async Task ChangeDatabaseState(int itemId)
    {
        if (_isMutating || !IsDatabase)
            return;

        _isMutating = true;
        var version = _contextVersion;
        // Read once before the dialog: suspended means activate, and online or unknown means
        // suspend; the dialog, call, toast and error text all follow this value.
        var activate = IsSuspended(itemId);
        try
        {
            var confirmed = await JsHelper.Confirm(
                JS,
                Loc[activate ? "ActivateDatabaseConfirm" : "SuspendDatabaseConfirm"],
                Loc[activate ? "Activate" : "Suspend"],
                Loc["Cancel"],
                iconClass: Icons.Class(activate ? IconUi.Play : IconUi.Pause));
            if (!confirmed || !IsCurrent(version))
                return;

            _itemIdForLoading = itemId;
            if (activate)
                await DatabaseController.ActivateDatabase(itemId);
            else
                await DatabaseController.SuspendDatabase(itemId);
            if (!IsCurrent(version))
                return;

            // Updating the dictionary is enough for the status cell and the toggle button to
            // re-render with the new state.
            _databaseStates[itemId] = activate ? DatabaseStateUi.Online : DatabaseStateUi.Suspended;
            await JsHelper.ToastSuccess(JS, Loc[activate ? "ActivateDatabaseSuccess" : "SuspendDatabaseSuccess"]);
        }
        catch (Exception e)
        {
            if (IsCurrent(version))
                await ErrorHelper.ToastError(JS, e, Loc[activate ? "ActivateDatabaseError" : "SuspendDatabaseError"]);
        }
        finally
        {
            if (IsCurrent(version))
                _itemIdForLoading = 0;
            // Cleared unconditionally for the same reason as in DetachItem.
            _isMutating = false;
        }
    }

    /// <summary>
    /// Rebuilds the filter with the new Recursive value, which both shows or hides the context
    /// columns and changes what LoadPage requests.
    /// </summary>
    private async Task ShowNestedSpaceItemsChanged(bool isChecked)
    {
        _filter = CreateFilter(isChecked);
        await ReloadTable();
    }

    /// <summary>
    /// Asks the captured table to reload, or completes at once when no table exists yet.
    /// </summary>
    private Task ReloadTable()
        => _table?.Reload(true) ?? Task.CompletedTask;

    /// <summary>
    /// Add URL for the create button, using AddEditControlForUrl when set and AddControlForUrl
    /// otherwise; a serviceId query parameter is added only for a non-zero ServiceId, e.g.
    /// ServiceId 5 gives serviceId=5.
    /// </summary>
    private string GetAddItemUrl()
    {
        var queryParams = ServiceId == 0 ? null : new QueryParams
        {
            { QueryParam.ServiceId, ServiceId.ToString(CultureInfo.InvariantCulture) }
        };
        return UrlInfo.BuildUrl(
            AddEditControlForUrl ?? AddControlForUrl,
            packageId: PackageId,
            queryParams: queryParams);
    }

    /// <summary>
    /// Uses the row's own user and package ids, so with nested items shown each link opens the item
    /// under its owning space; the item id is formatted with the invariant culture.
    /// </summary>
    private string GetEditItemUrl(ServiceItemRow item)
        => UrlInfo.BuildUrl(
            AddEditControlForUrl ?? EditControlForUrl,
            userId: item.UserId,
            packageId: item.PackageId,
            queryParams: new()
            {
                { EditQueryParamForUrl, item.ItemId.ToString(CultureInfo.InvariantCulture) }
            });

    private static string GetSpaceHomeUrl(int packageId)
        => UrlInfo.BuildUrl(Control.SpaceHome_Index, packageId: packageId);

    /// <summary>
    /// Links the Owner column to the owning user's home page (the Home_Index control targeted by user id).
    /// </summary>
    private static string GetUserHomeUrl(int userId)
        => UrlInfo.BuildUrl(Control.Home_Index, userId: userId);

    /// <summary>
    /// Server edit link that carries the server id as the Id query parameter, formatted with the
    /// invariant culture.
    /// </summary>
    private static string GetEditServerUrl(int serverId)
        => UrlInfo.BuildUrl(
            Control.Servers_EditServer,
            queryParams: new()
            {
                { QueryParam.Id, serverId.ToString(CultureInfo.InvariantCulture) }
            });

    /// <summary>
    /// Marks the component disposed and bumps the version so pending loads and actions stop writing
    /// state or showing toasts, then disposes the JavaScript wrapper.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        _disposed = true;
        _contextVersion++;
        await JS.DisposeAsync();
    }

    /// <summary>
    /// Converts the selected rows to their item ids for the parent, and does nothing when no
    /// callback is bound.
    /// </summary>
    private async Task OnSelectedChanged(ServiceItemRow[] items)
    {
        if (OnSelectedItemsChanges.HasDelegate)
            await OnSelectedItemsChanges.InvokeAsync(items.Select(x => x.ItemId).ToArray());
    }

    /// <summary>
    /// Page loader called by the table. It builds the filter from current parameters plus the
    /// current Recursive flag, fetches the page, and for databases fetches states for that page's
    /// ids. A state failure only clears the states; a page failure marks the table failed and
    /// returns an empty page.
    /// </summary>
    private async Task<SimpleTablePagedData<ServiceItemRow>> LoadPage(SimpleTablePagedFilter filter)
    {
        var version = _contextVersion;
        // A fresh filter is built on each call, so parameter changes since the last context load
        // are reflected in the request.
        var itemFilter = CreateFilter(_filter.Recursive);
        _tableLoadFailed = false;
        try
        {
            var page = await PackageController.GetPackageServiceItemsPaged(TableDataHelper.ToDto(filter, itemFilter));
            if (itemFilter.IsDatabase)
            {
                try
                {
                    var itemIds = page.Data.Select(x => x.ItemId).ToArray();
                    // An empty page skips the state request and yields an empty dictionary.
                    var states = itemIds.Length == 0 ? new Dictionary<int, DatabaseStateUi>()
                        : await DatabaseController.GetDatabaseStates(itemFilter.PackageId, itemFilter.GroupName, itemIds);
                    if (IsCurrent(version))
                        _databaseStates = states;
                }
                catch (Exception e)
                {
                    // Rows are still returned after a state failure; with the states cleared they
                    // all show Online.
                    if (IsCurrent(version))
                    {
                        _databaseStates = new Dictionary<int, DatabaseStateUi>();
                        await ErrorHelper.ToastError(JS, e);
                    }
                }
            }
            // Reached after both the page and the optional state fetch, whether or not the state
            // fetch failed.
            return await TableDataHelper.ForSimpleTable(page);
        }
        catch (Exception e)
        {
            if (IsCurrent(version))
            {
                _tableLoadFailed = true;
                await ErrorHelper.ToastError(JS, e);
            }
            // An empty result makes the table show its empty template, which offers a retry
            // because _tableLoadFailed is set.
            return new SimpleTablePagedData<ServiceItemRow>()
            {
                Data = Array.Empty<ServiceItemRow>(),
                Total = 0
            };
        }
    }

    /// <summary>
    /// True only for an explicit Suspended entry; a missing id counts as not suspended.
    /// </summary>
    private bool IsSuspended(int itemId)
        => _databaseStates.TryGetValue(itemId, out var state) && state == DatabaseStateUi.Suspended;
}
