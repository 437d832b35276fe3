/*
 * Renders a div with class microsoft-365 holding up to six LinkButtons. BuildRenderTree checks
 * each Control key against the inherited MenuItems collection. For each key found, it emits a
 * button whose Url comes from BuildUrl for that same key and whose caption comes from
 * LocalizationHelper under Microsoft365Tab. Buttons appear in the order written, and keys absent
 * from MenuItems leave no trace. When none of the keys is present, the div renders empty.
 */
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Tabs;
public class Microsoft365Tab : BaseTab
{
    /// <summary>
    /// Sequence numbers run from 0 to 38, and each button block owns a fixed run of six: 3–8, 9–14,
    /// 15–20, 21–26, 27–32 and 33–38. A skipped block leaves its run unused, so if ServiceHealth is
    /// absent the OneDrive usage button still uses 21–26, and Blazor's diff matches it to the same
    /// button from an earlier render.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "microsoft-365");
        // Adds an attribute with no value, placed right after class because attributes must come
        // before the div's first child frame.
        builder.AddAttribute(2, "b-it4xm4hn7g");
        if (MenuItems.Contains(TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_O365SubscriptionDashboard))
        {
            builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(3);
            // TypeCheck<string> hands back its argument unchanged. It only makes the build fail if
            // BuildUrl stops returning something usable as a string, so a wrong type cannot reach
            // LinkButton's Url parameter at run time.
            builder.AddComponentParameter(4, "Url", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(BuildUrl(TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_O365SubscriptionDashboard)));
            builder.AddComponentParameter(5, "IconClass", "brilalin-screen-star");
            builder.AddComponentParameter(6, "Class", "organizations-item");
            // The lambda is a RenderFragment that runs when LinkButton renders its content, so
            // Localize is called then, with this component and the key O365SubscriptionDashboard.
            builder.AddComponentParameter(7, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder childBuilder) =>
            {
                childBuilder.AddContent(8, TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<Microsoft365Tab>(this, "O365SubscriptionDashboard", null));
            }
            ));
            builder.CloseComponent();
        }
        // The software subscription dashboard shares the "brilalin-screen-star" icon with the
        // subscription dashboard above. Its caption key keeps the two apart.
        if (MenuItems.Contains(TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_O365SoftwareSubscriptionDashboard))
        {
            builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(9);
            builder.AddComponentParameter(10, "Url", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(BuildUrl(TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_O365SoftwareSubscriptionDashboard)));
            builder.AddComponentParameter(11, "IconClass", "brilalin-screen-star");
            builder.AddComponentParameter(12, "Class", "organizations-item");
            builder.AddComponentParameter(13, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder childBuilder) =>
            {
                childBuilder.AddContent(14, TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<Microsoft365Tab>(this, "O365SoftwareSubscriptionDashboard", null));
            }
            ));
            builder.CloseComponent();
        }
        if (MenuItems.Contains(TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_Microsoft365_ServiceHealth))
        {
            builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(15);
            builder.AddComponentParameter(16, "Url", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(BuildUrl(TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_Microsoft365_ServiceHealth)));
            builder.AddComponentParameter(17, "IconClass", "brilalin-heart");
            builder.AddComponentParameter(18, "Class", "organizations-item");
            builder.AddComponentParameter(19, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder childBuilder) =>
            {
                childBuilder.AddContent(20, TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<Microsoft365Tab>(this, "ServiceHealth", null));
            }
            ));
            builder.CloseComponent();
        }
        if (MenuItems.Contains(TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_OnedriveUsage))
        {
            builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(21);
            builder.AddComponentParameter(22, "Url", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(BuildUrl(TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_OnedriveUsage)));
            builder.AddComponentParameter(23, "IconClass", "brilalin-cloud");
            builder.AddComponentParameter(24, "Class", "organizations-item");
            builder.AddComponentParameter(25, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder childBuilder) =>
            {
                childBuilder.AddContent(26, TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<Microsoft365Tab>(this, "OneDriveUsage", null));
            }
            ));
            builder.CloseComponent();
        }
        // The caption key Microsoft365Groups is a plain string not tied to the Control member's
        // name, so renaming either one leaves the other unchanged; the same holds for each block's
        // pair of keys.
        if (MenuItems.Contains(TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_Microsoft365_Groups))
        {
            builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(27);
            builder.AddComponentParameter(28, "Url", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(BuildUrl(TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_Microsoft365_Groups)));
            builder.AddComponentParameter(29, "IconClass", "brilalin-azure-security");
            builder.AddComponentParameter(30, "Class", "organizations-item");
            builder.AddComponentParameter(31, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder childBuilder) =>
            {
                childBuilder.AddContent(32, TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<Microsoft365Tab>(this, "Microsoft365Groups", null));
            }
            ));
            builder.CloseComponent();
        }
        // This last block uses sequence numbers 33–38, so a new button after it can start from 39.
        if (MenuItems.Contains(TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_Microsoft365_SecuritySettings))
        {
            builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(33);
            builder.AddComponentParameter(34, "Url", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(BuildUrl(TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_Microsoft365_SecuritySettings)));
            builder.AddComponentParameter(35, "IconClass", "brilalin-window");
            builder.AddComponentParameter(36, "Class", "organizations-item");
            builder.AddComponentParameter(37, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder childBuilder) =>
            {
                childBuilder.AddContent(38, TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<Microsoft365Tab>(this, "Microsoft365Security", null));
            }
            ));
            builder.CloseComponent();
        }
        // Closes the div on every render, including one where no block emitted a button.
        builder.CloseElement();
    }
}
