/*
 * Renders one mail entry: a div wrapping a LinkButton that goes to Link with the given icon and
 * shows Title inside a span, all taken straight from the component's parameters.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Shared;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets
{
    public class MailItem : ComponentBase
    {
        [Parameter] public int UserId { get; set; }
        [Parameter] public int? PackageId { get; set; }
        [Parameter] public string Title { get; set; }
        [Parameter] public string IconClass { get; set; }
        [Parameter] public string Link { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "mail-item");
            builder.OpenComponent<LinkButton>(2);
            builder.AddComponentParameter(3, "Url", Link);
            builder.AddComponentParameter(4, "IconClass", IconClass);
            builder.AddComponentParameter(5, "Class", "mail-item-link");
            // The span is built inside LinkButton's ChildContent fragment, which has its own
            // builder, so its sequence numbers start again at 0. Because the fragment is rebuilt
            // on each render, a changed Title shows on the next render.
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(0, "span");
                content.AddContent(1, Title);
                content.CloseElement();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }
}
