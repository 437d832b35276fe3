/*
 * Renders an editable table of SharePoint document-library permissions that is bound to the Model
 * list. On initialization it loads the site collections for OrgItemId. Choosing a collection
 * fetches that collection's document libraries. Choosing a library and a role, then clicking Add,
 * appends an entry, and Remove deletes the table's selected rows. Every edit goes through
 * OnChangedActions, which notifies ModelChanged, then OnChanged if bound, then reloads the table,
 * whose data delegate reads Model afresh.
 */
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.SharePointOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls;

public class SectionSharePointPermissions : ComponentBase
{
    /// <summary>
    /// Added as a valueless attribute to each div the actions bar renders, so all of them carry the
    /// same marker.
    /// </summary>
    private const string ScopeAttribute = "b-v2kkvaixyn";

    /// <summary>
    /// Starts at the enum's zero value, so Add always has a permission to use even if the user
    /// never touches the permission dropdown.
    /// </summary>
    private RoleDefinitionUi _perm;
    private string _siteCollectionUrl;
    private string _documentLibraryId;
    /// <summary>
    /// Rebuilt on every access, with one item per RoleDefinitionUi value, labeled by its ToString
    /// name.
    /// </summary>
    private DropdownSelectorItem<RoleDefinitionUi>[] _permissionItems => Enum.GetValues<RoleDefinitionUi>()
        .Select(x => new DropdownSelectorItem<RoleDefinitionUi>(x, x.ToString() ?? "")).ToArray();
    [Inject] private IStringLocalizer<SectionSharePointPermissions> L { get; set; }
    
    [Inject]
    private ISharePointOnlineController SiteCollectionProxy { get; set; }
    
    /// <summary>
    /// Null until libraries for the currently selected collection arrive, and cleared again on
    /// every collection change.
    /// </summary>
    private SiteListOfSiteUi[]? _documentLibraries;
    private DropdownSelectorItem<string>[]? _documentLibrariesItems;
    /// <summary>
    /// Assigned by the reference capture in BuildRenderTree, so it is still null during the first
    /// render pass.
    /// </summary>
    private SimpleTable<SiteListPermissionUi> _table;
    private SharePointOnlineSiteUi[] _siteCollections;
    private DropdownSelectorItem<string>[] _siteCollectionsItems;

    [Parameter]
    public List<SiteListPermissionUi> Model { get; set; }

    [Parameter]
    public EventCallback<List<SiteListPermissionUi>> ModelChanged { get; set; }

    [Parameter]
    public int OrgItemId { get; set; }
    
    [Parameter]
    public EventCallback OnChanged { get; set; }
    
    protected override async Task OnInitializedAsync()
    {
        // Each dropdown item uses the collection URL as both value and label, and a null URL
        // becomes an empty string.
        _siteCollections = await SiteCollectionProxy.GetAllSiteCollections(OrgItemId);
        _siteCollectionsItems = _siteCollections.Select(x =>
            new DropdownSelectorItem<string>(x.Url ?? "", x.Url ?? "")).ToArray();
        
        await base.OnInitializedAsync();
    }
    
    /// <summary>
    /// True only while the fetch for the latest selected collection is running, and it swaps the
    /// library dropdown for a spinner.
    /// </summary>
    private bool _documentLibrariesLoading;

    private async Task SiteCollectionChanged(string siteCollectionUrl)
    {
        // Clearing the old library list and rendering before the lookup hides it at once, even
        // when no collection matches.
        _documentLibraries = null;
        _documentLibrariesItems = null;
        _documentLibraryId = null;
        _documentLibrariesLoading = false;
        _siteCollectionUrl = siteCollectionUrl;
        StateHasChanged();
        var selectedSite = _siteCollections.FirstOrDefault(i => i.Url == siteCollectionUrl);
        // An unmatched URL still leaves _siteCollectionUrl set, so the library dropdown renders
        // but has no items.
        if (selectedSite == null)
        {
            return;
        }
        
        _documentLibrariesLoading = true;
        try
        {
            var libraries = await SiteCollectionProxy.GetSiteDocumentsLibraries(OrgItemId, selectedSite.Url, selectedSite.Title);
            // Guards against out-of-order replies. If A is picked, then B, and A's reply arrives
            // later, _siteCollectionUrl is B, so A's libraries are dropped.
            if (_siteCollectionUrl != siteCollectionUrl)
            {
                return;
            }
            _documentLibraries = libraries;
            _documentLibrariesItems = _documentLibraries.Select(x =>
                new DropdownSelectorItem<string>(x.Id.ToString("D"), x.Name ?? "")).ToArray();
        }
        finally
        {
            // Only the latest selection clears the flag, so a stale reply finishing first cannot
            // hide the spinner for the newer fetch.
            if (_siteCollectionUrl == siteCollectionUrl)
            {
                _documentLibrariesLoading = false;
            }
        }
    }

