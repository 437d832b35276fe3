/*
 * Shows fixed text after the wrapped content by delegating to TrailingWrapper. ChildContent
 * becomes the wrapper's body and Text becomes its trailing content.
 */
using System;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Components.FormControls;

public class TrailingTextWrapper : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<TrailingWrapper>(0);
        // Class is always passed, so TrailingWrapper receives this value, null included, in place
        // of its own d-flex default.
        __builder.AddComponentParameter(1, "Class", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Class));
        __builder.AddAttribute(2, "Body", (MulticastDelegate)(RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) =>
        {
            __builder2.AddContent(3, ChildContent);
        }));
        // This trailing fragment is never null, so the text box renders even when Text is empty.
        __builder.AddAttribute(4, "TrailingContent", (MulticastDelegate)(RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) =>
        {
            __builder2.AddContent(5, Text);
        }));
        __builder.CloseComponent();
    }

    [Parameter]
    [EditorRequired]
    public RenderFragment ChildContent { get; set; }

    [Parameter]
    [EditorRequired]
    public string Text { get; set; }

    [Parameter]
    public string Class { get; set; }
}
