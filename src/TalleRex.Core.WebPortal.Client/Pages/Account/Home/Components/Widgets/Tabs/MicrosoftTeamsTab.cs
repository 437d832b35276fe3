/*
 * Renders a div with class microsoft-teams that holds at most two LinkButtons, for users and for
 * user plans. Each button appears only when its Control key is in the inherited MenuItems
 * collection. Its Url comes from BuildUrl for that same key, and its caption comes from
 * LocalizationHelper under MicrosoftTeamsTab.
 */
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Tabs;
public class MicrosoftTeamsTab : BaseTab
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "microsoft-teams");
        builder.AddAttribute(2, "b-oqsv2dpzwl");
        // The two blocks use the fixed sequence ranges 3–8 and 9–14. If only TeamsUserPlans is
        // present, its button still renders with 9–14, so the diff does not mistake it for a Users
        // button from an earlier render.
        if (MenuItems.Contains(TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_TeamsUsers))
        {
            builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(3);
            builder.AddComponentParameter(4, "Url", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(BuildUrl(TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_TeamsUsers)));
            builder.AddComponentParameter(5, "IconClass", "brilalin-user-window");
            builder.AddComponentParameter(6, "Class", "organizations-item");
            builder.AddComponentParameter(7, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder childBuilder) =>
            {
                childBuilder.AddContent(8, TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<MicrosoftTeamsTab>(this, "Users", null));
            }
            ));
            builder.CloseComponent();
        }
        if (MenuItems.Contains(TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_TeamsUserPlans))
        {
            builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(9);
            builder.AddComponentParameter(10, "Url", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(BuildUrl(TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_TeamsUserPlans)));
            builder.AddComponentParameter(11, "IconClass", "brilalin-plan-list");
            builder.AddComponentParameter(12, "Class", "organizations-item");
            builder.AddComponentParameter(13, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder childBuilder) =>
            {
                childBuilder.AddContent(14, TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<MicrosoftTeamsTab>(this, "UserPlans", null));
            }
            ));
            builder.CloseComponent();
        }
        // Closes the div even when neither button was added.
        builder.CloseElement();
    }
}
