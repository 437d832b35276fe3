/*
 * Shows three cascading dropdowns, section, category and type, that narrow asset lists and report
 * the current choice to a parent. On initialisation it loads the section tree with its categories
 * and types once, then derives every dropdown's items from that tree and the current Filters. A
 * selection change clears the choices below it, rebuilds the item arrays and then raises
 * SelectedValuesChanged with the same Filters object each time.
 */
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Shared.Components;

public class AssetFilter : ComponentBase
{
    [Parameter]
    public EventCallback<AssetFiltersUi?> SelectedValuesChanged { get; set; }

    [Inject]
    private IAssetManagerSectionsController AssetManagerSectionsController { get; set; } = default!;

    /// <summary>
    /// The loaded tree of sections with their categories and types; the only source for the three
    /// item arrays.
    /// </summary>
    private List<AssetManagerTinySectionUi> _assetSections = new();

    /// <summary>
    /// One instance lives for the component's lifetime and is handed to the parent on every change,
    /// so the parent sees later edits to it.
    /// </summary>
    private AssetFiltersUi Filters { get; set; } = new();

    private DropdownSelectorItem<int?>[] _sections = Array.Empty<DropdownSelectorItem<int?>>();

    private DropdownSelectorItem<int?>[] _categories = Array.Empty<DropdownSelectorItem<int?>>();

    private DropdownSelectorItem<int?>[] _types = Array.Empty<DropdownSelectorItem<int?>>();

    /// <summary>
    /// Starts true so all three dropdowns show as loading until the sections are fetched.
    /// </summary>
    private bool _loading = true;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "asset-filter");

        builder.OpenComponent<DropdownSelector<int?>>(3);
        builder.AddComponentParameter(4, "SelectedValue", Filters.SelectedSectionId);
        // An EventCallback bound to this re-renders the component after the handler, which pushes
        // the rebuilt item arrays to the dropdowns.
        builder.AddComponentParameter(5, "SelectedValueChanged", EventCallback.Factory.Create<int?>(this, OnSectionChanged));
        builder.AddComponentParameter(6, "Items", (IReadOnlyList<DropdownSelectorItem<int?>>)_sections);
        builder.AddComponentParameter(7, "DefaultLabel", LocalizationHelper.Localize(this, "Section"));
        builder.AddComponentParameter(8, "AllowClear", true);
        builder.AddComponentParameter(9, "IsLoading", _loading);
        builder.CloseComponent();

        builder.OpenComponent<DropdownSelector<int?>>(11);
        builder.AddComponentParameter(12, "SelectedValue", Filters.SelectedCategoryId);
        builder.AddComponentParameter(13, "SelectedValueChanged", EventCallback.Factory.Create<int?>(this, OnCategoryChanged));
        builder.AddComponentParameter(14, "Items", (IReadOnlyList<DropdownSelectorItem<int?>>)_categories);
        builder.AddComponentParameter(15, "DefaultLabel", LocalizationHelper.Localize(this, "Category"));
        builder.AddComponentParameter(16, "AllowClear", true);
        builder.AddComponentParameter(17, "IsLoading", _loading);
        builder.CloseComponent();

        builder.OpenComponent<DropdownSelector<int?>>(19);
        builder.AddComponentParameter(20, "SelectedValue", Filters.SelectedTypeId);
        builder.AddComponentParameter(21, "SelectedValueChanged", EventCallback.Factory.Create<int?>(this, OnTypeChanged));
        builder.AddComponentParameter(22, "Items", (IReadOnlyList<DropdownSelectorItem<int?>>)_types);
        builder.AddComponentParameter(23, "DefaultLabel", LocalizationHelper.Localize(this, "Type"));
        builder.AddComponentParameter(24, "AllowClear", true);
        builder.AddComponentParameter(25, "IsLoading", _loading);
        builder.CloseComponent();

        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        // The fetch happens once per component instance; the items are rebuilt in memory from this
        // list on every later change.
        _assetSections = await AssetManagerSectionsController.GetTinySections();
        UpdateDropdownItems();
        _loading = false;
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Sections always list all entries; categories and types narrow by the selections above them.
    /// Example: with section 2 and category 5 selected, categories come only from section 2 and
    /// types only from category 5 within it; with nothing selected, all categories and all types of
    /// every section appear.
    /// </summary>
    private void UpdateDropdownItems()
    {
        _sections = _assetSections
            .Select(x => new DropdownSelectorItem<int?>(x.Id, x.Name))
            .ToArray();

        // When a section is chosen only that section's categories count, otherwise the categories
        // of every section are flattened together.
        var categories = (Filters.SelectedSectionId.HasValue
            ? _assetSections.Where(x => x.Id == Filters.SelectedSectionId.Value).ToList()
            : _assetSections)
            .SelectMany(x => x.Categories);

        _categories = categories
            .Select(c => new DropdownSelectorItem<int?>(c.Id, c.Name))
            .ToArray();

        // The category filter runs over the already narrowed categories, so a category id outside
        // the chosen section yields no types.
        var types = (Filters.SelectedCategoryId.HasValue
            ? categories.Where(c => c.Id == Filters.SelectedCategoryId.Value)
            : categories)
            .SelectMany(x => x.Types);

        _types = types
            .Select(t => new DropdownSelectorItem<int?>(t.Id, t.Name))
            .ToArray();
    }

    private async Task OnSectionChanged(int? arg)
    {
        Filters.SelectedSectionId = arg;
        // Clearing category and type keeps them from pointing at entries of the previous section.
        Filters.SelectedTypeId = Filters.SelectedCategoryId = null;

        await SelectedValuesChangedInternal();
    }

    private async Task OnCategoryChanged(int? arg)
    {
        // A new category invalidates the chosen type, which may belong to another category.
        Filters.SelectedTypeId = null;
        Filters.SelectedCategoryId = arg;

        await SelectedValuesChangedInternal();
    }

    private async Task OnTypeChanged(int? arg)
    {
        Filters.SelectedTypeId = arg;

        await SelectedValuesChangedInternal();
    }

    private async Task SelectedValuesChangedInternal()
    {
        // Items are rebuilt before the parent is told, so the dropdowns and the reported Filters
        // agree; without a bound parent delegate only the rebuild happens.
        UpdateDropdownItems();

        if (SelectedValuesChanged.HasDelegate)
            await SelectedValuesChanged.InvokeAsync(Filters);
    }
}
