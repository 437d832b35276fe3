/*
 * A Blazor component that wraps its child content in a flex div and, when AllowUserControlVisible
 * is set, appends a localized checkbox beside it. The checkbox shows IsAllowUserControl and
 * reports toggles through IsAllowUserControlChanged, so a parent can bind the value two ways.
 */
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines.Components;

public class AllowUserControl : ComponentBase
{
    [Parameter, EditorRequired]
    public RenderFragment ChildContent { get; set; } = null!;

    [Parameter]
    public bool AllowUserControlVisible { get; set; }

    [Parameter]
    public bool IsAllowUserControl { get; set; }

    [Parameter]
    public string Class { get; set; } = null!;
    
    [Parameter]
    public EventCallback<bool> IsAllowUserControlChanged { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The sequence numbers are fixed literals, so render diffing can match the checkbox across
        // renders whether or not it appears.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex " + Class);
        builder.AddContent(2, ChildContent);
        if (AllowUserControlVisible)
        {
            builder.OpenComponent<CheckBox>(3);
            builder.AddComponentParameter(4, "Class", "ml-4 text-nowrap");
            builder.AddComponentParameter(5, "Label",
                LocalizationHelper.Localize<AllowUserControl>(this, "AllowUserControl", null));
            builder.AddComponentParameter(6, "Checked", IsAllowUserControl);
            // Toggles go straight to the parent's callback, and this component keeps no copy of
            // the value.
            builder.AddComponentParameter(7, "CheckedChanged",
                EventCallback.Factory.Create<bool>(this, IsAllowUserControlChanged));
            builder.CloseComponent();
        }

        builder.CloseElement();
    }
}
