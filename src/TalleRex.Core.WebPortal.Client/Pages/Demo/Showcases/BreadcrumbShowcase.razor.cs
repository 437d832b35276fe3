/*
 * Renders the Breadcrumb section. It passes ShowcaseSection an id, a title, a work-in-progress
 * flag, a text subtitle and a body made only of the fixed ExampleMarkup string. No Breadcrumb
 * component is created here.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

public class BreadcrumbShowcase : ComponentBase
{
    /// <summary>
    /// A hand-written copy of the breadcrumb DOM and classes, added as raw markup. Its links use
    /// javascript:void(0), so clicking them does nothing, and the last item is a plain span marked
    /// active.
    /// </summary>
    private const string ExampleMarkup =
        "<div class=\"demo-section\"><div class=\"demo-section-header\"><h3>Visual example</h3>\r\n                <span>Static markup — same DOM/classes as &lt;Breadcrumb&gt;</span></div>\r\n            <div class=\"breadcrumb-container demo-breadcrumb-pad\"><div class=\"breadcrumb-scrollbox-fade\"><div class=\"breadcrumb-scrollbox custom-scrollbar\"><ol class=\"breadcrumb page-breadcrumb\"><li class=\"breadcrumb-item\"><a href=\"javascript:void(0)\" class=\"breadcrumb-link\"><i class=\"fas fa-home mr-1\"></i>Home\r\n                                </a></li>\r\n                            <li class=\"breadcrumb-item\"><a href=\"javascript:void(0)\" class=\"breadcrumb-link\">Organizations</a></li>\r\n                            <li class=\"breadcrumb-item\"><a href=\"javascript:void(0)\" class=\"breadcrumb-link\">Acme Corp</a></li>\r\n                            <li class=\"breadcrumb-item active\"><span class=\"breadcrumb-link\">Active Users</span></li></ol></div></div></div></div>";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ShowcaseSection>(0);
        builder.AddComponentParameter(1, "Id", "breadcrumb");
        builder.AddComponentParameter(2, "Title", "Breadcrumb");
        builder.AddComponentParameter(3, "IsWip", true);
        builder.AddAttribute(4, "Subtitle", (RenderFragment)(subtitle =>
            subtitle.AddContent(5, "Breadcrumb is wired to the menu API and renders for the current Url")));
        // The body fragment emits the whole example as a single markup frame, so nothing in it is
        // bound to component state or events.
        builder.AddAttribute(6, "Body", (RenderFragment)(body => body.AddMarkupContent(7, ExampleMarkup)));
        builder.CloseComponent();
    }
}
