/*
 * Renders a remote desktop tab holding up to two links, to RDS collections and RDS servers. Each
 * link appears only when MenuItems contains its Control key, and both are built by the same
 * region-wrapped AddLink helper. The injected AuthStateProvider is not read by the shown methods.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Control = TalleRex.Core.WebPortal.Shared.Consts.Control;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Tabs;

public class RDSTab : BaseTab
{
    /// <summary>
    /// This value is written as a valueless attribute on the root element so that scoped stylesheet
    /// rules keyed on it match.
    /// </summary>
    private const string ScopeId = "b-4cotzyfeji";

    [Inject]
    private AuthStateProvider AuthStateProvider { get; set; }

    /// <summary>
    /// The wrapper div is always emitted, so it stays empty when neither menu key is present.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "rds");
        builder.AddAttribute(2, ScopeId);
        if (MenuItems.Contains(Control.SpaceExchangeServer_RdsCollections))
        {
            AddLink(builder, 3, BuildUrl(Control.SpaceExchangeServer_RdsCollections), "brilalin-pc-rds", "RDSCollections");
        }
        if (MenuItems.Contains(Control.SpaceExchangeServer_RdsServers))
        {
            AddLink(builder, 4, BuildUrl(Control.SpaceExchangeServer_RdsServers), "brilalin-servers-rds", "RDSServers");
        }
        builder.CloseElement();
    }

    /// <summary>
    /// The region gives the LinkButton its own sequence range starting at zero. Callers therefore
    /// pass one fixed sequence per link (3 or 4).
    /// </summary>
    private void AddLink(RenderTreeBuilder builder, int sequence, string url, string iconClass, string titleKey)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<LinkButton>(0);
        builder.AddComponentParameter(1, "Url", url);
        builder.AddComponentParameter(2, "IconClass", iconClass);
        builder.AddComponentParameter(3, "Class", "organizations-item");
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(5, LocalizationHelper.Localize(this, titleKey))));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