    /// <summary>
    /// No explicit render is needed, because the dropdown's EventCallback re-renders this component
    /// after the handler.
    /// </summary>
    private Task OnPermissionChanged(RoleDefinitionUi permission)
    {
        _perm = permission;
        return Task.CompletedTask;
    }

    private async Task AddPermission()
    {
        // Mirrors the Add button's Disabled rule, and also requires that the library list is
        // loaded before looking up the chosen id.
        if (_documentLibraries != null && !string.IsNullOrEmpty(_documentLibraryId))
        {
            // Mutates the parent's list instance in place, and ModelChanged then hands the same
            // reference back.
            Model.Add(new SiteListPermissionUi()
            {
                SiteList = _documentLibraries.FirstOrDefault(x => x.Id.ToString("D") == _documentLibraryId),
                Permission = _perm,
            });
            await OnChangedActions();
        }
    }

    /// <summary>
    /// The order matters. The parent hears first, then OnChanged runs, then the table reloads so
    /// its Data delegate snapshots the updated Model.
    /// </summary>
    private async Task OnChangedActions()
    {
        await ModelChanged.InvokeAsync(Model);
        if (OnChanged.HasDelegate)
        {
            await OnChanged.InvokeAsync();
        }
        await Reload();
    }

    private async Task RemovePermission()
    {
        // Removes from Model, not from Selected, so the enumeration over the selection is
        // unaffected.
        foreach (var permission in _table.Selected)
        {
            Model.Remove(permission);
        }
        await OnChangedActions();
    }

    /// <summary>
    /// Public, so code holding a component reference can refresh the table after changing Model.
    /// </summary>
    public async Task Reload()
    {
        await _table.Reload(false);
    }

    /// <summary>
    /// Sequence numbers are fixed per source position, as Blazor's diffing expects. The column and
    /// actions-bar fragments use the ranges 10–19 and 21–59, which the numbers here skip.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleTable<SiteListPermissionUi>>(0);
        // Each table load copies Model into a new array, which is why edits are followed by
        // Reload.
        builder.AddComponentParameter(1, "Data", new Func<Task<SiteListPermissionUi[]>>(() => Task.FromResult(Model.ToArray())));
        builder.AddComponentParameter(2, "ShowPager", false);
        builder.AddComponentParameter(3, "ShowInPanel", false);
        builder.AddComponentParameter(4, "ShowColumnVisibility", false);
        builder.AddComponentParameter(5, "ActionsBarClass", "pb-0");
        builder.AddComponentParameter(6, "ShowPageSize", false);
        builder.AddComponentParameter(7, "Selectable", true);
        // Re-renders on selection change so the Remove button's Disabled state reflects the new
        // selection count.
        builder.AddComponentParameter(8, "OnSelectedChanged",
            EventCallback.Factory.Create<SiteListPermissionUi[]>(this, selected => { StateHasChanged(); }));
        builder.AddAttribute(9, "Columns", (RenderFragment)BuildColumns);
        builder.AddAttribute(20, "ActionsBar", (RenderFragment)BuildActionsBar);
        // Runs after the table component is created. Until then _table is null, and Remove renders
        // disabled.
        builder.AddComponentReferenceCapture(60, value => _table = (SimpleTable<SiteListPermissionUi>)value);
        builder.CloseComponent();

