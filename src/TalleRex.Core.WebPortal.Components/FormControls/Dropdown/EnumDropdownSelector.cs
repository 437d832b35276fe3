using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Components.FormControls.Dropdown;

/// <summary>
/// Component that renders a <see cref="DropdownSelector{TValue}"/> of Enum values.
/// </summary>
public class EnumDropdownSelector<TEnum> : ComponentBase where TEnum : struct, Enum
{
    /// <inheritdoc />
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<DropdownSelector<TEnum?>>(0);
        __builder.AddComponentParameter(1, "Class", Class);
        __builder.AddComponentParameter(2, "SelectedValue", Value);
        __builder.AddComponentParameter(3, "SelectedValueChanged", EventCallback.Factory.Create<TEnum?>(this, ValueChanged));
        __builder.AddComponentParameter(4, "Items", GetItems());
        __builder.AddComponentParameter(5, "Disabled", Disabled);
        __builder.AddComponentParameter(6, "IsLoading", IsLoading);
        __builder.AddComponentParameter(7, "LoadingText", LoadingText);
        __builder.AddComponentParameter(8, "HideCheckmarks", HideCheckmarks);
        __builder.AddComponentParameter(9, "DefaultLabel", DefaultLabel);
        __builder.CloseComponent();
    }

    /// <summary>
    /// The selected value.
    /// </summary>
    [Parameter]
    public TEnum? Value { get; set; }

    /// <summary>
    /// An <see cref="EventCallback{TValue}" /> that is raised when the <see cref="Value"/> is changed.
    /// </summary>
    [Parameter]
    public EventCallback<TEnum?> ValueChanged { get; set; }

    /// <summary>
    /// Classes applied to the Dropdown.
    /// </summary>
    [Parameter]
    public string Class { get; set; }

    /// <summary>
    /// If True, the Dropdown will be disabled.
    /// </summary>
    [Parameter]
    public bool Disabled { get; set; }

    /// <summary>
    /// The text to display when <see cref="IsLoading"/> is true.
    /// </summary>
    [Parameter]
    public string LoadingText { get; set; } = "Loading...";

    /// <summary>
    /// If True, the items aren't fully loaded yet, and will only render a Spinner.
    /// </summary>
    [Parameter]
    public bool IsLoading { get; set; }

    /// <summary>
    /// The Text that displays on the Dropdown when no item has been selected.
    /// </summary>
    [Parameter]
    public string DefaultLabel { get; set; } = "";

    /// <summary>
    /// When True, no checkmarks will show for items in the dropdown.
    /// </summary>
    [Parameter]
    public bool HideCheckmarks { get; set; }

    /// <summary>
    /// Flags that we're going to exclude from the list.
    /// </summary>
    [Parameter]
    public TEnum? Exclude { get; set; }

    /// <summary>
    /// Individual enum values to exclude from the list.
    /// </summary>
    [Parameter]
    public TEnum[] ExcludeArray { get; set; }

    /// <summary>
    /// When True, the first enum value in the enum definition is automatically selected.
    /// </summary>
    [Parameter]
    public bool IsFirstSelectedByDefault { get; set; }

    /// <inheritdoc />
    protected override async Task OnParametersSetAsync()
    {
        // Runs on every parameter set, so a parent that resets Value to null gets the first value
        // selected again.
        if (IsFirstSelectedByDefault && !Value.HasValue)
        {
            // Casting to TEnum? makes FirstOrDefault return null for an enum with no members instead
            // of its zero value.
            var firstValue = Enum.GetValues(typeof(TEnum)).Cast<TEnum?>().FirstOrDefault();
            if (firstValue.HasValue)
            {
                Value = firstValue;
                // Pushes the default back to the parent so both sides agree on the selection.
                await ValueChanged.InvokeAsync(Value);
            }
        }
    }

    /// <summary>
    /// Items are sorted by underlying numeric value, so the list follows enum order rather than
    /// label order.
    /// </summary>
    private IReadOnlyList<DropdownSelectorItem<TEnum?>> GetItems() =>
        Enum.GetValues(typeof(TEnum))
            .Cast<TEnum>()
            .Distinct() // an alias name lists its value once
            .Where(IsIncluded)
            .OrderBy(v => v)
            .Select(v => new DropdownSelectorItem<TEnum?>(v, Localizer[v.ToString()]))
            .ToArray();

    private bool IsIncluded(TEnum value)
    {
        // HasFlag is true when every bit of value is set in Exclude, so a zero-valued member is
        // always excluded whenever Exclude has a value.
        var notExcluded = !Exclude.HasValue || !Exclude.Value.HasFlag(value);
        // A null ExcludeArray excludes nothing.
        var notInArray = ExcludeArray?.Contains(value) != true;
        return notExcluded && notInArray;
    }

    [Inject]
    private IStringLocalizer<TEnum> Localizer { get; set; }
}
