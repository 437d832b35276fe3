/*
 * Blazor page that gathers the Microsoft 365 backup protection units of every policy of the
 * current organization into one filterable table, with counters, policy warnings and bulk actions.
 * OnInitializedAsync applies the query-string filters and reads the organization id and edit
 * permission. It then calls Reload, which fetches the overview, flattens each policy's units into
 * _all and collects name-resolution warnings. The table pulls its rows through LoadFiltered, and
 * each restorable row asks GetRestorePointAsync for its newest restore point. These requests are
 * served from the _restorePoints cache or passed through a BatchLoader to SearchRestorePoints.
 * Activate and remove reload after success, and re-protect reloads once a queued bulk job is no
 * longer active.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Microsoft365.Microsoft365Backup
{
    /// <summary>
    /// Routing requires an authenticated user. Per-control read, edit and delete access is handled
    /// separately by PageContainerExt, the Authorize wrappers and the Access value passed to each
    /// Button.
    /// </summary>
    [Authorize]
    [Layout(typeof(Client.Shared.MainLayout))]
    [Route("/organizations/microsoft-365/backup/items")]
    public class ProtectedItems : ComponentBase
    {
        /// <summary>
        /// Control whose edit permission gates row selection, the Activate buttons and the
        /// re-protect and remove buttons. It is a different control from the one BuildRenderTree
        /// passes for the page itself.
        /// </summary>
        private static readonly Control SettingsControl = Control.SpaceExchangeServer_M365BackupPolicies;
        /// <summary>
        /// Look-back window for restore-point searches, also shown in the note and in the
        /// no-restore-point badge. SearchRestorePoints searches from now minus 30 days up to now,
        /// in UTC.
        /// </summary>
        private const int RestorePointWindowDays = 30;
        /// <summary>
        /// Sentinel key of the "all" entry in both filter dropdowns. LoadFiltered applies no
        /// workload filter while the workload filter equals it.
        /// </summary>
        private const string All = "*";
        /// <summary>
        /// Added as an attribute to every hand-built element so that the page's scoped CSS rules
        /// match this markup.
        /// </summary>
        private const string CssScope = "b-zskwo0b8dm";

        /// <summary>
        /// Auth supplies the current user for the permission check, Menu supplies the selected
        /// organization, JS drives toasts and confirmation dialogs, and BackupProxy carries every
        /// backup call this page makes.
        /// </summary>
        [Inject] private Client.Services.AuthStateProvider Auth { get; set; } = default!;
        [Inject] private MenuSingleton Menu { get; set; } = default!;
        [Inject] private IJSRuntime JS { get; set; } = default!;
        [Inject] private IMicrosoft365BackupController BackupProxy { get; set; } = default!;

        // Optional deep-link filters. The workload and status values are the exact keys of the
        // workload / status dropdown filters.
        [Parameter, SupplyParameterFromQuery(Name = "id")]
        public string? Workload { get; set; }

        [Parameter, SupplyParameterFromQuery(Name = "status")]
        public string? Status { get; set; }

        /// <summary>
        /// Flattened units of all policies from the last Reload, used by the counters and by
        /// LoadFiltered. Reload empties it before each fetch.
        /// </summary>
        private readonly List<M365BackupProtectionUnitUi> _all = new();
        /// <summary>
        /// Localized warnings for policies whose unit names could not be resolved. These are
        /// rebuilt on each Reload.
        /// </summary>
        private readonly List<string> _nameResolutionWarnings = new();

        /// <summary>
        /// True when the user's permission on SettingsControl includes the Edit flag. It decides
        /// whether table rows get checkboxes.
        /// </summary>
        private bool _canEditPolicies;
        /// <summary>
        /// Organization id taken from the menu defaults. While it is null, Reload,
        /// SearchRestorePoints and every action return early.
        /// </summary>
        private int? _orgItemId;
        /// <summary>
        /// _isLoading is true only while Reload fetches. _hasLoaded turns true after the first
        /// Reload and stays true, so the spinner shows before the first load and again during each
        /// later one.
        /// </summary>
        private bool _isLoading;
        private bool _hasLoaded;
        /// <summary>
        /// Null before loading and when no organization is set, and replaced by an error-only
        /// instance when the fetch throws. A null overview, or one with Succeeded false, renders
        /// the load-error alert.
        /// </summary>
        private M365BackupProtectionOverviewUi? _overview;
        /// <summary>
        /// Current filter keys. They always hold one of the keys of WorkloadItems and StatusItems,
        /// or All.
        /// </summary>
        private string _workloadFilter = All;
        private string _statusFilter = All;
        /// <summary>
        /// Captured table instance. Only RefreshTable uses it, to make the table call LoadFiltered
        /// again.
        /// </summary>
        private SimpleTable<M365BackupProtectionUnitUi>? _table;
        /// <summary>
        /// Rows currently checked in the table, as reported by OnSelectedChanged. The Selected*
        /// properties derive each action's list from it.
        /// </summary>
        private M365BackupProtectionUnitUi[] _selected = Array.Empty<M365BackupProtectionUnitUi>();
        /// <summary>
        /// While true, disables the re-protect, remove and Activate buttons. _isRemoving below has
        /// the same effect.
        /// </summary>
        private bool _isReprotecting;
        /// <summary>
        /// Result of the latest policy change or bulk-job status poll, rendered below the table by
        /// RenderLastChange. Reload does not clear it, so the summary stays visible after a data
        /// refresh.
        /// </summary>
        private M365BackupPolicyChangeResultUi? _lastChange;

        /// <summary>
        /// Created lazily by RestorePointLoader on first use and kept for the component's lifetime.
        /// </summary>
        private BatchLoader<string, string, RestorePointCell>? _restorePointLoaderInstance;

        /// <summary>
        /// Restore-point results keyed by unit id, ignoring case. Only successful searches are
        /// stored, so a failed lookup is requested again when its cell is rendered afresh. The
        /// norestorepoint filter reads this cache, and Reload empties it.
        /// </summary>
        private readonly Dictionary<string, RestorePointCell> _restorePoints = new(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Id of the policy whose activation is in progress. While it is non-null, every Activate
        /// button is disabled and only the matching one shows as loading.
        /// </summary>
        private string? _activatingPolicyId;
        /// <summary>
        /// Set for the whole removal run, including the confirmation that follows the click.
        /// </summary>
        private bool _isRemoving;

        /// <summary>
        /// Outcome of one restore-point lookup. Latest is the newest restore point in the window,
        /// or null when there is none. Failed marks a search that errored, and RestorePointContent
        /// checks it before Latest.
        /// </summary>
        private sealed class RestorePointCell
        {
            public string UnitId { get; init; } = string.Empty;
            public DateTime? Latest { get; init; }
            public bool Failed { get; init; }
        }

        /// <summary>
        /// Wraps the page in PageContainerExt with the page's own control and read access, and
        /// hands it RenderContent as the content to show inside.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Client.Shared.FormGroups.PageContainerExt>(0);
            builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_M365BackupProtectedItems);
            builder.AddComponentParameter(2, "Access", AuthAccessType.Read);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)RenderContent);
            builder.CloseComponent();
        }

        /// <summary>
        /// Picks one of three states. A spinner shows until loaded or during a reload, and a
        /// warning alert shows when the overview is missing or failed. Otherwise the counters,
        /// warnings, table and last-change summary are rendered. Because the table leaves the
        /// render tree while loading, a new table instance is built after each Reload.
        /// </summary>
        private void RenderContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "m365-backup-items");
            builder.AddAttribute(2, CssScope);
            if (!_hasLoaded || _isLoading)
            {
                builder.OpenComponent<Spinner>(3);
                builder.AddComponentParameter(4, "DisplayLabel", true);
                builder.CloseComponent();
            }
            else if (_overview == null || !_overview.Succeeded)
            {
                builder.OpenComponent<Alert>(5);
                builder.AddComponentParameter(6, "Style", AlertStyle.Warning);
                builder.AddComponentParameter(7, "ChildContent", (RenderFragment)RenderLoadError);
                builder.CloseComponent();
            }
            else
            {
                // Each region gives its helper its own sequence-number space, so the helpers can
                // number from 0 without clashing with this method.
                builder.OpenRegion(8);
                RenderCounters(builder);
                builder.CloseRegion();

                builder.OpenRegion(9);
                RenderPolicyWarnings(builder);
                builder.CloseRegion();

                builder.OpenRegion(10);
                RenderTable(builder);
                builder.CloseRegion();

                if (_lastChange != null)
                {
                    builder.OpenRegion(11);
                    RenderLastChange(builder, _lastChange);
                    builder.CloseRegion();
                }
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Body of the load-error alert. The paragraph shows the overview's error message, which is
        /// empty when no overview exists because no organization is selected.
        /// </summary>
        private void RenderLoadError(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "mbi-title");
            builder.AddAttribute(2, CssScope);
            builder.AddContent(3, LocalizationHelper.Localize<ProtectedItems>(this, "UnreadableTitle"));
            builder.CloseElement();
            builder.OpenElement(4, "p");
            builder.AddAttribute(5, CssScope);
            builder.AddContent(6, _overview?.ErrorMessage);
            builder.CloseElement();
        }

        /// <summary>
        /// Recomputed from _all on every render. Protected, pending and unprotected come from
        /// IsProtected and IsPending. The error counter counts any unit with an error code or
        /// message, whatever its status, so it overlaps the other three.
        /// </summary>
        private void RenderCounters(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "mbi-counters");
            builder.AddAttribute(2, CssScope);
            RenderCounter(builder, 3, "mbi-counter", _all.Count, "CounterTotal");
            RenderCounter(builder, 4, "mbi-counter mbi-counter--success", _all.Count(u => u.IsProtected), "CounterProtected");
            RenderCounter(builder, 5, "mbi-counter mbi-counter--warning", _all.Count(IsPending), "CounterPending");
            RenderCounter(builder, 6, "mbi-counter mbi-counter--danger", _all.Count(u => !u.IsProtected && !IsPending(u)), "CounterUnprotected");
            RenderCounter(builder, 7, "mbi-counter mbi-counter--danger",
                _all.Count(u => !string.IsNullOrEmpty(u.ErrorCode) || !string.IsNullOrEmpty(u.ErrorMessage)), "CounterErrors");
            builder.CloseElement();
        }

        /// <summary>
        /// Renders one counter tile. The caller's region number keeps each tile's inner sequence
        /// numbers separate from its siblings.
        /// </summary>
        private void RenderCounter(RenderTreeBuilder builder, int region, string cssClass, int value, string labelKey)
        {
            builder.OpenRegion(region);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", cssClass);
            builder.AddAttribute(2, CssScope);
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "mbi-counter-value");
            builder.AddAttribute(5, CssScope);
            builder.AddContent(6, value);
            builder.CloseElement();
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "mbi-counter-label");
            builder.AddAttribute(9, CssScope);
            builder.AddContent(10, LocalizationHelper.Localize<ProtectedItems>(this, labelKey));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Name-resolution warnings come first. After them comes one alert per inactive policy,
        /// each with its own Activate button.
        /// </summary>
        private void RenderPolicyWarnings(RenderTreeBuilder builder)
        {
            foreach (var warning in _nameResolutionWarnings)
            {
                builder.OpenComponent<Alert>(0);
                builder.AddComponentParameter(1, "Style", AlertStyle.Warning);
                builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(b => b.AddContent(0, warning)));
                builder.CloseComponent();
            }

            foreach (var policy in InactivePolicies)
            {
                builder.OpenComponent<Alert>(3);
                builder.AddComponentParameter(4, "Style", AlertStyle.Warning);
                builder.AddComponentParameter(5, "ChildContent", InactivePolicyAlert(policy));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Alert body for one inactive policy. The text names the policy by display name, falling
        /// back to its id. The Activate button sits inside an Authorize wrapper that requires edit
        /// access to SettingsControl.
        /// </summary>
        private RenderFragment InactivePolicyAlert(M365BackupProtectionPolicyUi policy) => builder =>
        {
            builder.OpenElement(0, "p");
            builder.AddAttribute(1, CssScope);
            builder.AddContent(2, LocalizationHelper.LocalizeFormat<ProtectedItems>(this, "InactivePolicyWarning", policy.DisplayName ?? policy.Id ?? string.Empty));
            builder.CloseElement();
            builder.OpenComponent<Client.Shared.Authorize>(3);
            builder.AddComponentParameter(4, "Control", SettingsControl);
            builder.AddComponentParameter(5, "Access", AuthAccessType.Edit);
            builder.AddComponentParameter(6, "SuppressWarning", true);
            builder.AddComponentParameter(7, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(_ => ActivateButton(policy)));
            builder.CloseComponent();
        };

        /// <summary>
        /// Activation is blocked while any policy is activating or a re-protect or removal runs.
        /// The click passes the captured policy to ActivatePolicy.
        /// </summary>
        private RenderFragment ActivateButton(M365BackupProtectionPolicyUi policy) => builder =>
        {
            builder.OpenComponent<Button>(0);
            builder.AddComponentParameter(1, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(2, "Access", AuthAccessType.Edit);
            builder.AddComponentParameter(3, "Disabled", _activatingPolicyId != null || _isReprotecting || _isRemoving);
            builder.AddComponentParameter(4, "IsLoading", _activatingPolicyId == policy.Id);
            builder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(() => ActivatePolicy(policy))));
            builder.AddComponentParameter(6, "ChildContent",
                (RenderFragment)(b => b.AddContent(0, LocalizationHelper.Localize<ProtectedItems>(this, "ActivatePolicy"))));
            builder.CloseComponent();
        };

        /// <summary>
        /// The note states the restore-point window. Rows are selectable only for users who can
        /// edit policies, and only when a row has a unit id or a resource id. Data points at
        /// LoadFiltered, which filters the in-memory list without a server call.
        /// </summary>
        private void RenderTable(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Note>(0);
            builder.AddComponentParameter(1, "Text", LocalizationHelper.LocalizeFormat<ProtectedItems>(this, "RestorePointsNote", RestorePointWindowDays));
            builder.CloseComponent();

            builder.OpenComponent<SimpleTable<M365BackupProtectionUnitUi>>(2);
            builder.AddComponentParameter(3, "ShowInPanel", false);
            builder.AddComponentParameter(4, "Selectable", _canEditPolicies);
            builder.AddComponentParameter(5, "SelectableItem",
                new Func<M365BackupProtectionUnitUi, bool>(u => !string.IsNullOrEmpty(u.Id) || !string.IsNullOrEmpty(u.ResourceId)));
            builder.AddComponentParameter(6, "OnSelectedChanged", EventCallback.Factory.Create<M365BackupProtectionUnitUi[]>(this, OnSelectedChanged));
            builder.AddComponentParameter(7, "Data", new Func<Task<M365BackupProtectionUnitUi[]>>(LoadFiltered));
            builder.AddComponentParameter(8, "ActionsBar", (RenderFragment)RenderActionsBar);
            builder.AddComponentParameter(9, "Columns", (RenderFragment)RenderColumns);
            // Keeps the table instance so that filter changes can ask it to reload its rows.
            builder.AddComponentReferenceCapture(10, value => _table = (SimpleTable<M365BackupProtectionUnitUi>)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Toolbar holding the workload filter, the status filter, the editor-only re-protect and
        /// remove buttons, and a refresh button that runs Reload.
        /// </summary>
        private void RenderActionsBar(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "mbi-actions");
            builder.AddAttribute(2, CssScope);

            builder.OpenRegion(3);
            RenderFilter(builder, WorkloadItems, _workloadFilter, OnWorkloadFilterChanged);
            builder.CloseRegion();
            builder.AddMarkupContent(4, " ");

            builder.OpenRegion(5);
            RenderFilter(builder, StatusItems, _statusFilter, OnStatusFilterChanged);
            builder.CloseRegion();
            builder.AddMarkupContent(6, " ");

            builder.OpenComponent<Client.Shared.Authorize>(7);
            builder.AddComponentParameter(8, "Control", SettingsControl);
            builder.AddComponentParameter(9, "Access", AuthAccessType.Edit);
            builder.AddComponentParameter(10, "SuppressWarning", true);
            builder.AddComponentParameter(11, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(_ => RenderSelectionButtons));
            builder.CloseComponent();
            builder.AddMarkupContent(12, " ");

            builder.OpenComponent<Button>(13);
            builder.AddComponentParameter(14, "Style", ButtonStyle.Link);
            builder.AddComponentParameter(15, "Access", AuthAccessType.Read);
            builder.AddComponentParameter(16, "IconClass", "fas fa-sync");
            builder.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(Reload)));
            builder.AddComponentParameter(18, "ChildContent",
                (RenderFragment)(b => b.AddContent(0, LocalizationHelper.Localize<ProtectedItems>(this, "Refresh"))));
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// Dropdown wiring shared by both filters. The change handler stores the new key and
        /// refreshes the table.
        /// </summary>
        private void RenderFilter(RenderTreeBuilder builder, IReadOnlyList<DropdownSelectorItem<string>> items, string selected, Func<string, Task> changed)
        {
            builder.OpenComponent<DropdownSelector<string>>(0);
            builder.AddComponentParameter(1, "Class", "mbi-filter");
            builder.AddComponentParameter(2, "Items", items);
            builder.AddComponentParameter(3, "SelectedValue", selected);
            builder.AddComponentParameter(4, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, changed));
            builder.CloseComponent();
        }

        /// <summary>
        /// Each button's count and enabled state come from its own derived list, which is
        /// recomputed from _selected on every render. Re-protect and remove disable each other
        /// while either one runs. The remove button carries delete access instead of edit.
        /// </summary>
        private void RenderSelectionButtons(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Button>(0);
            builder.AddComponentParameter(1, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(2, "Access", AuthAccessType.Edit);
            builder.AddComponentParameter(3, "Disabled", SelectedForReprotect.Count == 0 || _isReprotecting || _isRemoving);
            builder.AddComponentParameter(4, "IsLoading", _isReprotecting);
            builder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(ReprotectSelected)));
            builder.AddComponentParameter(6, "ChildContent",
                (RenderFragment)(b => b.AddContent(0, LocalizationHelper.LocalizeFormat<ProtectedItems>(this, "ReprotectSelected", SelectedForReprotect.Count))));
            builder.CloseComponent();
            builder.AddMarkupContent(7, " ");

            builder.OpenComponent<Button>(8);
            builder.AddComponentParameter(9, "Style", ButtonStyle.Danger);
            builder.AddComponentParameter(10, "Access", AuthAccessType.Delete);
            builder.AddComponentParameter(11, "Disabled", SelectedForRemoval.Count == 0 || _isReprotecting || _isRemoving);
            builder.AddComponentParameter(12, "IsLoading", _isRemoving);
            builder.AddComponentParameter(13, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(RemoveSelected)));
            builder.AddComponentParameter(14, "ChildContent",
                (RenderFragment)(b => b.AddContent(0, LocalizationHelper.LocalizeFormat<ProtectedItems>(this, "RemoveSelected", SelectedForRemoval.Count))));
            builder.CloseComponent();
        }

        /// <summary>
        /// Nine columns in a fixed order. Only Name and Address pass a field expression and the
        /// searchable flag, and Address is also passed Visible false. The remaining columns supply
        /// a cell fragment only.
        /// </summary>
        private void RenderColumns(RenderTreeBuilder builder)
        {
            AddColumn(builder, 0, "ColName", NameCell, u => u.DisplayName, searchable: true);
            AddColumn(builder, 1, "ColAddress", null, u => u.Address, searchable: true, hidden: true);
            AddColumn(builder, 2, "ColWorkload", unit => TextCell(WorkloadLabel(unit.Workload)));
            AddColumn(builder, 3, "ColStatus", StatusCell);
            AddColumn(builder, 4, "ColPolicy", unit => TextCell(PolicyName(unit.PolicyId)));
            AddColumn(builder, 5, "ColSource", unit => TextCell(SourceLabel(unit.ProtectionSources)));
            AddColumn(builder, 6, "ColLastRestorePoint", LastRestorePointCell);
            AddColumn(builder, 7, "ColError", ErrorCell);
            AddColumn(builder, 8, "ColAdded", unit => TextCell(FormatDate(unit.CreatedDateTime)));
        }

        /// <summary>
        /// Adds one SimpleColumn. Optional parameters are emitted only when set, each under a fixed
        /// sequence number, so renders diff consistently when some are absent. A null cell leaves
        /// ChildContent unset.
        /// </summary>
        private void AddColumn(RenderTreeBuilder builder, int region, string titleKey,
            RenderFragment<M365BackupProtectionUnitUi>? cell,
            Expression<Func<M365BackupProtectionUnitUi, object>>? field = null,
            bool searchable = false, bool hidden = false)
        {
            builder.OpenRegion(region);
            builder.OpenComponent<SimpleColumn<M365BackupProtectionUnitUi>>(0);
            if (field != null)
            {
                builder.AddComponentParameter(1, "For", field);
            }
            if (searchable)
            {
                builder.AddComponentParameter(2, "Searchable", true);
            }
            if (hidden)
            {
                builder.AddComponentParameter(3, "Visible", false);
            }
            builder.AddComponentParameter(4, "Title", LocalizationHelper.Localize<ProtectedItems>(this, titleKey));
            if (cell != null)
            {
                builder.AddComponentParameter(5, "ChildContent", cell);
            }
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Plain text cell carrying the scope attribute, used for the workload, policy, source and
        /// added-date columns.
        /// </summary>
        private static RenderFragment TextCell(string text) => builder =>
        {
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, CssScope);
            builder.AddContent(2, text);
            builder.CloseElement();
        };

        /// <summary>
        /// The name falls back to Label and then to Id when DisplayName is null. The address
        /// appears as a muted second line only when present and different from the display name.
        /// For example, a mailbox whose display name equals its address shows a single line.
        /// </summary>
        private RenderFragment NameCell(M365BackupProtectionUnitUi unit) => builder =>
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, CssScope);
            builder.AddContent(2, unit.DisplayName ?? unit.Label ?? unit.Id);
            builder.CloseElement();
            if (!string.IsNullOrEmpty(unit.Address) && unit.Address != unit.DisplayName)
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "mbi-muted");
                builder.AddAttribute(5, CssScope);
                builder.AddContent(6, unit.Address);
                builder.CloseElement();
            }
        };

        /// <summary>
        /// The badge colour comes from StatusClass and its text from StatusLabel.
        /// </summary>
        private RenderFragment StatusCell(M365BackupProtectionUnitUi unit) => builder =>
        {
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", "mbi-badge " + StatusClass(unit));
            builder.AddAttribute(2, CssScope);
            builder.AddContent(3, StatusLabel(unit));
            builder.CloseElement();
        };

        /// <summary>
        /// Units that are not restorable, or that lack an id, show a dash and never start a search.
        /// Otherwise SimpleAsyncArea asks GetRestorePointAsync for the value, ignoring the
        /// cancellation token it provides.
        /// </summary>
        private RenderFragment LastRestorePointCell(M365BackupProtectionUnitUi unit) => builder =>
        {
            if (!unit.IsRestorable || string.IsNullOrEmpty(unit.Id))
            {
                builder.AddMarkupContent(0, $"<span class=\"mbi-muted\" {CssScope}>-</span>");
                return;
            }

            builder.OpenComponent<SimpleAsyncArea<RestorePointCell>>(1);
            builder.AddComponentParameter(2, "Data", new Func<CancellationToken, Task<RestorePointCell>>(_ => GetRestorePointAsync(unit.Id)));
            builder.AddComponentParameter(3, "LimitConcurrency", false);
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment<RestorePointCell>)RestorePointContent);
            builder.CloseComponent();
        };

        /// <summary>
        /// There are three outcomes. Failure text shows when the result is null or marked failed.
        /// Otherwise the local time of the newest restore point shows, or, when the search found
        /// none, a danger badge naming the 30-day window.
        /// </summary>
        private RenderFragment RestorePointContent(RestorePointCell rp) => builder =>
        {
            if (rp == null || rp.Failed)
            {
                builder.OpenElement(0, "span");
                builder.AddAttribute(1, "class", "mbi-danger");
                builder.AddAttribute(2, CssScope);
                builder.AddContent(3, LocalizationHelper.Localize<ProtectedItems>(this, "RestorePointCheckFailed"));
                builder.CloseElement();
                return;
            }

            if (rp.Latest.HasValue)
            {
                builder.OpenElement(4, "span");
                builder.AddAttribute(5, CssScope);
                builder.AddContent(6, FormatDate(rp.Latest));
                builder.CloseElement();
                return;
            }

            builder.OpenElement(7, "span");
            builder.AddAttribute(8, "class", "mbi-badge mbi-badge--danger");
            builder.AddAttribute(9, CssScope);
            builder.AddContent(10, LocalizationHelper.LocalizeFormat<ProtectedItems>(this, "NoRestorePointInDays", RestorePointWindowDays));
            builder.CloseElement();
        };

        /// <summary>
        /// Renders nothing when there is neither an error code nor a message. Otherwise it shows
        /// the code in red with the message beneath, and either part may be empty.
        /// </summary>
        private static RenderFragment ErrorCell(M365BackupProtectionUnitUi unit) => builder =>
        {
            if (string.IsNullOrEmpty(unit.ErrorCode) && string.IsNullOrEmpty(unit.ErrorMessage))
            {
                return;
            }

            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", "mbi-danger");
            builder.AddAttribute(2, CssScope);
            builder.AddContent(3, unit.ErrorCode);
            builder.CloseElement();
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "mbi-muted");
            builder.AddAttribute(6, CssScope);
            builder.AddContent(7, unit.ErrorMessage);
            builder.CloseElement();
        };

        /// <summary>
        /// Summarises _lastChange. A failed call gets a danger alert, and a queued bulk job gets an
        /// info alert with the job id and status. Otherwise an alert shows the succeeded and failed
        /// counts, as a warning if any unit failed and as success if none did. Each failed per-unit
        /// change is then listed as resource id, error code and message.
        /// </summary>
        private void RenderLastChange(RenderTreeBuilder builder, M365BackupPolicyChangeResultUi change)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "mbi-result");
            builder.AddAttribute(2, CssScope);
            builder.OpenElement(3, "h5");
            builder.AddAttribute(4, CssScope);
            builder.AddContent(5, LocalizationHelper.Localize<ProtectedItems>(this, "LastActionHeading"));
            builder.CloseElement();

            if (!change.Succeeded)
            {
                builder.OpenComponent<Alert>(6);
                builder.AddComponentParameter(7, "Style", AlertStyle.Danger);
                builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(b => b.AddContent(0, change.ErrorMessage)));
                builder.CloseComponent();
            }
            else if (!string.IsNullOrEmpty(change.BulkAdditionJobId))
            {
                builder.OpenComponent<Alert>(9);
                builder.AddComponentParameter(10, "Style", AlertStyle.Info);
                builder.AddComponentParameter(11, "ChildContent", (RenderFragment)(b => b.AddContent(0,
                    LocalizationHelper.LocalizeFormat<ProtectedItems>(this, "BulkJobQueued", change.BulkAdditionJobId, change.BulkAdditionJobStatus))));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<Alert>(12);
                builder.AddComponentParameter(13, "Style", change.FailedUnitCount > 0 ? AlertStyle.Warning : AlertStyle.Success);
                builder.AddComponentParameter(14, "ChildContent", (RenderFragment)(b => b.AddContent(0,
                    LocalizationHelper.LocalizeFormat<ProtectedItems>(this, "ChangeApplied", change.SucceededUnitCount, change.FailedUnitCount))));
                builder.CloseComponent();
            }

            foreach (var failed in change.UnitChanges.Where(c => !c.Succeeded))
            {
                builder.OpenElement(15, "div");
                builder.AddAttribute(16, "class", "mbi-danger");
                builder.AddAttribute(17, CssScope);
                builder.AddContent(18, failed.ResourceId);
                builder.AddContent(19, ": ");
                builder.AddContent(20, failed.ErrorCode);
                builder.AddContent(21, " ");
                builder.AddContent(22, failed.ErrorMessage);
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Order matters: the filters are validated first, and the organization id and permission
        /// must be known before Reload can fetch. Reload leaves _hasLoaded true even when no
        /// organization is set, so the page always leaves the spinner state.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // Deep-links may only pre-select a known filter value; anything else keeps "All".
            if (!string.IsNullOrEmpty(Workload) && WorkloadItems.Any(w => w.Key == Workload))
            {
                _workloadFilter = Workload;
            }
            if (!string.IsNullOrEmpty(Status) && StatusItems.Any(s => s.Key == Status))
            {
                _statusFilter = Status;
            }

            // The awaited menu defaults give the selected organization. A null OrgId makes Reload
            // skip fetching.
            _orgItemId = (await Menu.Defaults.Value).OrgId;

            var user = await Auth.GetCurrentUser();
            // Any permission containing the Edit flag enables row selection. A user without it
            // gets a table without checkboxes.
            _canEditPolicies = AuthHelper.GetPermission(user, SettingsControl).HasFlag(Dto.Auth.RoleAccessTypeUi.Edit);

            await Reload();
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Clears units, warnings, selection and the restore-point cache, then re-renders before
        /// fetching, so the spinner appears and stale rows vanish. On success, each policy's units
        /// are appended to _all, and a localized warning is added for each policy that has a
        /// name-resolution message. Any exception, including the one for a policy without a unit
        /// list, replaces _overview with an error-only instance.
        /// </summary>
        private async Task Reload()
        {
            // Without an organization there is nothing to fetch. Marking the page loaded moves it
            // from the spinner to the load-error alert.
            if (_orgItemId == null)
            {
                _hasLoaded = true;
                return;
            }

            _isLoading = true;
            _all.Clear();
            _nameResolutionWarnings.Clear();
            _selected = Array.Empty<M365BackupProtectionUnitUi>();
            _restorePoints.Clear();
            StateHasChanged();

            try
            {
                _overview = await BackupProxy.GetM365BackupProtectionOverviewWithUnits((int)_orgItemId);
                // RenderContent shows a failed overview as an error, and _all stays empty in that
                // case.
                if (!_overview.Succeeded)
                {
                    return;
                }

                foreach (var policy in _overview.Policies)
                {
                    // A policy whose Units is null aborts the whole load through the catch below.
                    // Units already added from earlier policies are not shown, because the
                    // overview then becomes an error.
                    _all.AddRange(policy.Units
                        ?? throw new InvalidOperationException($"No unit list was returned for policy {policy.Id}."));
                    if (!string.IsNullOrEmpty(policy.UnitNameResolutionMessage))
                    {
                        _nameResolutionWarnings.Add(
                            LocalizationHelper.LocalizeFormat<ProtectedItems>(this, "PolicyUnitNamesUnreadable", policy.DisplayName ?? policy.Id ?? string.Empty, policy.UnitNameResolutionMessage));
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception message is kept as the overview's ErrorMessage for
                // RenderLoadError.
                _overview = new M365BackupProtectionOverviewUi { ErrorMessage = ex.Message };
            }
            finally
            {
                // Also runs after the early return for a failed overview, so loading always ends.
                _isLoading = false;
                _hasLoaded = true;
            }
        }

        /// <summary>
        /// Rebuilt and relocalized on every access. The keys must match the Workload values
        /// compared in LoadFiltered and WorkloadLabel. The deep-link check in OnInitializedAsync
        /// accepts only these keys.
        /// </summary>
        private DropdownSelectorItem<string>[] WorkloadItems =>
        [
            new(All, LocalizationHelper.Localize<ProtectedItems>(this, "FilterAllWorkloads")),
            new("Exchange", LocalizationHelper.Localize<ProtectedItems>(this, "WorkloadExchange")),
            new("OneDriveForBusiness", LocalizationHelper.Localize<ProtectedItems>(this, "WorkloadOneDrive")),
            new("SharePoint", LocalizationHelper.Localize<ProtectedItems>(this, "WorkloadSharePoint")),
        ];

        /// <summary>
        /// These keys are filter categories, not raw unit statuses. "error" and "norestorepoint"
        /// are derived conditions, and LoadFiltered maps each key to its predicate.
        /// </summary>
        private DropdownSelectorItem<string>[] StatusItems =>
        [
            new(All, LocalizationHelper.Localize<ProtectedItems>(this, "FilterAllStatuses")),
            new("protected", LocalizationHelper.Localize<ProtectedItems>(this, "StatusProtected")),
            new("pending", LocalizationHelper.Localize<ProtectedItems>(this, "StatusPending")),
            new("unprotected", LocalizationHelper.Localize<ProtectedItems>(this, "StatusUnprotected")),
            new("error", LocalizationHelper.Localize<ProtectedItems>(this, "StatusError")),
            new("norestorepoint", LocalizationHelper.Localize<ProtectedItems>(this, "StatusNoRestorePoint")),
        ];

        /// <summary>
        /// Filters _all in memory, first by workload using case-insensitive equality, then by
        /// status category. Unprotected units sort first, then rows order by workload and display
        /// name. For example, an unprotected SharePoint site sorts above a protected Exchange
        /// mailbox. The result is wrapped in a completed task to fit the table's asynchronous Data
        /// signature.
        /// </summary>
        private Task<M365BackupProtectionUnitUi[]> LoadFiltered()
        {
            IEnumerable<M365BackupProtectionUnitUi> query = _all;

            if (_workloadFilter != All)
            {
                query = query.Where(u => string.Equals(u.Workload, _workloadFilter, StringComparison.OrdinalIgnoreCase));
            }

            // The norestorepoint case keeps only protected units whose lookup is already cached
            // with no restore point. Rows whose cells have not loaded yet, or whose search failed,
            // are left out. An unknown key falls through to no status filtering.
            query = _statusFilter switch
            {
                "protected" => query.Where(u => u.IsProtected),
                "pending" => query.Where(IsPending),
                "unprotected" => query.Where(u => !u.IsProtected && !IsPending(u)),
                "error" => query.Where(u => !string.IsNullOrEmpty(u.ErrorCode) || !string.IsNullOrEmpty(u.ErrorMessage)),
                "norestorepoint" => query.Where(u => u.IsProtected && u.Id != null && _restorePoints.TryGetValue(u.Id, out var rp) && rp.Latest == null),
                _ => query,
            };

            return Task.FromResult(query
                .OrderBy(u => u.IsProtected ? 1 : 0)
                .ThenBy(u => u.Workload)
                .ThenBy(u => u.DisplayName)
                .ToArray());
        }

        /// <summary>
        /// A null selection resets the filter to All, and the table then asks LoadFiltered for its
        /// rows again. OnStatusFilterChanged works the same way.
        /// </summary>
        private async Task OnWorkloadFilterChanged(string value)
        {
            _workloadFilter = value ?? All;
            await RefreshTable();
        }

        private async Task OnStatusFilterChanged(string value)
        {
            _statusFilter = value ?? All;
            await RefreshTable();
        }

        /// <summary>
        /// Does nothing until the table reference has been captured.
        /// </summary>
        private Task RefreshTable() => _table?.Reload(true) ?? Task.CompletedTask;

        /// <summary>
        /// The loader is given the request-key selector, UnitId as the key of each returned cell so
        /// results can be matched to requests, and SearchRestorePoints as the call that takes an
        /// array of unit ids.
        /// </summary>
        private BatchLoader<string, string, RestorePointCell> RestorePointLoader =>
            _restorePointLoaderInstance ??= new(id => id, cell => cell.UnitId, SearchRestorePoints);

        /// <summary>
        /// Serves a cached cell without a server call. Otherwise it defers to the batch loader, and
        /// SearchRestorePoints caches the result when the search succeeds.
        /// </summary>
        private Task<RestorePointCell> GetRestorePointAsync(string unitId)
        {
            return _restorePoints.TryGetValue(unitId, out var cached)
                ? Task.FromResult(cached)
                : RestorePointLoader.LoadAsync(unitId);
        }

        /// <summary>
        /// Searches restore points of the given units over the last 30 days with the "latest" mode
        /// string, then reduces them to the newest time per unit. Ids with no restore point get a
        /// cell whose Latest is null. A failed result or an exception shows an error toast and
        /// returns uncached Failed cells for every id. Without an organization it returns no cells
        /// at all.
        /// </summary>
        private async Task<RestorePointCell[]> SearchRestorePoints(string[] unitIds, CancellationToken cancellationToken)
        {
            if (_orgItemId == null)
            {
                return Array.Empty<RestorePointCell>();
            }

            try
            {
                var to = DateTime.UtcNow;
                var from = to.AddDays(-RestorePointWindowDays);
                var result = await BackupProxy.SearchM365BackupRestorePoints((int)_orgItemId, unitIds, from, to, "latest");
                if (!result.Succeeded)
                {
                    await JsHelper.ToastError(JS,
                        result.ErrorMessage ?? LocalizationHelper.Localize<ProtectedItems>(this, "RestorePointCheckFailed"), null, 5000);
                    return unitIds.Select(id => new RestorePointCell { UnitId = id, Failed = true }).ToArray();
                }

                // Keeps the greatest ProtectionDateTime per unit id, ignoring case. For example,
                // points at 08:00 and 14:00 for one unit leave 14:00. Points without a unit id are
                // skipped.
                var latest = new Dictionary<string, DateTime?>(StringComparer.OrdinalIgnoreCase);
                foreach (var point in result.RestorePoints)
                {
                    if (string.IsNullOrEmpty(point.ProtectionUnitId))
                    {
                        continue;
                    }
                    if (!latest.TryGetValue(point.ProtectionUnitId, out var current) || point.ProtectionDateTime > current)
                    {
                        latest[point.ProtectionUnitId] = point.ProtectionDateTime;
                    }
                }

                // Builds one cell per requested id. GetValueOrDefault yields null for an id
                // without any restore point, which RestorePointContent shows as the
                // no-restore-point badge.
                var cells = unitIds.Select(id => new RestorePointCell
                {
                    UnitId = id,
                    Latest = latest.GetValueOrDefault(id),
                }).ToArray();

                // Only successful results reach the cache, where later renders and the
                // norestorepoint filter reuse them.
                foreach (var cell in cells)
                {
                    _restorePoints[cell.UnitId] = cell;
                }
                return cells;
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex, null, 5000);
                return unitIds.Select(id => new RestorePointCell { UnitId = id, Failed = true }).ToArray();
            }
        }

        /// <summary>
        /// Only stores the selection. The EventCallback created with this component as receiver
        /// re-renders afterwards, which updates the button counts.
        /// </summary>
        private void OnSelectedChanged(M365BackupProtectionUnitUi[] selected)
        {
            _selected = selected;
        }

        /// <summary>
        /// Base list for both actions. It keeps only units that belong to a policy, because every
        /// change is sent per policy.
        /// </summary>
        private List<M365BackupProtectionUnitUi> SelectedUnits => _selected
            .Where(u => !string.IsNullOrEmpty(u.PolicyId))
            .ToList();

        /// <summary>
        /// Re-protect candidates need a status of exactly "unprotected" (ignoring case), a resource
        /// id to protect, and a policy that is neither inactive nor updating. Units counted as
        /// unprotected for another reason, such as an unknown status, do not qualify.
        /// </summary>
        private List<M365BackupProtectionUnitUi> SelectedForReprotect => SelectedUnits
            .Where(u => string.Equals(u.Status, "unprotected", StringComparison.OrdinalIgnoreCase)
                && !string.IsNullOrEmpty(u.ResourceId)
                && !IsPolicyInactive(u.PolicyId)
                && !IsPolicyUpdating(u.PolicyId))
            .ToList();

        /// <summary>
        /// Returns false when no overview is loaded or the policy is not found.
        /// </summary>
        private bool IsPolicyUpdating(string? policyId) =>
            _overview?.Policies.Any(p => p.Id == policyId && p.IsUpdating) == true;

        /// <summary>
        /// Lists only inactive policies that have both an id and a workload, since ActivatePolicy
        /// needs both.
        /// </summary>
        private IEnumerable<M365BackupProtectionPolicyUi> InactivePolicies =>
            _overview?.Policies.Where(p => p.IsInactive && p.Id != null && p.Workload != null) ?? Enumerable.Empty<M365BackupProtectionPolicyUi>();

        private bool IsPolicyInactive(string? policyId) =>
            InactivePolicies.Any(p => p.Id == policyId);

        /// <summary>
        /// Sets the activating id for button state and asks the server to activate the policy. On
        /// success it shows a warning toast with the returned status and reloads the data. A
        /// failure shows an error toast and leaves the data as it was, and the id is cleared in
        /// every case.
        /// </summary>
        private async Task ActivatePolicy(M365BackupProtectionPolicyUi policy)
        {
            if (_orgItemId == null || policy.Id == null || policy.Workload == null)
            {
                return;
            }

            _activatingPolicyId = policy.Id;
            try
            {
                var result = await BackupProxy.ActivateM365BackupPolicy((int)_orgItemId, policy.Workload, policy.Id);
                if (!result.Succeeded)
                {
                    await JsHelper.ToastError(JS,
                        result.ErrorMessage ?? LocalizationHelper.Localize<ProtectedItems>(this, "ActivateFailed"), null, 5000);
                    return;
                }

                await JsHelper.ToastWarning(JS,
                    LocalizationHelper.LocalizeFormat<ProtectedItems>(this, "ActivateQueued", policy.DisplayName ?? policy.Id, result.Status ?? string.Empty), null, 5000);
                await Reload();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex, null, 5000);
            }
            finally
            {
                _activatingPolicyId = null;
            }
        }

        /// <summary>
        /// Removal needs only a unit id, so units that cannot be re-protected can still be removed.
        /// </summary>
        private List<M365BackupProtectionUnitUi> SelectedForRemoval => SelectedUnits
            .Where(u => !string.IsNullOrEmpty(u.Id))
            .ToList();

        /// <summary>
        /// After confirmation, sends one removal request per workload and policy pair, with no
        /// additions and the distinct unit ids to remove. The first failed request shows an error
        /// toast and stops, so later groups are not sent and the data is not reloaded. After all
        /// groups succeed, _lastChange holds only the last group's result, so the toast reflects
        /// that group's counts before the reload.
        /// </summary>
        private async Task RemoveSelected()
        {
            if (_orgItemId == null)
            {
                return;
            }

            var chosen = SelectedForRemoval;
            if (chosen.Count == 0)
            {
                return;
            }

            if (!await JsHelper.ConfirmYesNo(JS,
                LocalizationHelper.LocalizeFormat<ProtectedItems>(this, "ConfirmRemove", chosen.Count)))
            {
                return;
            }

            // Re-renders now so the buttons disable and show loading while the requests are
            // awaited.
            _isRemoving = true;
            StateHasChanged();

            try
            {
                // Units are addressed through their own policy; remove them policy by policy.
                foreach (var group in chosen.GroupBy(u => (u.Workload, u.PolicyId)))
                {
                    var result = await BackupProxy.UpdateM365BackupPolicyUnits(
                        (int)_orgItemId, group.Key.Workload ?? string.Empty, group.Key.PolicyId ?? string.Empty,
                        Array.Empty<string>(),
                        group.Select(u => u.Id).Distinct().ToArray());

                    _lastChange = result;
                    if (!_lastChange.Succeeded)
                    {
                        await JsHelper.ToastError(JS,
                            _lastChange.ErrorMessage ?? LocalizationHelper.Localize<ProtectedItems>(this, "RemoveFailed"), null, 5000);
                        return;
                    }
                }

                if (_lastChange?.FailedUnitCount > 0)
                {
                    await JsHelper.ToastWarning(JS,
                        LocalizationHelper.LocalizeFormat<ProtectedItems>(this, "ChangeApplied", _lastChange.SucceededUnitCount, _lastChange.FailedUnitCount), null, 5000);
                }
                else
                {
                    await JsHelper.ToastSuccess(JS,
                        LocalizationHelper.LocalizeFormat<ProtectedItems>(this, "RemoveDone", chosen.Count), null, 5000);
                }

                await Reload();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex, null, 5000);
            }
            finally
            {
                _isRemoving = false;
            }
        }

        /// <summary>
        /// Works like RemoveSelected but calls bulk-protect per workload and policy group, with the
        /// distinct resource ids and the policy's display name. On full success it clears the
        /// selection and follows any queued bulk job. _isReprotecting stays true until that polling
        /// ends, so the action buttons stay disabled throughout.
        /// </summary>
        private async Task ReprotectSelected()
        {
            if (_orgItemId == null)
            {
                return;
            }

            var chosen = SelectedForReprotect;
            if (chosen.Count == 0)
            {
                return;
            }

            if (!await JsHelper.ConfirmYesNo(JS,
                LocalizationHelper.LocalizeFormat<ProtectedItems>(this, "ConfirmReprotect", chosen.Count)))
            {
                return;
            }

            _isReprotecting = true;
            StateHasChanged();

            try
            {
                // Each unit is addressed through its own policy, so re-protect per policy.
                foreach (var group in chosen.GroupBy(u => (u.Workload, u.PolicyId)))
                {
                    // The display name is taken from the loaded overview and sent as empty when
                    // the policy is not found there.
                    var policy = _overview?.Policies.FirstOrDefault(p => p.Id == group.Key.PolicyId);
                    var result = await BackupProxy.BulkProtectM365BackupUnits(
                        (int)_orgItemId, group.Key.Workload ?? string.Empty, group.Key.PolicyId ?? string.Empty,
                        policy?.DisplayName ?? string.Empty,
                        group.Select(u => u.ResourceId).Distinct().ToArray());

                    _lastChange = result;
                    if (!_lastChange.Succeeded)
                    {
                        await JsHelper.ToastError(JS,
                            _lastChange.ErrorMessage ?? LocalizationHelper.Localize<ProtectedItems>(this, "ReprotectFailed"), null, 5000);
                        return;
                    }
                }

                await JsHelper.ToastSuccess(JS,
                    LocalizationHelper.LocalizeFormat<ProtectedItems>(this, "ReprotectQueued", chosen.Count), null, 5000);
                // Clears this component's selection list, so the button counts drop to zero on the
                // next render.
                _selected = Array.Empty<M365BackupProtectionUnitUi>();

                // If the change was queued as a bulk job, poll its status briefly so the
                // operator sees it progress.
                await FollowBulkJob();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex, null, 5000);
            }
            finally
            {
                _isReprotecting = false;
            }
        }

        /// <summary>
        /// Polls the job named by the last change, which comes from the last policy group. It
        /// checks at most 12 times, 10 seconds apart (about two minutes), and stops early once the
        /// status is not "active" or a status call throws. Each poll replaces _lastChange and
        /// re-renders. Reload runs only once the job is no longer active, so a still-active job
        /// after the last attempt, or a change without a bulk job, leaves the data as it was.
        /// </summary>
        private async Task FollowBulkJob()
        {
            if (_orgItemId == null || _lastChange?.BulkAdditionJobId == null || _lastChange.Workload == null || _lastChange.PolicyId == null)
            {
                return;
            }

            var workload = _lastChange.Workload;
            var policyId = _lastChange.PolicyId;
            var jobId = _lastChange.BulkAdditionJobId;

            for (var attempt = 0; attempt < 12; attempt++)
            {
                // Checked before each wait, so a job that has already finished skips straight to
                // the reload.
                if (!string.Equals(_lastChange?.BulkAdditionJobStatus, "active", StringComparison.OrdinalIgnoreCase))
                {
                    break;
                }

                await Task.Delay(TimeSpan.FromSeconds(10));
                try
                {
                    _lastChange = await BackupProxy.GetM365BackupBulkJobStatus((int)_orgItemId, workload, policyId, jobId);
                    StateHasChanged();
                }
                catch
                {
                    break;
                }
            }

            // Once the job has finished, refresh the protection picture so statuses reflect it.
            if (!string.Equals(_lastChange?.BulkAdditionJobStatus, "active", StringComparison.OrdinalIgnoreCase))
            {
                await Reload();
            }
        }

        /// <summary>
        /// Pending means one of the three requested states, compared after lowering the case. A
        /// null status is not pending.
        /// </summary>
        private static bool IsPending(M365BackupProtectionUnitUi u)
        {
            var status = (u.Status ?? string.Empty).ToLowerInvariant();
            return status is "protectrequested"
                or "unprotectrequested"
                or "removerequested";
        }

        /// <summary>
        /// Known statuses map to localized labels, and an empty or null status reads as unknown.
        /// Any other status is shown as its lowercased raw value.
        /// </summary>
        private string StatusLabel(M365BackupProtectionUnitUi u)
        {
            var status = (u.Status ?? string.Empty).ToLowerInvariant();
            return status switch
            {
                "protected" => LocalizationHelper.Localize<ProtectedItems>(this, "StatusProtected"),
                "protectrequested" => LocalizationHelper.Localize<ProtectedItems>(this, "StatusProtectRequested"),
                "unprotectrequested" => LocalizationHelper.Localize<ProtectedItems>(this, "StatusUnprotectRequested"),
                "removerequested" => LocalizationHelper.Localize<ProtectedItems>(this, "StatusRemoveRequested"),
                "unprotected" => LocalizationHelper.Localize<ProtectedItems>(this, "StatusUnprotected"),
                "" => LocalizationHelper.Localize<ProtectedItems>(this, "StatusUnknown"),
                _ => status,
            };
        }

        /// <summary>
        /// An error code makes the badge red even for a protected unit, but an error message alone
        /// does not. Otherwise the badge is green for protected, amber for pending and red for the
        /// rest.
        /// </summary>
        private static string StatusClass(M365BackupProtectionUnitUi u)
        {
            if (!string.IsNullOrEmpty(u.ErrorCode))
            {
                return "mbi-badge--danger";
            }
            if (u.IsProtected)
            {
                return "mbi-badge--success";
            }
            return IsPending(u) ? "mbi-badge--warning" : "mbi-badge--danger";
        }

        /// <summary>
        /// Reads the lowercased sources string by substring. Containing both "policy" and "rule"
        /// gives the combined label, "rule" alone gives the rule label and "policy" alone gives the
        /// manual label. Empty or "none" gives the none label, and anything else is shown
        /// lowercased as it is.
        /// </summary>
        private string SourceLabel(string? sources)
        {
            var value = (sources ?? string.Empty).ToLowerInvariant();
            if (string.IsNullOrEmpty(value) || value == "none")
            {
                return LocalizationHelper.Localize<ProtectedItems>(this, "SourceNone");
            }
            if (value.Contains("policy") && value.Contains("rule"))
            {
                return LocalizationHelper.Localize<ProtectedItems>(this, "SourceBoth");
            }
            if (value.Contains("rule"))
            {
                return LocalizationHelper.Localize<ProtectedItems>(this, "SourceRule");
            }
            if (value.Contains("policy"))
            {
                return LocalizationHelper.Localize<ProtectedItems>(this, "SourceManual");
            }
            return value;
        }

        /// <summary>
        /// Falls back to the raw policy id, then to an empty string, when the policy is not in the
        /// loaded overview.
        /// </summary>
        private string PolicyName(string? policyId)
        {
            var policy = _overview?.Policies.FirstOrDefault(p => p.Id == policyId);
            return policy?.DisplayName ?? policyId ?? string.Empty;
        }

        /// <summary>
        /// Matches workload values case-sensitively, unlike the case-insensitive workload filter.
        /// Unknown values are shown raw, and null becomes empty.
        /// </summary>
        private string WorkloadLabel(string? workload) => workload switch
        {
            "Exchange" => LocalizationHelper.Localize<ProtectedItems>(this, "WorkloadExchange"),
            "OneDriveForBusiness" => LocalizationHelper.Localize<ProtectedItems>(this, "WorkloadOneDrive"),
            "SharePoint" => LocalizationHelper.Localize<ProtectedItems>(this, "WorkloadSharePoint"),
            _ => workload ?? string.Empty,
        };

        /// <summary>
        /// Returns a dash for null. Otherwise the value is converted to local time and formatted
        /// with the current culture's short date and time pattern. ToLocalTime treats a value of
        /// unspecified kind as UTC.
        /// </summary>
        private static string FormatDate(DateTime? value)
        {
            return value == null ? "-" : value.Value.ToLocalTime().ToString("g");
        }
    }
}
