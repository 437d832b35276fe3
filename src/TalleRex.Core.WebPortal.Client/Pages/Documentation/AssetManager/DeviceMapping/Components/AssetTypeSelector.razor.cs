/*
 * Lets the user pick an asset type through three chained dropdowns (section, then category, then
 * type) and reports the chosen type id to the parent through AssetTypeIdChanged and OnChanged. On
 * start it walks upward from the given type id to find its category and section, then fills the
 * lists downward. Each change of section or category reloads the lists below it and drops choices
 * that no longer fit. Every reload ends in OnAssetTypeChanged, which tells the parent only when
 * the type id really changed.
 */
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Shared.Helpers;
using RenderTreeBuilder = Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.DeviceMapping.Components;

public class AssetTypeSelector : ComponentBase
{
    [Parameter]
    public int? AssetTypeId { get; set; }

    [Parameter]
    public EventCallback<int?> AssetTypeIdChanged { get; set; }

    [Parameter]
    public EventCallback<int?> OnChanged { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    [Inject]
    private IAssetManagerAssetTypesController TypesProxy { get; set; } = null!;

    [Inject]
    private IAssetManagerSectionsController SectionsProxy { get; set; } = null!;

    [Inject]
    private IAssetManagerCategoriesController CategoriesProxy { get; set; } = null!;

    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    private Select2Item[] _sections = [];
    private Select2Item[] _categories = [];
    private Select2Item[] _types = [];
    /// <summary>
    /// Current selections of the three dropdowns. OnAssetTypeChanged compares _typeId with the
    /// AssetTypeId parameter.
    /// </summary>
    private int? _sectionId;
    private int? _categoryId;
    private int? _typeId;

    /// <summary>
    /// Renders the three labelled selects in a fixed order. Each gets its items array and current
    /// id, a single-value callback that writes the id field, and a multi-value callback that starts
    /// the cascade.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<EditorWithLabel>(0);
        __builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<AssetTypeSelector>(this, "Section"));
        __builder.AddAttribute(2, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<Select2<Select2Item, int?>>(3);
            __builder2.AddComponentParameter(4, "Disabled", Disabled);
            __builder2.AddComponentParameter(5, "Items", _sections);
            __builder2.AddComponentParameter(6, "SelectedValuesChanged", EventCallback.Factory.Create<int?[]>(this, OnSectionIdChanged));
            __builder2.AddComponentParameter(7, "SelectedValue", _sectionId);
            __builder2.AddComponentParameter(8, "SelectedValueChanged", EventCallback.Factory.Create<int?>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _sectionId = __value, _sectionId)));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(9, "\r\n");
        __builder.OpenComponent<EditorWithLabel>(10);
        __builder.AddComponentParameter(11, "Label", LocalizationHelper.Localize<AssetTypeSelector>(this, "Category"));
        __builder.AddAttribute(12, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<Select2<Select2Item, int?>>(13);
            __builder2.AddComponentParameter(14, "Disabled", Disabled);
            __builder2.AddComponentParameter(15, "Items", _categories);
            __builder2.AddComponentParameter(16, "SelectedValuesChanged", EventCallback.Factory.Create<int?[]>(this, OnCategoryIdChanged));
            __builder2.AddComponentParameter(17, "SelectedValue", _categoryId);
            __builder2.AddComponentParameter(18, "SelectedValueChanged", EventCallback.Factory.Create<int?>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _categoryId = __value, _categoryId)));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(19, "\r\n\r\n");
        __builder.OpenComponent<EditorWithLabel>(20);
        __builder.AddComponentParameter(21, "Label", LocalizationHelper.Localize<AssetTypeSelector>(this, "AssetType"));
        __builder.AddAttribute(22, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<Select2<Select2Item, int?>>(23);
            __builder2.AddComponentParameter(24, "Disabled", Disabled);
            __builder2.AddComponentParameter(25, "Items", _types);
            __builder2.AddComponentParameter(26, "SelectedValuesChanged", EventCallback.Factory.Create<int?[]>(this, OnAssetTypeIdChanged));
            // Only the type list can be cleared. It shows the localized None placeholder when
            // nothing is chosen.
            __builder2.AddComponentParameter(27, "AllowClear", true);
            __builder2.AddComponentParameter(28, "PlaceHolder", LocalizationHelper.Localize<AssetTypeSelector>(this, "None"));
            __builder2.AddComponentParameter(29, "SelectedValue", _typeId);
            __builder2.AddComponentParameter(30, "SelectedValueChanged", EventCallback.Factory.Create<int?>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _typeId = __value, _typeId)));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        // The spinner stays up until the method returns, because await using disposes it at the
        // end of the scope.
        await using var spinner = await JsHelper.ShowSpinner(Js);
        _typeId = AssetTypeId;

        // Walks upward: the type gives its category, and the category gives its section. A null at
        // any step leaves everything above it null. Example: type 7 in category 3 of section 2
        // sets _categoryId to 3 and _sectionId to 2.
        var assetType = _typeId is null ? null : await TypesProxy.GetAssetType(_typeId.Value);
        _categoryId = assetType?.CategoryId;
        var category = _categoryId is null ? null : await CategoriesProxy.GetCategory(_categoryId.Value);
        _sectionId = category?.SectionId;

        var sections = await SectionsProxy.GetSections();
        _sections = sections.Select(o => new Select2Item()
        {
            Value = o.Id.ToString(System.Globalization.CultureInfo.InvariantCulture),
            Text = o.Name,
        }).ToArray();

        // Fills categories and then types for the found section. If AssetTypeId was set but no
        // type came back, the section is null and BindCategories clears _typeId, so the parent is
        // told the value is now null.
        await BindCategories(_sectionId);

        await base.OnInitializedAsync();
    }

    private async Task OnSectionIdChanged(int?[] values)
    {
        // An empty selection gives null, which clears both lower lists.
        await BindCategories(values.FirstOrDefault());
    }

    private async Task OnCategoryIdChanged(int?[] values)
    {
        // Reloads only the type list. The category id field itself is set by the single-value
        // callback.
        await BindTypes(values.FirstOrDefault());
    }

    private async Task OnAssetTypeIdChanged(int?[] values)
    {
        _typeId = values.FirstOrDefault();
        await OnAssetTypeChanged();
    }

    /// <summary>
    /// Rebuilds the category list for a section, then the type list for the kept category. Example:
    /// moving from section 2 to section 5 when category 3 belongs to section 2 clears _categoryId
    /// and _typeId and empties the types, and the parent receives null.
    /// </summary>
    private async Task BindCategories(int? sectionId)
    {
        try
        {
            if (sectionId is null)
            {
                _categories = [];
                _typeId = null;
                _categoryId = null;
            }
            else
            {
                // Loads every category and filters on the client by section.
                var categories = await CategoriesProxy.GetCategories();
                _categories = categories.Where(x => x.SectionId == sectionId).Select(o => new Select2Item()
                {
                    Value = o.Id.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    Text = o.Name,
                }).ToArray();

                // Keeps the current category only if it appears among the new items. A null id
                // fails the > 0 test and is left as it is.
                if (_categoryId > 0 && !Array.Exists(_categories, x => x.Id == $"{_categoryId}"))
                {
                    _categoryId = null;
                    _typeId = null;
                }
            }

            // Runs even when the category was just cleared, so the type list is emptied too.
            await BindTypes(_categoryId);
        }
        catch (Exception ex)
        {
            // A failed load is shown as a toast rather than thrown, so the fields keep whatever
            // values they had reached.
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // BindTypes has usually made this check already and updated AssetTypeId, so this call
            // raises nothing new unless the load failed before BindTypes ran.
            await OnAssetTypeChanged();
        }
    }

    private async Task BindTypes(int? categoryId)
    {
        try
        {
            if (categoryId is null)
            {
                _types = [];
                _typeId = null;
            }
            else
            {
                var types = await TypesProxy.GetAssetTypes();
                _types = types.Where(x => x.CategoryId == categoryId).Select(o => new Select2Item()
                {
                    Value = o.Id.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    Text = o.Name,
                }).ToArray();

                // Drops the chosen type if it is not in the new category's list.
                if (_typeId > 0 && !Array.Exists(_types, x => x.Id == $"{_typeId}"))
                {
                    _typeId = null;
                }
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            await OnAssetTypeChanged();
        }
    }

    /// <summary>
    /// Updates AssetTypeId before raising the callbacks, so the repeated calls from nested finally
    /// blocks fire only once per real change. Both callbacks receive the same id.
    /// </summary>
    private async Task OnAssetTypeChanged()
    {
        if (_typeId != AssetTypeId)
        {
            AssetTypeId = _typeId;
            await AssetTypeIdChanged.InvokeAsync(_typeId);
            await OnChanged.InvokeAsync(_typeId);
        }
    }
}
