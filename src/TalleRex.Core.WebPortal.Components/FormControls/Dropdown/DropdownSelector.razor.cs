using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Components.FormControls.Dropdown;

/// <summary>
/// Base for pickers whose options a subclass loads in LoadAsync; it keeps the single and multiple
/// selection in step and reports every change to the form.
/// </summary>
public abstract class DropdownSelectorBase<TValue> : EditorComponentBase
{
    #region Fields, Properties and Indexers


    /// <summary>
    /// Resolves the CSS class applied to the picker root element.
    /// Subclasses can extend this rather than reimplement it.
    /// </summary>
    protected virtual string ResolveCssClass() => ("styled-as-input " + this.Class).Trim();

    /// <summary>
    /// Loading lasts until the subclass assigns either Items or Groups; an empty array counts as
    /// loaded.
    /// </summary>
    protected bool IsLoading => this.Items == null && this.Groups == null;

    /// <summary>
    /// Flat options, set by the sub-class while loading.
    /// </summary>
    protected DropdownSelectorItem<TValue>[]? Items { get; set; }

    /// <summary>
    /// Grouped options, set by the sub-class while loading.
    /// </summary>
    protected DropdownSelectorGroup<TValue>[]? Groups { get; set; }


    #region Parameters

    /// <summary>
    /// Defaults to an empty array, so consumers never receive a null selection list.
    /// </summary>
    [Parameter]
    public TValue[] SelectedValues { get; set; } = Array.Empty<TValue>();
    [Parameter]
    public string? Class { get; set; }
    [Parameter]
    public bool Disabled { get; set; }
    [Parameter]
    public bool Multiple { get; set; }
    [Parameter]
    public bool AllowClear { get; set; }
    [Parameter]
    public EventCallback<TValue[]> SelectedValuesChanged { get; set; }
    [Parameter]
    public TValue SelectedValue { get; set; } = default!;
    [Parameter]
    public EventCallback<TValue> SelectedValueChanged { get; set; }
    [Parameter]
    public EventCallback<TValue[]> OnChanged { get; set; }

    #endregion

    #endregion
    #region Virtual Members

    /// <summary>
    /// Whether the inner <c>&lt;DropdownSelector&gt;</c> renders its search box at all.
    /// Simple dropdowns can hide it; large multi-selects may want it always on.
    /// </summary>
    protected virtual bool ShowSearch => true;

    /// <summary>
    /// Whether the component renders a Spinner while neither items nor groups have been loaded yet.
    /// </summary>
    protected virtual bool ShowSpinnerWhileLoading => false;

    // One resource manager per concrete component type, named after the type's full name
    private static readonly System.Collections.Concurrent.ConcurrentDictionary<Type, System.Resources.ResourceManager> _resourceCache = new();

    /// <summary>
    /// Placeholder text comes from resources named after this concrete type, so each subclass needs
    /// its own resource file with these keys.
    /// </summary>
    protected virtual string DefaultLabel => Localize(Multiple ? "PlaceHolder.Multiple" : "PlaceHolder.One");

    /// <summary>
    /// Resolves a resource string for the concrete component type and returns the key itself when
    /// the string or the resource file is missing.
    /// </summary>
    private string Localize(string key)
    {
        // The resource manager is built once per concrete type and shared across instances and
        // threads.
        var resourceManager = _resourceCache
            .GetOrAdd(GetType(), static t =>
            {
                string baseName;
                if (t.IsGenericType)
                {
                    // A generic type's resources use the definition name without its arity suffix,
                    // so all closed forms share one file.
                    var def = t.GetGenericTypeDefinition().FullName;
                    // "TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelectorBase`1"
                    //   -> strip the `N suffix so it matches the .resx name
                    baseName = def?.Split('`').FirstOrDefault();
                }
                else
                {
                    baseName = t.FullName;
                }
                // The resources are looked up in the assembly that declares the concrete type, not
                // in this base assembly.
                return new System.Resources.ResourceManager(baseName, t.Assembly);

            });
        try
        {
            return resourceManager.GetString(key)
                ?? key;       // fall back to the raw key if missing — never crash the UI
        }
        catch (System.Resources.MissingManifestResourceException)
        {
            return key;
        }
    }
    #endregion
    #region Methods

    /// <summary>
    /// Options load before base initialization, so Items or Groups may already be set on the first
    /// render.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await LoadAsync();
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Multi-select change: the first value becomes the single value, or the type default when none
    /// are selected.
    /// </summary>
    private async Task OnSelectedValuesChangedHandler(IReadOnlyList<TValue> values)
    {
        SelectedValues = values.ToArray();
        SelectedValue = SelectedValues.FirstOrDefault()!;

        // The list callback fires before the single one here, the reverse of the single-value
        // handler; both are raised on every change.
        await SelectedValuesChanged.InvokeAsync(SelectedValues);
        await SelectedValueChanged.InvokeAsync(SelectedValue);
        // The subclass hook runs after both bindings are updated and before OnChanged and the form
        // notification.
        await OnSelectionAppliedAsync(SelectedValues);
        await OnChanged.InvokeAsync(SelectedValues);
        // Field change is notified last, so form validation sees the already-updated values.
        NotifyFieldChanged();
    }

