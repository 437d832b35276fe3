/*
 * Shows a Blazor page that lists the archived assets returned for the UserId query value. The list
 * can be narrowed by three multi-select tag filters (user, device, location), and each row has a
 * delete action. On initialization the page fetches all archived assets once and builds each
 * filter's options from the tags on those assets. The table pulls its rows through GetDataSource,
 * which filters that in-memory array by the current selections, so a filter change only reloads
 * the table and never refetches. Deleting asks for confirmation, calls the controller, refetches,
 * rebuilds the filter options and reloads the table through the reference captured during
 * rendering.
 */
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets;

/// <summary>
/// The route needs an authenticated user, and the rendered content is also wrapped in an Authorize
/// component given Read access.
/// </summary>
[Authorize]
[Route("/documentation/assets/deleted-assets")]
[Layout(typeof(MainLayout))]
public class DeletedAssets : ComponentBase
{
    /// <summary>
    /// Holds the full, unfiltered result of the last fetch. Filtering never replaces it, so
    /// clearing a filter brings rows back without a new request.
    /// </summary>
    private ArchivedAssetShortInfoUi[] _assets = [];
    
    /// <summary>
    /// True only while OnInitializedAsync is fetching. The delete path shows the global spinner
    /// instead.
    /// </summary>
    private bool _isLoading;
    /// <summary>
    /// Set by the component reference capture in BuildGrid. The filter and delete handlers are
    /// triggered from the rendered table, so the reference is already assigned when they call
    /// Reload.
    /// </summary>
    private ISimpleTable _table = null!;

    /// <summary>
    /// Dropdown options rebuilt from _assets on every UpdateData. Each item passes the tag name for
    /// both constructor arguments.
    /// </summary>
    private DropdownSelectorItem<string>[] _locationFiltersSource = [];
    private DropdownSelectorItem<string>[] _devicesFiltersSource = [];
    private DropdownSelectorItem<string>[] _usersFiltersSource = [];
    
    /// <summary>
    /// Current selections per tag type. An empty array means that tag type does not filter at all.
    /// </summary>
    private string[] _selectedLocationFilters = [];
    private string[] _selectedDevicesFilters = [];
    private string[] _selectedUsersFilters = [];

    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    [Inject]
    private IArchivedAssetsController ArchivedAssetsController { get; set; } = null!;

    /// <summary>
    /// Bound from the userId query string and 0 when it is absent. It is passed to the controller
    /// fetch and into the detail-page links.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    /// <summary>
    /// The filters are chained, so a row must pass every non-empty filter (AND across types), while
    /// within one type any selected name is enough (OR). Example: with Location {A} and Device {X,
    /// Y}, an asset tagged Location A and Device Y is kept, and one tagged only Location A is
    /// dropped.
    /// </summary>
    private Task<ArchivedAssetShortInfoUi[]> GetDataSource()
    {
        IEnumerable<ArchivedAssetShortInfoUi> filteredAssets = _assets.AsEnumerable();

        filteredAssets = ApplyTagFilter(filteredAssets, DocTagType.Location, _selectedLocationFilters);
        filteredAssets = ApplyTagFilter(filteredAssets, DocTagType.Device, _selectedDevicesFilters);
        filteredAssets = ApplyTagFilter(filteredAssets, DocTagType.User, _selectedUsersFilters);

        // The table expects an asynchronous data delegate, but the rows are already in memory, so
        // a completed task is returned.
        return Task.FromResult(filteredAssets.ToArray());
    }

    /// <summary>
    /// Returns the source unchanged when nothing is selected. Otherwise it keeps an asset only if
    /// one of its tags has both the given type and a selected name; a matching name on a tag of
    /// another type does not count.
    /// </summary>
    private static IEnumerable<ArchivedAssetShortInfoUi> ApplyTagFilter(IEnumerable<ArchivedAssetShortInfoUi> source,
        DocTagType type, string[] selectedFilters)
    {
        if (selectedFilters.Any())
        {
            source = source
                .Where(a => a.Tags.Any(t => t.Type == type && selectedFilters.Contains(t.Name)));
        }

        return source;
    }

