/*
 * Edits the MX host list of an email route as a Blazor component with a text box and add button, a
 * searchable dropdown and a spam-experts checkbox. Three lists feed it: the route's selected
 * hosts, a pool of connector hosts the parent pushes in through ConnectorsLoaded, and hosts the
 * user types in. A fourth array caches the hosts fetched for the package while spam experts is on.
 * Changes go through Reload or the selection handler, which rebuild the dropdown items and write
 * the selection back into EmailRouteModel.MxHosts as a comma list. The parent can read the
 * selection at any time with GetSelectedHosts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.EmailRoutes.Components;

/// <summary>
/// MX hosts editor for email routes.
///
/// ConnectorsLoaded(List&lt;string&gt; hosts):
///   - Indexed hosts (from connector.MxHosts) land ONLY in _connectorHosts.
///   - _selectedHosts starts from the route's own MxHosts (persisted selection).
///   - This ensures "Available" shows all connector hosts and "Selected" shows only what was persisted.
///
/// Add manually:
///   - Host is added to _manuallyAddedHosts (dropdown options) and also to _selectedHosts.
///   - It stays in the dropdown options, also after a connector reload.
///
/// OnSelectedHostsChanged:
///   - Saves user's choice; Reload() uses it after a connector fetch.
///
/// Reload:
///   - Pre-loads Spam Experts hosts first (async I/O).
///   - Then synchronously rebuilds merged items + EmailRouteModel in one pass.
/// </summary>
public class MxHostsEditor : EditorComponentBase
{
    /// <summary>
    /// Replaced as a whole by the initializer and by OnSelectedHostsChanged, so it cannot be
    /// readonly. SyncModel and GetSelectedHosts both read it.
    /// </summary>
    private List<string>                   _selectedHosts            = [];  // only what is persisted in the route
    /// <summary>
    /// Only grows: ConnectorsLoaded appends new hosts and nothing removes them, so hosts from
    /// earlier connector loads stay available as options.
    /// </summary>
    private readonly List<string>          _connectorHosts           = [];  // hosts from all indexed connectors
    /// <summary>
    /// Hosts typed in through AddMxHost. They remain dropdown options even after the user deselects
    /// them.
    /// </summary>
    private readonly List<string>          _manuallyAddedHosts       = [];
    /// <summary>
    /// Null until the first RebuildItems runs. After that it is rebuilt from scratch on every
    /// change rather than edited in place.
    /// </summary>
    private          DropdownSelectorItem<string>[]? _items;
    private string?                       _newMxHost;
    /// <summary>
    /// Fetched only while the array is empty, so a fetch that returns no hosts is repeated on the
    /// next Reload with spam experts on.
    /// </summary>
    private          string[]              _spamExpertsHosts         = [];  // cached once loaded

    [Inject] protected IEmailRoutesController Controller { get; set; }
    [Inject] protected Microsoft.JSInterop.IJSRuntime Js { get; set; }

    [Parameter] public string Class         { get; set; }
    [Parameter] public bool Multiple { get; set; }

    [Parameter] public int? UserId     { get; set; }
    [Parameter] public int OrgItemId { get; set; }
    [Parameter] public int RouteId     { get; set; }
    /// <summary>
    /// Needed to fetch the spam-experts hosts. When it has no value, turning spam experts on adds
    /// nothing to the selection.
    /// </summary>
    [Parameter] public int? PackageId  { get; set; }

    /// <summary>Live model — MxHostsEditor drives spam-experts + syncs MxHosts into it.</summary>
    [Parameter] public EmailRouteUi EmailRouteModel { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // Seed selection from the persisted route MxHosts — not from connector
        _selectedHosts = [.. SplitHosts(EmailRouteModel?.MxHosts)];

        // Runs after the selection is seeded, so any spam-experts hosts are merged onto the
        // persisted hosts before the model string is rewritten.
        await Reload();
    }

    // ?? Called by the parent after async connector data arrives ?????????????

    /// <summary>
    /// Adds connector hosts to _connectorHosts (available pool) without touching _selectedHosts.
    /// </summary>
    public async Task ConnectorsLoaded(List<string> connectorHosts)
    {
        // Merge new hosts into the pool — do NOT replace, to preserve manually added hosts
        foreach (var h in connectorHosts.Where(x => !string.IsNullOrWhiteSpace(x)))
        {
            // The check ignores case and blanks are filtered out above. A pool of mx1.a.com given
            // MX1.A.COM, a blank and mx2.a.com becomes mx1.a.com, mx2.a.com.
            if (!_connectorHosts.Contains(h, StringComparer.OrdinalIgnoreCase))
                _connectorHosts.Add(h);
        }

        // Reload ends with StateHasChanged. That render is needed here because the parent calls
        // this method directly, not through an event callback of this component.
        await Reload();
    }

    /// <summary>
    /// Returns the current checked hosts as an array, for manual save from parent.
    /// Never reads from EmailRouteModel.
    /// </summary>
    public string[] GetSelectedHosts() => [.. _selectedHosts];

    // ?? Helpers ??????????????????????????????????????????????????????????????

    private static string[] SplitHosts(string? value) =>
        string.IsNullOrWhiteSpace(value)
            ? []
            : [.. value.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                       .Distinct(StringComparer.OrdinalIgnoreCase)];

    // ?? Event handlers ???????????????????????????????????????????????????????

    private async Task OnSelectedHostsChanged(IReadOnlyList<string> hosts)
    {
        // Entries that differ only in case are collapsed to the first one. A new list is built, so
        // later edits by AddMxHost or the spam-experts merge do not touch the list the dropdown
        // handed over.
        _selectedHosts = [.. hosts.Distinct(StringComparer.OrdinalIgnoreCase)];
        RebuildItems();
        // Re-rendering still happens without an explicit call: the callback is bound to this
        // component, so Blazor renders it once the handler finishes.
        SyncModel();
        await Task.CompletedTask;
    }

    private async Task OnEnableSpamExpertsCheckedChanged(bool isEnabled)
    {
        if (EmailRouteModel is not null)
        {
            EmailRouteModel.EnableSpamExperts = isEnabled;
            // Depending on the flag just set, Reload either merges the spam-experts hosts into the
            // selection or strips the cached ones out of it.
            await Reload();
        }
    }

    private async Task AddMxHost()
    {
        // The input is trimmed before both checks, so " mx.a.com " and "mx.a.com" count as the
        // same host.
        var trimmed = _newMxHost?.Trim();
        if (string.IsNullOrEmpty(trimmed))
        {
            await JsHelper.ToastWarning(Js, LocalizationHelper.Localize<MxHostsEditor>(this, "Error_MxHostRequired"));
            return;
        }
        // Compared against the selection only, ignoring case. A manually added host that was later
        // deselected can be added again; it is reselected without being duplicated in the manual
        // pool.
        if (_selectedHosts.Contains(trimmed, StringComparer.OrdinalIgnoreCase))
        {
            await JsHelper.ToastWarning(Js, LocalizationHelper.LocalizeFormat<MxHostsEditor>(this, "Error_MxHostExists", trimmed));
            return;
        }

        // Keep in the manually-added pool (stays an option even after connector reload)
        if (!_manuallyAddedHosts.Contains(trimmed, StringComparer.OrdinalIgnoreCase))
            _manuallyAddedHosts.Add(trimmed);

        // Also select it immediately
        _selectedHosts.Add(trimmed);

        // Clearing the bound field empties the text box on the next render.
        _newMxHost = null;

        await Reload();
    }

    // ?? Core logic ???????????????????????????????????????????????????????????

    private async Task Reload()
    {
        // Load Spam Experts hosts first (only I/O in this method)
        await ApplySpamExpertsHostsAsync();

        // Then rebuild items and sync — all synchronous, no races
        RebuildItems();
        // Items are rebuilt before the model is synced, so both the options and
        // EmailRouteModel.MxHosts reflect the same selection, including any hosts just merged from
        // spam experts.
        SyncModel();

        // Needed when the parent reaches Reload through ConnectorsLoaded, since that call does not
        // by itself trigger a render of this component.
        StateHasChanged();
    }

    private void SyncModel()
    {
        // Joined with a bare comma. SplitHosts reads this format back, trimming spaces and
        // dropping empty entries.
        if (EmailRouteModel is not null)
            EmailRouteModel.MxHosts = string.Join(",", _selectedHosts);
    }

    private async Task ApplySpamExpertsHostsAsync()
    {
        // When on, each cached host that is not yet selected is appended after the user's hosts,
        // keeping their order. When off, every selected host matching a cached one is removed.
        if (EmailRouteModel.EnableSpamExperts)
        {
            // Without a package there is nothing to fetch, and the selection is left unchanged.
            if (!PackageId.HasValue)
                return;

            if (_spamExpertsHosts.Length == 0)
                _spamExpertsHosts = await Controller.GetEmailSecurityMxHosts(PackageId.Value);

            foreach (var host in _spamExpertsHosts)
            {
                if (!_selectedHosts.Contains(host, StringComparer.OrdinalIgnoreCase))
                    _selectedHosts.Add(host);
            }
        }
        else
        {
            // If spam experts was never turned on with a package during this component's lifetime,
            // the cache is empty and nothing is removed.
            _selectedHosts.RemoveAll(x => _spamExpertsHosts.Contains(x, StringComparer.OrdinalIgnoreCase));
        }
    }

    private void RebuildItems()
    {
        // Collect candidate hosts: selected + connector-known + manually added + (optionally) spam experts
        var allHosts = new List<string>();
        // Selected hosts go first so they are always offered as options, even those known only
        // from the persisted route string.
        allHosts.AddRange(_selectedHosts);
        allHosts.AddRange(_connectorHosts);
        allHosts.AddRange(_manuallyAddedHosts);
        // Spam-experts hosts are offered only while the flag is on. When it is off,
        // ApplySpamExpertsHostsAsync has already removed them from the selection.
        if (EmailRouteModel.EnableSpamExperts)
            allHosts.AddRange(_spamExpertsHosts);

        // With selected b.com and a connector pool of A.com and B.COM, the items are A.com and
        // b.com. Distinct keeps the first spelling it meets, here the selected one, and sorting
        // ignores case. Each item uses the host as both value and text.
        _items = [.. allHosts
            .Where(x => !string.IsNullOrWhiteSpace(x))
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .OrderBy(x => x, StringComparer.OrdinalIgnoreCase)
            .Select(x => new DropdownSelectorItem<string>(x, x))];
    }

    // ?? Render ???????????????????????????????????????????????????????????????

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
    {
        // Each call site has a fixed sequence number, so Blazor's diff can match frames between
        // renders.
        builder.OpenComponent<CollapsedPanel>(0);
        builder.AddComponentParameter(1, "ThinLayout", false);
        builder.AddComponentParameter(2, "Bordered", false);
        builder.AddComponentParameter(3, "Class", "ere-panel");
        builder.AddComponentParameter(4, "BodyClass", "ere-panel-body");
        builder.AddAttribute(5, "Header", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
        {
            __builder2.AddContent(6, LocalizationHelper.Localize<MxHostsEditor>(this, "Header_MxHosts"));
        }));
        builder.AddAttribute(7, "Body", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
        {
            __builder2.OpenElement(8, "p");
            __builder2.AddAttribute(9, "class", "ere-section-description");
            __builder2.AddContent(10, LocalizationHelper.Localize<MxHostsEditor>(this, "Description"));
            __builder2.CloseElement();
            __builder2.AddMarkupContent(11, "\r\n\r\n        ");
            __builder2.OpenElement(12, "div");
            __builder2.AddAttribute(13, "class", "ere-add-row mxh-add-row");
            __builder2.OpenComponent<EditorWithLabel>(14);
            __builder2.AddComponentParameter(15, "Label", LocalizationHelper.Localize<MxHostsEditor>(this, "MxHost"));
            __builder2.AddAttribute(16, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.OpenComponent<TextInput<string>>(17);
                __builder3.AddComponentParameter(18, "Placeholder", LocalizationHelper.Localize<MxHostsEditor>(this, "MxHostPlaceholder"));
                // The text box, add button and dropdown are all disabled while spam experts is on,
                // so the user can then change the selection only through the checkbox.
                __builder3.AddComponentParameter(19, "Disabled", EmailRouteModel.EnableSpamExperts);
                __builder3.AddComponentParameter(20, "Value", _newMxHost);
                // Only stores the typed text. Nothing is checked until AddMxHost runs.
                __builder3.AddComponentParameter(21, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, value => _newMxHost = value));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(22, "\r\n            ");
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(23);
            __builder2.AddComponentParameter(24, "Type", TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonType.Button);
            __builder2.AddComponentParameter(25, "Style", TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.CircleRounded);
            __builder2.AddComponentParameter(26, "Class", "ere-add-button");
            __builder2.AddComponentParameter(27, "IconClass", "brilalin-plus");
            __builder2.AddComponentParameter(28, "Disabled", EmailRouteModel.EnableSpamExperts);
            __builder2.AddComponentParameter(29, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, AddMxHost));
            __builder2.AddAttribute(30, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                __builder3.AddContent(31, LocalizationHelper.Localize<MxHostsEditor>(this, "AddNew"));
            }));
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(32, "\r\n\r\n        ");
            __builder2.OpenElement(33, "div");
            __builder2.AddAttribute(34, "class", "mxh-selector-field");
            __builder2.OpenElement(35, "label");
            __builder2.AddAttribute(36, "class", "form-label");
            __builder2.AddContent(37, LocalizationHelper.Localize<MxHostsEditor>(this, "SelectedMxHosts"));
            __builder2.CloseElement();
            __builder2.AddMarkupContent(38, "\r\n            ");
            __builder2.OpenComponent<DropdownSelector<string>>(39);
            // Can be null on a render made while the first Reload is still awaiting, before
            // RebuildItems has run.
            __builder2.AddComponentParameter(40, "Items", _items);
            // OnSelectedHostsChanged replaces this list with a new one rather than editing the
            // instance passed here.
            __builder2.AddComponentParameter(41, "SelectedValues", _selectedHosts);
            __builder2.AddComponentParameter(42, "SelectedValuesChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<IReadOnlyList<string>>(this, OnSelectedHostsChanged));
            __builder2.AddComponentParameter(43, "Multiple", Multiple);
            __builder2.AddComponentParameter(44, "ShowSearch", true);
            __builder2.AddComponentParameter(45, "ShowTagsBelow", true);
            __builder2.AddComponentParameter(46, "AllowClear", true);
            __builder2.AddComponentParameter(47, "DefaultLabel", LocalizationHelper.Localize<MxHostsEditor>(this, "Select"));
            __builder2.AddComponentParameter(48, "Disabled", EmailRouteModel.EnableSpamExperts);
            __builder2.AddComponentParameter(49, "SearchPlaceholder", LocalizationHelper.Localize<MxHostsEditor>(this, "Search"));
            __builder2.AddComponentParameter(50, "EmptyItemsText", LocalizationHelper.Localize<MxHostsEditor>(this, "NoMxHosts"));
            __builder2.AddComponentParameter(51, "NoItemsText", LocalizationHelper.Localize<MxHostsEditor>(this, "NoMxHosts"));
            __builder2.AddComponentParameter(52, "Class", "styled-as-input " + Class);
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(53, "\r\n\r\n        ");
            __builder2.OpenElement(54, "div");
            __builder2.AddAttribute(55, "class", "ere-checkbox-group");
            __builder2.OpenComponent<CheckBoxFor<bool>>(56);
            __builder2.AddComponentParameter(57, "Value", EmailRouteModel.EnableSpamExperts);
            __builder2.AddComponentParameter(58, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, OnEnableSpamExpertsCheckedChanged));
            // The expression tells the form which property is bound, for validation and field
            // naming. The value itself is written by OnEnableSpamExpertsCheckedChanged.
            __builder2.AddComponentParameter(59, "ValueExpression", (System.Linq.Expressions.Expression<Func<bool>>)(() => EmailRouteModel.EnableSpamExperts));
            __builder2.CloseComponent();
            __builder2.CloseElement();
        }));
        builder.CloseComponent();
    }
}