        builder.OpenComponent<Button>(62);
        builder.AddComponentParameter(63, "Type", ButtonType.Primary);
        builder.AddComponentParameter(64, "OnClick", EventCallback.Factory.Create(this, RemovePermission));
        // With nothing selected, for example right after a reload with no rows, Remove stays
        // disabled.
        builder.AddComponentParameter(65, "Disabled", _table == null || _table.Selected.Count == 0);
        builder.AddAttribute(66, "ChildContent", (RenderFragment)(content => content.AddContent(67, L["Remove"].Value)));
        builder.CloseComponent();
    }

    private void BuildColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<SiteListPermissionUi>>(10);
        // Each column reads through SiteList, so every Model entry is expected to carry a
        // SiteList.
        builder.AddComponentParameter(11, "For",
            (Expression<Func<SiteListPermissionUi, object>>)(permission => permission.SiteList.SiteUrl));
        builder.AddComponentParameter(12, "Title", L["Site"].Value);
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<SiteListPermissionUi>>(14);
        builder.AddComponentParameter(15, "For",
            (Expression<Func<SiteListPermissionUi, object>>)(permission => permission.SiteList.Name));
        builder.AddComponentParameter(16, "Title", L["Document Library"].Value);
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<SiteListPermissionUi>>(18);
        builder.AddComponentParameter(19, "For",
            (Expression<Func<SiteListPermissionUi, object>>)(permission => permission.Permission));
        builder.CloseComponent();
    }

    /// <summary>
    /// Lays out a flex row: the collection and library selectors share a half-width grid, and the
    /// permission selector and Add button follow.
    /// </summary>
    private void BuildActionsBar(RenderTreeBuilder builder)
    {
        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "d-flex flex-wrap");
        builder.AddAttribute(23, ScopeAttribute);

        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "mr-1 mb-1 w-50 display-grid");
        builder.AddAttribute(26, ScopeAttribute);

        builder.OpenComponent<DropdownSelector<string>>(27);
        builder.AddComponentParameter(28, "SelectedValue", _siteCollectionUrl);
        builder.AddComponentParameter(29, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, SiteCollectionChanged));
        builder.AddComponentParameter(30, "Items", (IReadOnlyList<DropdownSelectorItem<string>>)_siteCollectionsItems);
        builder.AddComponentParameter(31, "ShowSearch", true);
        builder.AddComponentParameter(32, "DefaultLabel", L["Select Site Collection"].Value);
        builder.AddComponentParameter(33, "Class", "styled-as-input w-100 selector");
        builder.CloseComponent();

        // A spinner shows while libraries load; otherwise the library dropdown appears once a
        // collection URL is set. Its items are null when the URL matched no collection.
        if (_documentLibrariesLoading)
        {
            builder.OpenComponent<Spinner>(41);
            builder.AddComponentParameter(42, "Class", "mt-3");
            builder.CloseComponent();
        }
        else if (_siteCollectionUrl != null)
        {
            builder.OpenComponent<DropdownSelector<string>>(34);
            builder.AddComponentParameter(35, "Class", "styled-as-input w-100 selector");
            builder.AddComponentParameter(36, "DefaultLabel", L["Select Document Library"].Value);
            builder.AddComponentParameter(37, "Items", (IReadOnlyList<DropdownSelectorItem<string>>)_documentLibrariesItems);
            builder.AddComponentParameter(38, "ShowSearch", true);
            builder.AddComponentParameter(39, "SelectedValue", _documentLibraryId);
            // Only stores the id. The callback's automatic re-render is what enables the Add
            // button.
            builder.AddComponentParameter(40, "SelectedValueChanged",
                EventCallback.Factory.Create<string>(this, value => { _documentLibraryId = value; }));
            builder.CloseComponent();
        }

        builder.CloseElement();

        builder.OpenElement(44, "div");
        builder.AddAttribute(45, "class", "mr-1 mb-1");
        builder.AddAttribute(46, ScopeAttribute);

        builder.OpenComponent<DropdownSelector<RoleDefinitionUi>>(47);
        builder.AddComponentParameter(48, "Class", "styled-as-input w-auto mr-1 min-w-200px");
        builder.AddComponentParameter(49, "DefaultLabel", L["Select Permission"].Value);
        builder.AddComponentParameter(50, "SelectedValue", _perm);
        builder.AddComponentParameter(51, "SelectedValueChanged", EventCallback.Factory.Create<RoleDefinitionUi>(this, OnPermissionChanged));
        builder.AddComponentParameter(52, "Items", (IReadOnlyList<DropdownSelectorItem<RoleDefinitionUi>>)_permissionItems);
        builder.CloseComponent();

        builder.OpenComponent<Button>(54);
        builder.AddComponentParameter(55, "Type", ButtonType.Primary);
        builder.AddComponentParameter(56, "OnClick", EventCallback.Factory.Create(this, AddPermission));
        // Depends only on the library id, because _perm always holds some enum value.
        builder.AddComponentParameter(57, "Disabled", string.IsNullOrEmpty(_documentLibraryId));
        builder.AddAttribute(58, "ChildContent", (RenderFragment)(content => content.AddContent(59, L["Add"].Value)));
        builder.CloseComponent();

        builder.CloseElement();
        // Closes the second inner div, then the outer flex container.
        builder.CloseElement();
    }
}
