using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Components.FormControls.Dropdown;

/// <summary>
/// Component that renders a <see cref="DropdownSelector{TValue}"/> for multi selecting values from an Enum.
/// </summary>
public class EnumMultiDropdownSelector<T> : ComponentBase where T : struct, Enum
{
    /// <inheritdoc />
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<DropdownSelector<T>>(0);
        __builder.AddComponentParameter(1, "Class", Class);
        __builder.AddComponentParameter(2, "Items", GetItems());
        __builder.AddComponentParameter(3, "Multiple", true);
        __builder.AddComponentParameter(4, "ShowSearch", true);
        __builder.AddComponentParameter(5, "ShowTags", true);
        __builder.AddComponentParameter(6, "ShowTagsBelow", true);
        __builder.AddComponentParameter(7, "AllowClear", AllowClear);
        __builder.AddComponentParameter(8, "Disabled", Disabled);
        // The array is passed as the read-only list the inner selector expects.
        __builder.AddComponentParameter(9, "SelectedValues", (IReadOnlyList<T>)SelectedValues);
        __builder.AddComponentParameter(10, "SelectedValuesChanged", EventCallback.Factory.Create<IReadOnlyList<T>>(this, OnSelectedValuesChanged));
        __builder.AddComponentParameter(11, "DefaultLabel", DefaultLabel);
        __builder.CloseComponent();
    }

    /// <summary>
    /// Collection of selected enum values.
    /// </summary>
    [Parameter]
    public T[] SelectedValues { get; set; } = Array.Empty<T>();

    /// <summary>
    /// An <see cref="EventCallback{TValue}" /> that is raised when the <see cref="SelectedValues"/> is changed.
    /// </summary>
    [Parameter]
    public EventCallback<T[]> SelectedValuesChanged { get; set; }

    /// <summary>
    /// Classes applied to the Dropdown.
    /// </summary>
    [Parameter]
    public string Class { get; set; } = "styled-as-input";

    /// <summary>
    /// If True, the Dropdown will be disabled.
    /// </summary>
    [Parameter]
    public bool Disabled { get; set; }

    /// <summary>
    /// The Text that displays on the Dropdown when no item has been selected.
    /// </summary>
    [Parameter]
    public string DefaultLabel { get; set; } = "";

    /// <summary>
    /// If True, allows the user to clear all selections.
    /// </summary>
    [Parameter]
    public bool AllowClear { get; set; }

    /// <summary>
    /// Individual enum values to exclude from the list.
    /// </summary>
    [Parameter]
    public T[] ExcludeArray { get; set; }

    /// <summary>
    /// Unlike the single selector, items are sorted by localized label, so order changes with
    /// culture.
    /// </summary>
    private IReadOnlyList<DropdownSelectorItem<T>> GetItems() =>
        Enum.GetValues(typeof(T))
            .Cast<T>()
            .Where(v => ExcludeArray?.Contains(v) != true)
            .Select(v => new DropdownSelectorItem<T>(v, Localizer[v.ToString()]))
            .OrderBy(i => i.Label)
            .ToArray();

    /// <summary>
    /// Copies to an array because the parent callback takes T[] while the inner selector reports a
    /// read-only list.
    /// </summary>
    private Task OnSelectedValuesChanged(IReadOnlyList<T> values) =>
        SelectedValuesChanged.InvokeAsync(values.ToArray());

    [Inject]
    private IStringLocalizer<T> Localizer { get; set; }
}