    /// <summary>
    /// The loading flag is reset in finally, so the spinner clears even when the fetch throws.
    /// Errors become a toast, and _assets stays the empty initial array.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            _isLoading = true;
            await UpdateData();
            await base.OnInitializedAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// Fetches first and then rebuilds the options from the new data. The selected arrays are left
    /// as they are, so a selection whose tag no longer exists stays selected.
    /// </summary>
    private async Task UpdateData()
    {
        _assets = await ArchivedAssetsController.GetArchivedAssets(UserId);

        _locationFiltersSource = GetFiltersSource(DocTagType.Location);
        _devicesFiltersSource = GetFiltersSource(DocTagType.Device);
        _usersFiltersSource = GetFiltersSource(DocTagType.User);
    }

    /// <summary>
    /// Flattens the tags of all assets, skips null tags and blank names, and deduplicates with the
    /// default case-sensitive string comparison, so "Lab" and "lab" become two options. Options
    /// keep the order in which names first appear.
    /// </summary>
    private DropdownSelectorItem<string>[] GetFiltersSource(DocTagType type)
    {
        return _assets
            .SelectMany(x => x.Tags)
            .Where(tag => tag is not null && tag.Type == type && !String.IsNullOrWhiteSpace(tag.Name))
            .Select(tag => tag.Name)
            .Distinct()
            .Select(x => new DropdownSelectorItem<string>(x, x))
            .ToArray();
    }

