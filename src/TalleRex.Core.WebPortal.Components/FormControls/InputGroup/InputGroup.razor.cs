/*
 * Wraps the child content in one div carrying the input-group class and the scope attribute;
 * unlike Appender it accepts no extra classes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Radzen.Blazor;

namespace TalleRex.Core.WebPortal.Components.FormControls.InputGroup
{
    /// <summary>
    /// 
    /// </summary>
    public class InputGroup : ComponentBase
    {
        private const string CssScope = "b-0rsl8ywsug";

        #region Properties

        /// <summary>
        /// 
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Sequence numbers 0 to 3 are fixed literals so the renderer can match this output against
        /// the previous render when diffing.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "input-group");
            builder.AddAttribute(2, CssScope);
            builder.AddContent(3, ChildContent);
            builder.CloseElement();
        }

        #endregion
    }
}
