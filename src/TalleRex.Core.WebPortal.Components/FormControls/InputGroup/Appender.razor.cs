/*
 * Renders a div carrying the input-group-append class plus the caller's Class, wrapping a
 * transparent, left-borderless span around the child content.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Components.FormControls.InputGroup
{
    /// <summary>
    /// 
    /// </summary>
    public class Appender : ComponentBase
    {
        /// <summary>
        /// Added as a bare attribute to both the div and the span, so any rule that selects on it
        /// matches both elements.
        /// </summary>
        private const string CssScope = "b-51lgy9rngw";

        #region Properties

        /// <summary>
        /// 
        /// </summary>
        [Parameter]
        public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// 
        /// </summary>
        [Parameter]
        public string Class { get; set; } = string.Empty;

        #endregion

        #region Methods

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // Class defaults to empty, which leaves a trailing space the browser ignores; a null
            // Class gives the same result because string concatenation treats null as empty.
            builder.AddAttribute(1, "class", "input-group-append " + Class);
            builder.AddAttribute(2, CssScope);
            builder.OpenElement(3, "span");
            builder.AddAttribute(4, "class", "bg-transparent border-left-0");
            builder.AddAttribute(5, CssScope);
            builder.AddContent(6, ChildContent);
            builder.CloseElement();
            builder.CloseElement();
        }

        #endregion
    }
}
