/*
 * Renders a textarea bound to the inherited CurrentValue, forwarding extra attributes and sending
 * changes to the inherited HandleInput.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Components.FormControls;

public class TextAreaInput : InputComponentBase<string>
{
    [Parameter] public int? Rows { get; set; }

    /// <summary>
    /// Defaults to a single space, so a placeholder attribute is always rendered unless overridden.
    /// </summary>
    [Parameter] public string Placeholder { get; set; } = " ";

    [Parameter] public bool Disabled { get; set; }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "textarea");
        // Added before the explicit attributes, so those later ones win on matching names.
        builder.AddMultipleAttributes(1, AdditionalAttributes);
        builder.AddAttribute(2, "value", CurrentValue);
        builder.AddAttribute(3, "class", "form-control " + Class);
        builder.AddAttribute(4, "placeholder", Placeholder);
        builder.AddAttribute(5, "rows", (object?)Rows);
        builder.AddAttribute(6, "disabled", Disabled);
        // onchange fires when the edit is committed, not on every keystroke.
        builder.AddAttribute(7, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, HandleInput));
        builder.CloseElement();
    }
}
