/*
 * Renders a person as a user icon followed by the name and the id in bold parentheses. It outputs
 * nothing when there is no name.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Dto.Demo;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo
{
    public class PersonName : ComponentBase
    {
        [Parameter]
        public Person Model { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // The null-conditional check means a null Model or an empty Name renders nothing
            // instead of throwing.
            if (!string.IsNullOrEmpty(Model?.Name))
            {
                __builder.OpenElement(0, "span");
                // This markup is emitted raw, while the Name content below is HTML-encoded.
                __builder.AddMarkupContent(1, "<i class='fas fa-user-circle fa-1x'></i>&nbsp;");
                __builder.AddContent(2, Model.Name);
                // A non-breaking space keeps the name and its id together. For Name "Ann" and Id 7
                // the output reads "Ann (7)", with 7 in bold.
                __builder.AddContent(3, "\u00A0(");
                __builder.OpenElement(4, "b");
                __builder.AddContent(5, Model.Id);
                __builder.CloseElement();
                __builder.AddContent(6, ")");
                __builder.CloseElement();
            }
        }
        
        protected override void OnAfterRender(bool firstRender)
        {
            base.OnAfterRender(firstRender);
        }
    }
}
