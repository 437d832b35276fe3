using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Core.WebPortal.Components.Helpers;

namespace TalleRex.Core.WebPortal.Components.Alert;

/// <summary>
/// Represents <see cref="Alert"/> component with styles and custom properties
/// </summary>
public class Alert : ComponentBase
{
    /// <summary>
    /// An element <see cref="ChildContent"/> inside the <see cref="Alert"/> component page or another component
    /// </summary>
    [Parameter]
    public RenderFragment ChildContent
    {
        get; set;
    }

    /// <summary>
    /// Type of the <see cref="Alert"/>. The main purpose is to change an <see cref="Alert"/> component themeing
    /// </summary>
    [Parameter]
    public AlertStyle Style
    {
        get; set;
    }

    /// <summary>
    /// CSS class that defines the style of the <see cref="Alert"/> component
    /// </summary>
    [Parameter]
    public string Class
    {
        get; set;
    }

    /// <summary>
    /// Specifies if <see cref="Alert"/> can be closed
    /// </summary>
    [Parameter]
    public bool Closable
    {
        get; set;
    }

    /// <summary>
    /// Component-local state only, and it is lost when the component is recreated.
    /// </summary>
    private bool isClosed;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        // Hidden with CSS rather than removed, so the child content stays in the DOM.
        builder.AddAttribute(1, "style", isClosed ? "display:none" : "");
        // Each enum field needs a Text attribute for its class name. A null Class leaves only a
        // trailing space.
        builder.AddAttribute(2, "class", "alert " + EnumHelper.GetText(Style) + " " + Class);
        builder.AddAttribute(3, "role", "alert");
        builder.AddContent(4, ChildContent);

        if (Closable)
        {
            builder.OpenElement(5, "button");
            builder.AddAttribute(6, "type", "button");
            builder.AddAttribute(7, "class", "close");
            // Uses an event callback created for this component, so a re-render follows the click.
            builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseAlert));
            builder.AddAttribute(9, "aria-label", "Close");
            builder.AddMarkupContent(10, "<i class=\"brilalin-cross\"></i>");
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    private void CloseAlert()
    {
        // Rechecked because Closable may have changed after the button was rendered.
        if (Closable)
        {
            isClosed = true;
        }
    }
}
