/*
 * Renders a select whose options are the numeric values of the enum type in EnumType, bound
 * two-way to CurrentValue. A change parses the chosen option to an int, stores it locally and
 * raises CurrentValueChanged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Components.Widgets;

public class SizeSelector : ComponentBase
{
    [Parameter]
    public int CurrentValue { get; set; }

    [Parameter]
    public EventCallback<int> CurrentValueChanged { get; set; }

    [Parameter]
    public Type EnumType { get; set; }

    /// <summary>
    /// Enum.GetValues runs again on each access, and a null EnumType throws ArgumentNullException.
    /// </summary>
    public Array EnumValues => Enum.GetValues(EnumType);

    private int Value
    {
        get => CurrentValue;
        set
        {
            CurrentValue = value;
            CurrentValueChanged.InvokeAsync(value);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "page-size-selector");

        builder.OpenElement(2, "select");
        builder.AddAttribute(3, "class", "form-control custom-select");
        builder.AddAttribute(4, "value", BindConverter.FormatValue(Value));
        builder.AddAttribute(5, "onchange", EventCallback.Factory.CreateBinder(this, (int selected) => Value = selected, Value));
        builder.SetUpdatesAttributeName("value");

        // Unboxing to int requires an int-based enum. Each option shows the number itself, such as
        // 25, not the member's name.
        foreach (int size in EnumValues)
        {
            builder.OpenElement(6, "option");
            builder.AddAttribute(7, "value", size);
            builder.AddContent(8, size);
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }
}
