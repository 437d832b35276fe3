/*
 * Wraps the framework ValidationMessage in a div with the "custom-validation-container" class. It
 * passes For through unchanged, so the inner component still finds and shows the messages for the
 * field that expression selects.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Components.FormControls;

public class CustomValidationMessage<T> : ComponentBase
{

    #region Properties

    [Parameter]
    public Expression<Func<T>>? For { get; set; }

    #endregion

    #region Methods

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "custom-validation-container");
        builder.OpenComponent<ValidationMessage<T>>(3);
        builder.AddComponentParameter(4, "For", For);
        builder.CloseComponent();
        builder.CloseElement();
    }

    #endregion

}
