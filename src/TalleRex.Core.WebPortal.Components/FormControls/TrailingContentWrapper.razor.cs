/*
 * Renders Body and then TrailingContent inside one div whose classes are "input-group" plus Class,
 * so trailing content such as a button sits in the same input group as the field.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Components.FormControls
{
    public class TrailingContentWrapper : ComponentBase
    {
        #region Parameters

        [Parameter]
        public RenderFragment Body { get; set; }

        [Parameter]
        public RenderFragment TrailingContent { get; set; }

        /// <summary>
        /// Setting Class replaces the d-flex default, while input-group is always kept by
        /// BuildRenderTree.
        /// </summary>
        [Parameter]
        public string Class { get; set; } = "d-flex";

        #endregion

        #region Renders

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "input-group " + Class);
            builder.AddContent(2, Body);
            builder.AddContent(4, TrailingContent);
            builder.CloseElement();
        }

        #endregion
    }
}
