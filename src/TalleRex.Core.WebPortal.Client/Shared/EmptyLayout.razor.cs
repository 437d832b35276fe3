using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Shared;

// Used for blank pages without header and footer
public class EmptyLayout : LayoutComponentBase
{
    /// <summary>
    /// Renders only the page body, with no wrapping markup.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.AddContent(0, Body);
    }
}