    private async Task OnSelectedValueChangedHandler(TValue value)
    {
        SelectedValue = value;
        // Clearing to null yields an empty list rather than a list holding null.
        SelectedValues = value is null ? Array.Empty<TValue>() : new[] { value };

        await SelectedValueChanged.InvokeAsync(SelectedValue);
        await SelectedValuesChanged.InvokeAsync(SelectedValues);
        await OnSelectionAppliedAsync(SelectedValues);
        await OnChanged.InvokeAsync(SelectedValues);
        NotifyFieldChanged();
    }

    /// <summary>
    /// Loads items and/or groups from sub-class
    /// </summary>
    protected abstract Task LoadAsync();

    /// <summary>
    /// Called after the user picks one or more values — subclasses override this to
    /// add DB-write behaviors without touching the picker markup.
    /// Default: no-op.
    /// </summary>
    protected virtual Task OnSelectionAppliedAsync(TValue[] values) => Task.CompletedTask;

    #endregion

    #region Build Render Tree
    /// <summary>
    /// Renders a bootstrap-style dropdown wrapper around the shared DropDownSelector control.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Only subclasses that opt in replace the picker with a spinner; otherwise the picker
        // renders with IsLoading set.
        if (ShowSpinnerWhileLoading && IsLoading)
        {
            // Let the editor show a generic "loading…" affordance while the flat-
            // items + grouped-tree queries resolve. The actual rendering is still
            // owned by the inner <DropdownSelector/>.
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "form-control dropdown-selector-loading");
            __builder.OpenComponent<Spinner>(2);
            __builder.AddComponentParameter(3, "DisplayLabel", true);
            __builder.CloseComponent();
            __builder.CloseElement();
            // Returning here keeps the picker unrendered until loading ends, so no selection
            // events can arrive meanwhile.
            return;
        }

        __builder.OpenComponent<DropdownSelector<TValue>>(0);
        // Null collections are passed as empty arrays so the inner selector never receives null.
        __builder.AddComponentParameter(1, "Items", Items ?? Array.Empty<DropdownSelectorItem<TValue>>());
        __builder.AddComponentParameter(2, "Groups", Groups ?? Array.Empty<DropdownSelectorGroup<TValue>>());
        __builder.AddComponentParameter(3, "SelectedValues", SelectedValues);
        __builder.AddComponentParameter(4, "SelectedValuesChanged", EventCallback.Factory.Create<IReadOnlyList<TValue>>(this, OnSelectedValuesChangedHandler));
        __builder.AddComponentParameter(5, "SelectedValue", SelectedValue);
        __builder.AddComponentParameter(6, "SelectedValueChanged", EventCallback.Factory.Create<TValue>(this, OnSelectedValueChangedHandler));
        __builder.AddComponentParameter(7, "Multiple", Multiple);
        __builder.AddComponentParameter(8, "Disabled", Disabled);
        __builder.AddComponentParameter(9, "AllowClear", AllowClear);
        __builder.AddComponentParameter(10, "ShowSearch", ShowSearch);
        __builder.AddComponentParameter(11, "IsLoading", IsLoading);
        __builder.AddComponentParameter(12, "Class", this.ResolveCssClass());
        __builder.AddComponentParameter(13, "DefaultLabel", this.DefaultLabel);
        __builder.CloseComponent();
    }
    #endregion
}
/// <summary>
/// A group of related options rendered beneath a shared heading.
/// Useful when the end-user would benefit from visual separation
/// between categories — e.g. “Recommended” vs. “Other fields”.
/// </summary>
public class DropdownSelectorGroup<TValue>
{
    /// <summary>
    /// The heading text of the group.
    /// </summary>
    public string Text { get; set; } = string.Empty;

    /// <summary>
    /// The options that belong to this heading.
    /// Order is preserved as supplied — pre-sort if you want a specific order.
    /// </summary>
    public IReadOnlyList<DropdownSelectorItem<TValue>> Items { get; set; } = Array.Empty<DropdownSelectorItem<TValue>>();

    public DropdownSelectorGroup()
    {
    }

    /// <summary>
    /// The items list is stored as given, not copied, and its order is kept.
    /// </summary>
    public DropdownSelectorGroup(string text, IReadOnlyList<DropdownSelectorItem<TValue>> items)
    {
        Text = text;
        Items = items;
    }
}
/// <summary>
/// A single selectable option: a value, an optional localised label,
/// and a disabled flag.
/// </summary>
public class DropdownSelectorItem<TValue>
{
    /// <summary>
    /// The underlying data value.  Used when writing back to the model.
    /// </summary>
    public TValue Key { get; set; } = default!;

    public string Label { get; set; } = string.Empty;

    /// <summary>
    /// When <c>true</c> the option is rendered but not selectable.
    /// Useful for greyed-out or unavailable choices.
    /// </summary>
    public bool Disabled { get; set; }

    /// <summary>
    /// Optional icon CSS class, e.g. <c>"fad fa-users"</c>.  Omit for no icon.
    /// </summary>
    public string? IconClass { get; set; }

    public DropdownSelectorItem()
    {
    }

    /// <summary>
    /// Options are enabled and have no icon unless stated.
    /// </summary>
    public DropdownSelectorItem(TValue key, string label, bool disabled = false, string? iconClass = null)
    {
        Key = key;
        Label = label;
        Disabled = disabled;
        IconClass = iconClass;
    }
}
