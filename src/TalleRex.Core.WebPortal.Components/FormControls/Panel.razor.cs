using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Components.FormControls
{
    /// <summary>
    /// A titled panel with a coloured header, an optional icon, a toolbar slot and a padded body
    /// container.
    /// </summary>
    public class Panel : ComponentBase
    {
        #region Properties

        /// <summary>
        /// The title of the panel header.
        /// </summary>
        [Parameter] public string Title { get; set; }

        /// <summary>
        /// The main body content of the panel.
        /// </summary>
        [Parameter] public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Optional content to place in the panel toolbar (e.g. buttons).
        /// </summary>
        [Parameter] public RenderFragment ToolbarActions { get; set; }

        /// <summary>
        /// Optional extra CSS classes for the panel wrapper div.
        /// </summary>
        [Parameter] public string Class { get; set; }

        /// <summary>
        /// Optional FontAwesome icon class for the header (e.g. "fas fa-user").
        /// </summary>
        [Parameter] public string IconClass { get; set; }

        /// <summary>
        /// CSS class applied to the body container div. Defaults to "panel-content".
        /// </summary>
        [Parameter] public string BodyClass { get; set; } = "panel-content";

        #endregion

        #region Renders

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // Class is concatenated directly, so a null Class produces "panel " with a trailing
            // space and no error.
            builder.AddAttribute(1, "class", "panel " + Class);

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "panel-hdr bg-primary-500 bg-gradient");
            builder.OpenElement(4, "h2");
            // Only null suppresses the icon; an empty string still renders an empty <i> with the
            // sizing classes.
            if (IconClass != null)
            {
                builder.OpenElement(5, "i");
                builder.AddAttribute(6, "class", IconClass + " fa-1x mr-2");
                builder.CloseElement();
            }
            builder.AddContent(7, Title);
            builder.CloseElement();
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "panel-toolbar");
            // The toolbar div is always rendered, even when ToolbarActions is null, so the header
            // keeps the same layout.
            builder.AddContent(11, ToolbarActions);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "panel-container show p-3");
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", BodyClass);
            builder.AddContent(17, ChildContent);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        #endregion
    }
}
