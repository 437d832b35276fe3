/*
 * Shows ChildContent either wrapped in a Panel that receives Title and IconClass, or, when
 * ShowPanel is false, directly with no wrapper; ShowPanel defaults to true.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Components.FormControls
{
    public class OptionalPanel : ComponentBase
    {
        [Parameter] public string? Title { get; set; }

        [Parameter] public RenderFragment? ChildContent { get; set; }

        [Parameter] public string? IconClass { get; set; }

        [Parameter] public bool ShowPanel { get; set; } = true;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (ShowPanel)
            {
                builder.OpenComponent<Panel>(0);
                builder.AddComponentParameter(1, "Title", Title);
                builder.AddComponentParameter(2, nameof(IconClass), IconClass);
                builder.AddAttribute(3, nameof(ChildContent), (RenderFragment)(__builder2 =>
                {
                    __builder2.AddContent(4, ChildContent);
                }));
                builder.CloseComponent();
                return;
            }

            // Different sequence numbers from the Panel branch mean toggling ShowPanel discards
            // the child content's components and creates new ones.
            builder.AddContent(5, ChildContent);
        }
    }
}