    private async Task OnDeleteClick(int id, string title)
    {
        // Nothing happens unless the user confirms. The localized message is formatted with the
        // asset title as its single argument.
        if (await JsHelper.ConfirmYesNo(Js, string.Format(CultureInfo.InvariantCulture, LocalizationHelper.Localize<DeletedAssets>(this, "ConfirmDelete"), title), "brilalin-trash"))
        {
            try
            {
                // await using disposes the spinner when the try block is left, so it is already
                // gone before an error toast appears.
                await using GlobalSpinner spinner = await JsHelper.ShowSpinner(Js);

                await ArchivedAssetsController.DeleteArchivedAsset(id);

                await JsHelper.ToastSuccess(Js);

                // Refetching drops the removed row and any tag options only it carried. The table
                // reads data only through GetDataSource, so the explicit Reload is needed to show
                // the change.
                await UpdateData();
                await _table.Reload();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }
    }

    /// <summary>
    /// Each handler copies the dropdown's list into its field before reloading, so GetDataSource
    /// sees the new selection.
    /// </summary>
    private Task OnDevicesTagsChanged(IReadOnlyList<string> values)
    {
        _selectedDevicesFilters = values.ToArray();
        return OnTagsFilterChanged();
    }

    private Task OnLocationTagsChanged(IReadOnlyList<string> values)
    {
        _selectedLocationFilters = values.ToArray();
        return OnTagsFilterChanged();
    }

    private Task OnUsersTagsChanged(IReadOnlyList<string> values)
    {
        _selectedUsersFilters = values.ToArray();
        return OnTagsFilterChanged();
    }

    /// <summary>
    /// Only reloads the table; filtering runs over the cached array, so no request is made.
    /// </summary>
    private Task OnTagsFilterChanged()
    {
        return _table.Reload();
    }

    /// <summary>
    /// The nesting is page container, then Authorize with Read access, then spinner wrapper, then
    /// grid. Sequence numbers are fixed constants shared across the helper methods, which keeps
    /// render diffing stable between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "deleted-assets-page");
        builder.OpenComponent<PageContainerExt>(2);
        builder.AddComponentParameter(3, "Control", Control.DocumentationAssetManager_DeletedAssets);
        builder.AddComponentParameter(4, "ContainerClass", "");
        builder.AddComponentParameter(5, "Class", "deleted-assets-panel");
        builder.AddComponentParameter(6, "BodyClass", "deleted-assets-body");
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(pageBuilder =>
        {
            pageBuilder.OpenComponent<Authorize>(8);
            pageBuilder.AddComponentParameter(9, "Access", (AuthAccessType?)AuthAccessType.Read);
            // The role supplied by Authorize is unused, so every role that gets through sees the
            // same content.
            pageBuilder.AddComponentParameter(10, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(role => authBuilder =>
            {
                authBuilder.OpenComponent<SpinnerWrapper>(11);
                authBuilder.AddComponentParameter(12, "IsLoading", _isLoading);
                authBuilder.AddComponentParameter(13, "Class", "deleted-assets-spinner");
                authBuilder.AddComponentParameter(14, "ChildContent", (RenderFragment)BuildGrid);
                authBuilder.CloseComponent();
            }));
            pageBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Data is passed as a delegate rather than an array, so every Reload calls GetDataSource again
    /// with the current filters. The default order is Name ascending.
    /// </summary>
    private void BuildGrid(RenderTreeBuilder builder)
    {
        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "deleted-assets-grid");
        builder.OpenComponent<SimpleTable<ArchivedAssetShortInfoUi>>(17);
        builder.AddComponentParameter(18, "ShowInPanel", false);
        builder.AddComponentParameter(19, "Data", (Func<Task<ArchivedAssetShortInfoUi[]>>)GetDataSource);
        builder.AddComponentParameter(20, "DefaultOrderByAsc", (Expression<Func<ArchivedAssetShortInfoUi, object>>)(x => x.Name));
        builder.AddComponentParameter(21, "ActionsBar", (RenderFragment)BuildFilters);
        builder.AddComponentParameter(22, "Columns", (RenderFragment)BuildColumns);
        builder.AddComponentReferenceCapture(23, value => _table = (ISimpleTable)value);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// The filters appear in the order users, devices, locations. Their start sequences 26, 34 and
    /// 42 are eight apart because AddTagsFilter uses sequence through sequence+7.
    /// </summary>
    private void BuildFilters(RenderTreeBuilder builder)
    {
        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "deleted-assets-filters");
        AddTagsFilter(builder, 26, _usersFiltersSource, _selectedUsersFilters, OnUsersTagsChanged, "SelectUser");
        AddTagsFilter(builder, 34, _devicesFiltersSource, _selectedDevicesFilters, OnDevicesTagsChanged, "SelectDevices");
        AddTagsFilter(builder, 42, _locationFiltersSource, _selectedLocationFilters, OnLocationTagsChanged, "SelectLocations");
        builder.CloseElement();
    }

    /// <summary>
    /// Creating the EventCallback with this as receiver makes the page re-render after the handler
    /// completes, so the dropdown gets the updated SelectedValues back.
    /// </summary>
    private void AddTagsFilter(RenderTreeBuilder builder, int sequence, DropdownSelectorItem<string>[] items,
        string[] selectedValues, Func<IReadOnlyList<string>, Task> onChanged, string labelKey)
    {
        builder.OpenComponent<DropdownSelector<string>>(sequence);
        builder.AddComponentParameter(sequence + 1, "Items", (IReadOnlyList<DropdownSelectorItem<string>>)items);
        builder.AddComponentParameter(sequence + 2, "Multiple", true);
        builder.AddComponentParameter(sequence + 3, "ShowSearch", true);
        builder.AddComponentParameter(sequence + 4, "AllowClear", true);
        builder.AddComponentParameter(sequence + 5, "SelectedValues", (IReadOnlyList<string>)selectedValues);
        builder.AddComponentParameter(sequence + 6, "SelectedValuesChanged", EventCallback.Factory.Create<IReadOnlyList<string>>(this, onChanged));
        builder.AddComponentParameter(sequence + 7, "DefaultLabel", LocalizationHelper.Localize<DeletedAssets>(this, labelKey));
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds five columns: name link, tags, asset type, disposition status and actions. Only name,
    /// type and status are marked sortable and searchable.
    /// </summary>
    private void BuildColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<ArchivedAssetShortInfoUi>>(50);
        builder.AddComponentParameter(51, "Field", (Expression<Func<ArchivedAssetShortInfoUi, object>>)(x => x.Name));
        builder.AddComponentParameter(52, "Sortable", true);
        builder.AddComponentParameter(53, "Searchable", true);
        builder.AddComponentParameter(54, "Width", (int?)280);
        builder.AddComponentParameter(55, "MinWidth", (int?)160);
        builder.AddComponentParameter(56, "Class", "deleted-asset-name-column");
        builder.AddComponentParameter(57, "ChildContent", (RenderFragment<ArchivedAssetShortInfoUi>)(context => cell =>
        {
            cell.OpenElement(58, "div");
            cell.AddAttribute(59, "class", "deleted-asset-preview");
            cell.AddAttribute(60, "title", context.Name);
            cell.OpenComponent<LinkButton>(61);
            // The detail link keeps the current UserId and passes this row's id as the Id query
            // parameter.
            cell.AddComponentParameter(62, "Url", UrlInfo.BuildUrl(Control.DocumentationAssetManager_DeletedAsset, UserId, null, null,
                new QueryParams { { QueryParam.Id, $"{context.Id}" } }));
            cell.AddComponentParameter(63, "ChildContent", (RenderFragment)(link => link.AddContent(64, context.Name)));
            cell.CloseComponent();
            cell.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<ArchivedAssetShortInfoUi>>(65);
        builder.AddComponentParameter(66, "Field", (Expression<Func<ArchivedAssetShortInfoUi, object>>)(x => x.Tags));
        builder.AddComponentParameter(67, "Width", (int?)240);
        builder.AddComponentParameter(68, "ChildContent", (RenderFragment<ArchivedAssetShortInfoUi>)(context => cell =>
        {
            cell.OpenElement(69, "div");
            cell.AddAttribute(70, "class", "deleted-asset-tags");
            cell.OpenComponent<Tags>(71);
            cell.AddComponentParameter(72, "Values", context.Tags);
            cell.CloseComponent();
            cell.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<ArchivedAssetShortInfoUi>>(73);
        builder.AddComponentParameter(74, "Field", (Expression<Func<ArchivedAssetShortInfoUi, object>>)(x => x.AssetTypeName));
        builder.AddComponentParameter(75, "Sortable", true);
        builder.AddComponentParameter(76, "Searchable", true);
        builder.AddComponentParameter(77, "Width", (int?)200);
        builder.AddComponentParameter(78, "ChildContent", (RenderFragment<ArchivedAssetShortInfoUi>)(context => cell =>
        {
            cell.OpenElement(79, "span");
            cell.AddAttribute(80, "class", "deleted-asset-preview");
            cell.AddAttribute(81, "title", context.AssetTypeName);
            cell.AddContent(82, context.AssetTypeName);
            cell.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<ArchivedAssetShortInfoUi>>(83);
        builder.AddComponentParameter(84, "Field", (Expression<Func<ArchivedAssetShortInfoUi, object>>)(x => x.DispositionStatus));
        builder.AddComponentParameter(85, "Sortable", true);
        builder.AddComponentParameter(86, "Searchable", true);
        builder.AddComponentParameter(87, "Width", (int?)200);
        builder.AddComponentParameter(88, "ChildContent", (RenderFragment<ArchivedAssetShortInfoUi>)(context => cell =>
        {
            cell.OpenElement(89, "span");
            cell.AddAttribute(90, "class", "deleted-asset-status");
            // The text is empty when the status is None. Otherwise it shows the status name, then
            // the sub-status in parentheses unless that is null or None. Example: status S with
            // sub-status T renders as "S(T)" with no space.
            cell.AddContent(91, context.DispositionStatus != AssetDispositionStatusUi.None
                ? $"{context.DispositionStatus}" + (context.DispositionSubStatus.HasValue && context.DispositionSubStatus.Value != AssetDispositionSubStatusUi.None
                    ? $"({context.DispositionSubStatus.Value})"
                    : string.Empty)
                : string.Empty);
            cell.CloseElement();
        }));
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<ArchivedAssetShortInfoUi>>(92);
        builder.AddComponentParameter(93, "Title", LocalizationHelper.Localize<DeletedAssets>(this, "Actions"));
        builder.AddComponentParameter(94, "Width", (int?)90);
        builder.AddComponentParameter(95, "Align", (ColumnAlign?)ColumnAlign.Center);
        builder.AddComponentParameter(96, "ChildContent", (RenderFragment<ArchivedAssetShortInfoUi>)(context => cell =>
        {
            cell.OpenElement(97, "div");
            cell.AddAttribute(98, "class", "deleted-asset-actions");
            // Keeps clicks inside the actions cell from propagating to enclosing elements.
            cell.AddEventStopPropagationAttribute(99, "onclick", true);
            cell.OpenComponent<LinkButton>(100);
            cell.AddComponentParameter(101, "Class", "deleted-asset-delete");
            cell.AddComponentParameter(102, "IconClass", "brilalin-trash");
            cell.AddComponentParameter(103, "Title", LocalizationHelper.Localize<DeletedAssets>(this, "DeleteAsset"));
            // The button requires Delete access, while the page itself needs only Read.
            cell.AddComponentParameter(104, "Access", (AuthAccessType?)AuthAccessType.Delete);
            // The lambda captures this row's context, so the id and title passed belong to the
            // clicked row.
            cell.AddComponentParameter(105, "OnClick", EventCallback.Factory.Create(this, () => OnDeleteClick(context.Id, context.Name)));
            cell.CloseComponent();
            cell.CloseElement();
        }));
        builder.CloseComponent();
    }
}
