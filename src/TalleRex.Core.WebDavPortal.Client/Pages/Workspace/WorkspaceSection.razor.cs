/*
 * Lays out the workspace section as static markup in a fixed order. First come a heading block and
 * the remote apps card on its own, then a grid holding the managed-devices and mobile-devices
 * cards, and the profile card last. No parameters are passed, so each child card loads its own
 * data independently.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Workspace;

/// <summary>
/// The signed-in workspace block (section #apps): remote apps, the managed devices
/// and mobile devices cards, then the profile card.
/// </summary>
public class WorkspaceSection : ComponentBase
{
    private const string CssScope = "b-dr4n6fj7co";

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "section");
        // The id lets in-page links with the #apps fragment scroll to this section.
        builder.AddAttribute(1, "id", "apps");
        builder.AddAttribute(2, "class", "workspace-section scroll-anchor");
        builder.AddAttribute(3, CssScope);

        builder.OpenElement(4, "header");
        builder.AddAttribute(5, "class", "workspace-section-head");
        builder.AddAttribute(6, CssScope);
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, CssScope);
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "eyebrow");
        builder.AddAttribute(11, CssScope);
        builder.AddContent(12, "Your workspace");
        builder.CloseElement();
        builder.OpenElement(13, "h2");
        builder.AddAttribute(14, "class", "h2");
        builder.AddAttribute(15, CssScope);
        builder.AddContent(16, "Apps & devices");
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Kept outside the ws-grid div. Because this card can render nothing, the grid may follow
        // the heading directly.
        builder.OpenComponent<RemoteAppsCard>(17);
        builder.CloseComponent();

        builder.OpenElement(18, "div");
        builder.AddAttribute(19, "class", "ws-grid");
        builder.AddAttribute(20, CssScope);
        builder.OpenComponent<ManagedDevicesCard>(21);
        builder.CloseComponent();
        builder.OpenComponent<MobileDevicesCard>(22);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenComponent<ProfileCard>(23);
        builder.CloseComponent();

        builder.CloseElement();
    }
}
