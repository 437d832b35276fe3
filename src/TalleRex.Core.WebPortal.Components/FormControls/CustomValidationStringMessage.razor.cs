/*
 * Shows one caller-supplied Message, styled like a validation message, inside the same container
 * class used by the other validation wrappers. It does not depend on any EditContext.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Components.FormControls;

public class CustomValidationStringMessage : ComponentBase
{
    #region Properties

    [Parameter]
    public string? Message { get; set; }

    [Parameter]
    public bool IsVisible { get; set; }

    #endregion

    #region Methods

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // When IsVisible is false nothing is emitted at all, not even the empty container,
        // whatever Message holds.
        if (!IsVisible)
            return;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "custom-validation-container");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "validation-message");
        builder.AddContent(6, Message);
        builder.CloseElement();
        builder.CloseElement();
    }

    #endregion
}
