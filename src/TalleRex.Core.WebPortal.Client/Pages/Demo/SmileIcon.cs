/*
 * Renders a smile icon ahead of a person result. It shows the icon for even or missing ids and a
 * transparent one for odd ids, so every row keeps the same spacing.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Dto.Demo;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo
{
    public class SmileIcon : ComponentBase
    {
        [Parameter]
        public PersonResult Model { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // Model must be set, because its Id is read directly.
            if (Model.Id != null)
            {
                // Id must be an integer string, since int.Parse throws otherwise. For example, "4"
                // gives a visible smile and "3" gives a hidden one.
                if (int.Parse(Model.Id) % 2 == 0)
                {
                    __builder.AddMarkupContent(0, "<i class=\'fas fa-smile fa-1x\'></i>");
                }
                else
                {
                    // Transparent colour hides the icon but keeps its width, so odd rows stay
                    // aligned with even ones.
                    __builder.AddMarkupContent(1, "<span style=\'color: transparent\'><i class=\'fas fa-smile fa-1x\'></i></span>");
                }
            }
            else
            {
                __builder.AddMarkupContent(2, "<i class=\'fas fa-smile fa-1x\'></i>");
            }
            __builder.AddMarkupContent(3, "&nbsp;\r\n\r\n");
        }
    }
}
