/*
 * Renders up to three cascading dropdowns (section, then category, then asset type) and reports
 * matching asset ids to the parent through FilterChanged. Sections load once at initialization.
 * Choosing a section or category clears every level below it, then fetches the full category or
 * type list and keeps only entries whose parent id equals the choice. Each change ends in
 * OnFilterChanged, which queries FilterAssets for UserId with the current three ids. A lower
 * dropdown is rendered only while its item array is non-null, so a cleared or failed load hides it
 * and everything beneath it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.PhotoGallery.Components;

public class AssetsFilter : ComponentBase
{
    [Inject] private IAssetManagerSectionsController AssetManagerSectionsController { get; set; } = null!;
    [Inject] private IAssetManagerCategoriesController AssetManagerCategoriesController { get; set; } = null!;
    [Inject] private IAssetManagerAssetTypesController AssetManagerAssetTypesController { get; set; } = null!;
    [Inject] private IAssetManagerAssetsController AssetManagerAssetsController { get; set; } = null!;
    [Inject] private IJSRuntime Js { get; set; } = null!;
    
    [Parameter] public int UserId { get; set; }
    [Parameter] public EventCallback<int[]> FilterChanged { get; set; }
    
    /// <summary>
    /// _sections starts as an empty array so the first dropdown can render before
    /// OnInitializedAsync finishes. The other two arrays use null to mean "not shown". At every
    /// level an id of 0 means nothing is chosen.
    /// </summary>
    private DropdownSelectorItem<int>[] _sections = Array.Empty<DropdownSelectorItem<int>>();
    private int _sectionId = 0;
    
    private DropdownSelectorItem<int>[]? _categories = null;
    private int _categoryId = 0;

    private DropdownSelectorItem<int>[]? _types = null;
    private int _typeId = 0;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "assets-filter");
        builder.AddAttribute(2, "b-0d54d75f91");

        builder.OpenComponent<DropdownSelector<int>>(3);
        builder.AddComponentParameter(4, "Items", _sections);
        // OnItemSelected runs the cascade and the filter query, while SelectedValueChanged below
        // only mirrors the value into _sectionId. Both write the same field.
        builder.AddComponentParameter(5, "OnItemSelected", EventCallback.Factory.Create<int>(this, OnSectionIdChanged));
        builder.AddComponentParameter(6, "AllowClear", true);
        builder.AddComponentParameter(7, "DefaultLabel", LocalizationHelper.Localize(this, "SelectSection", null));
        builder.AddComponentParameter(8, "SelectedValue", _sectionId);
        builder.AddComponentParameter(9, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, value => _sectionId = value));
        builder.CloseComponent();

        // The type dropdown is nested inside this check, so it can only appear once a category
        // list exists.
        if (_categories != null)
        {
            builder.OpenComponent<DropdownSelector<int>>(10);
            builder.AddComponentParameter(11, "Items", _categories);
            builder.AddComponentParameter(12, "OnItemSelected", EventCallback.Factory.Create<int>(this, OnCategoryIdChanged));
            builder.AddComponentParameter(13, "AllowClear", true);
            builder.AddComponentParameter(14, "DefaultLabel", LocalizationHelper.Localize(this, "SelectCategory", null));
            builder.AddComponentParameter(15, "SelectedValue", _categoryId);
            builder.AddComponentParameter(16, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, value => _categoryId = value));
            builder.CloseComponent();

            if (_types != null)
            {
                builder.OpenComponent<DropdownSelector<int>>(17);
                builder.AddComponentParameter(18, "Items", _types);
                builder.AddComponentParameter(19, "OnItemSelected", EventCallback.Factory.Create<int>(this, OnTypeIdChanged));
                builder.AddComponentParameter(20, "AllowClear", true);
                builder.AddComponentParameter(21, "DefaultLabel", LocalizationHelper.Localize(this, "SelectType", null));
                builder.AddComponentParameter(22, "SelectedValue", _typeId);
                builder.AddComponentParameter(23, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, value => _typeId = value));
                builder.CloseComponent();
            }
        }

        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        var sections = await AssetManagerSectionsController.GetSections();
        
        // Each section becomes an item keyed by its id and labelled with its name.
        _sections = sections.Select(o => new DropdownSelectorItem<int>(o.Id, o.Name, false)).ToArray();
        
        await base.OnInitializedAsync();
    }

    private async Task OnSectionIdChanged(int value)
    {
        // Lower levels are cleared before anything is loaded, so a stale category or type id never
        // reaches the filter query alongside a new section, and their dropdowns vanish until
        // reloaded.
        _sectionId = value;
        _categoryId = 0;
        _categories = null;
        _typeId = 0;
        _types = null;
        
        // Clearing the section (value 0) skips the load and leaves categories hidden, but it still
        // raises a filter change.
        if (_sectionId != 0)
        {
            await BindCategories(_sectionId);
        }
        
        await OnFilterChanged();
    }

    private async Task OnCategoryIdChanged(int value)
    {
        // Only the type level is reset here, because the section choice stays valid.
        _categoryId = value;
        _typeId = 0;
        _types = null;
        
        if (_categoryId != 0)
        {
            await BindTypes(_categoryId);
        }
        
        await OnFilterChanged();
    }

    private async Task OnTypeIdChanged(int value)
    {
        _typeId = value;

        await OnFilterChanged();
    }
    
    /// <summary>
    /// Fetches every category and keeps those whose SectionId equals the argument. On failure the
    /// error is toasted and _categories stays null, because the caller already cleared it, so the
    /// category dropdown stays hidden.
    /// </summary>
    private async Task BindCategories(int? sectionId)
    {
        try
        {
            var categories = await AssetManagerCategoriesController.GetCategories();
            
            _categories = categories.Where(x => x.SectionId == sectionId).Select(o => new DropdownSelectorItem<int>(o.Id, o.Name, false)).ToArray();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }

    /// <summary>
    /// Works the same way as BindCategories, one level down: all asset types are fetched, then
    /// filtered by CategoryId.
    /// </summary>
    private async Task BindTypes(int? categoryId)
    {
        try
        {
            var types = await AssetManagerAssetTypesController.GetAssetTypes();
            
            _types = types.Where(x => x.CategoryId == categoryId).Select(o => new DropdownSelectorItem<int>(o.Id, o.Name, false)).ToArray();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }
    
    private async Task OnFilterChanged()
    {
        // With no listener attached, nothing is sent and no server query is made.
        if (FilterChanged.HasDelegate)
        {
            // No section means no filter: the parent gets an empty array and the server is not
            // queried.
            if (_sectionId == 0)
            {
                await FilterChanged.InvokeAsync([]);
            }
            else
            {
                // Category and type ids may still be 0 here and are passed unchanged.
                var filteredAssets = await AssetManagerAssetsController.FilterAssets(UserId, new FilterAssetsModel
                {
                    SectionId = _sectionId,
                    CategoryId = _categoryId,
                    TypeId = _typeId
                });
                
                var ids = filteredAssets.Select(x => x.Id).ToArray();

                // When nothing matches, the single id -1 is sent instead, so the parent receives a
                // non-empty array. This keeps "active filter with no results" distinct from the
                // empty array that means no section is chosen.
                if (ids.Length == 0)
                {
                    ids = [-1];
                }
                
                await FilterChanged.InvokeAsync(ids);  
            }
        }
    }
}
