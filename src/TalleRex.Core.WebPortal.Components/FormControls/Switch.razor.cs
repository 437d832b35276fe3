using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace TalleRex.Core.WebPortal.Components.FormControls;

#pragma warning disable CA1030 // Use events where appropriate

/// <summary>
/// Renders a boolean switch with reactive-friendly event fallbacks.
/// </summary>
public class Switch : ComponentBase
{
    /// <summary>
    /// Gets or sets the bound boolean value.
    /// </summary>
    [Parameter]
    public bool Value { get; set; }

    /// <summary>
    /// Gets or sets the two-way binding callback for the value.
    /// </summary>
    [Parameter]
    public EventCallback<bool> ValueChanged { get; set; }

    /// <summary>
    /// Gets or sets a fallback callback invoked on change.
    /// </summary>
    [Parameter]
    public EventCallback<bool> OnChanged { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the switch is disabled.
    /// </summary>
    [Parameter]
    public bool Disabled { get; set; }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "label");
        builder.AddAttribute(1, "class", "brilalin-switch " + (Disabled ? "is-disabled" : ""));

        builder.OpenElement(2, "input");
        builder.AddAttribute(3, "type", "checkbox");
        builder.AddAttribute(4, "class", "brilalin-switch-input");
        builder.AddAttribute(5, "checked", Value);
        builder.AddAttribute(6, "disabled", Disabled);
        builder.AddAttribute(7, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnInputChanged));
        builder.CloseElement();

        builder.AddMarkupContent(8,
            "<span class=\"brilalin-switch-track\"><span class=\"brilalin-switch-thumb\"></span></span>");

        builder.CloseElement();
    }

    /// <summary>
    /// A non-bool event value becomes false. The local value is updated before both callbacks so
    /// the switch reflects the change even without binding.
    /// </summary>
    private async Task OnInputChanged(ChangeEventArgs e)
    {
        var newValue = e.Value is bool value && value;
        Value = newValue;

        await ValueChanged.InvokeAsync(newValue);
        await OnChanged.InvokeAsync(newValue);
    }
}
