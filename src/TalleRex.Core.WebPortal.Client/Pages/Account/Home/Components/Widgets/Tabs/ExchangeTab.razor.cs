/*
 * Renders a div with class exchange holding one LinkButton per page key that passes its check.
 * BuildRenderTree tests each Control key against the inherited MenuItems collection and emits a
 * button only for keys it contains, so the buttons shown are a filtered subset in the fixed order
 * written here. Each button takes its Url from the inherited BuildUrl for that same key and its
 * caption from LocalizationHelper, looked up for ExchangeTab under a per-page key. When MenuItems
 * holds none of these keys, the div renders empty.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Tabs;

public class ExchangeTab : BaseTab
{
    [Inject]
    private IHomeController HomeController { get; set; } = null!;

    /// <summary>
    /// Writes the render tree directly through RenderTreeBuilder. The first number in each call is
    /// a sequence number: each call site has its own constant, 0 to 92 here, and Blazor's diff
    /// compares these numbers between renders to match old frames to new ones. A skipped block
    /// leaves its numbers unused rather than shifting later ones, so a button that appears or
    /// vanishes does not make its neighbours look changed. A new block needs numbers not already
    /// used in this method.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The wrapping div is emitted on every render, even when no block below passes its check;
        // CloseElement at the end closes it.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "exchange");
        // The two-argument overload adds an attribute with no value. It sits with class directly
        // after OpenElement because the builder accepts attributes only before the element's first
        // child frame.
        builder.AddAttribute(2, "b-crjh9jjuci");
        // Contains decides visibility: when the key is absent the whole block is skipped, so no
        // button, URL or caption is built for it. The same key feeds BuildUrl below, so when
        // changing a block keep both uses in step, or the button would show for one page and link
        // to another.
        if (MenuItems.Contains(Control.SpaceExchangeServer_Mailboxes))
        {
            // Opens a LinkButton, and its parameters go between this call and CloseComponent.
            // Every OpenComponent here is matched by a CloseComponent inside the same if, so
            // skipping a block leaves the frame nesting balanced.
            builder.OpenComponent<LinkButton>(3);
            builder.AddComponentParameter(4, "Url", BuildUrl(Control.SpaceExchangeServer_Mailboxes));
            builder.AddComponentParameter(5, "IconClass", "brilalin-mailbox");
            // All buttons share the organizations-item class, so only the icon and the caption set
            // one button apart from another.
            builder.AddComponentParameter(6, "Class", "organizations-item");
            // ChildContent is a RenderFragment delegate, so Localize runs when LinkButton renders
            // its child content, not while this method runs. The lambda captures this and passes
            // it with the ExchangeTab type and the key Mailboxes. Its sequence number 8 applies
            // inside the child builder but is still kept distinct from every other number in the
            // method.
            builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(childBuilder =>
                childBuilder.AddContent(8, LocalizationHelper.Localize<ExchangeTab>(this, "Mailboxes", null))));
            builder.CloseComponent();
        }
        // Each block tests only its own key, so any mix of buttons can appear, always in this
        // order. For example, with only PublicFolders and Contacts in MenuItems, the div holds two
        // buttons built from sequence numbers 9–14 and 21–26, and those numbers stay the same if
        // Mailboxes later appears.
        if (MenuItems.Contains(Control.SpaceExchangeServer_PublicFolders))
        {
            builder.OpenComponent<LinkButton>(9);
            builder.AddComponentParameter(10, "Url", BuildUrl(Control.SpaceExchangeServer_PublicFolders));
            builder.AddComponentParameter(11, "IconClass", "brilalin-folder");
            builder.AddComponentParameter(12, "Class", "organizations-item");
            builder.AddComponentParameter(13, "ChildContent", (RenderFragment)(childBuilder =>
                childBuilder.AddContent(14, LocalizationHelper.Localize<ExchangeTab>(this, "PublicFolders", null))));
            builder.CloseComponent();
        }
        if (MenuItems.Contains(Control.SpaceExchangeServer_Retentionpolicy))
        {
            builder.OpenComponent<LinkButton>(15);
            builder.AddComponentParameter(16, "Url", BuildUrl(Control.SpaceExchangeServer_Retentionpolicy));
            builder.AddComponentParameter(17, "IconClass", "brilalin-policy");
            builder.AddComponentParameter(18, "Class", "organizations-item");
            builder.AddComponentParameter(19, "ChildContent", (RenderFragment)(childBuilder =>
                childBuilder.AddContent(20, LocalizationHelper.Localize<ExchangeTab>(this, "RetentionPolicy", null))));
            builder.CloseComponent();
        }
        if (MenuItems.Contains(Control.SpaceExchangeServer_Contacts))
        {
            builder.OpenComponent<LinkButton>(21);
            builder.AddComponentParameter(22, "Url", BuildUrl(Control.SpaceExchangeServer_Contacts));
            builder.AddComponentParameter(23, "IconClass", "brilalin-book");
            builder.AddComponentParameter(24, "Class", "organizations-item");
            builder.AddComponentParameter(25, "ChildContent", (RenderFragment)(childBuilder =>
                childBuilder.AddContent(26, LocalizationHelper.Localize<ExchangeTab>(this, "Contacts", null))));
            builder.CloseComponent();
        }
        if (MenuItems.Contains(Control.SpaceExchangeServer_ActivesyncPolicy))
        {
            builder.OpenComponent<LinkButton>(27);
            builder.AddComponentParameter(28, "Url", BuildUrl(Control.SpaceExchangeServer_ActivesyncPolicy));
            builder.AddComponentParameter(29, "IconClass", "brilalin-refresh");
            builder.AddComponentParameter(30, "Class", "organizations-item");
            builder.AddComponentParameter(31, "ChildContent", (RenderFragment)(childBuilder =>
                childBuilder.AddContent(32, LocalizationHelper.Localize<ExchangeTab>(this, "ActiveSyncMailboxPolicy", null))));
            builder.CloseComponent();
        }
        // Retention policy tags are checked under a key of their own, separate from the retention
        // policy key above, so either button can show without the other.
        if (MenuItems.Contains(Control.SpaceExchangeServer_Retentionpolicytag))
        {
            builder.OpenComponent<LinkButton>(33);
            builder.AddComponentParameter(34, "Url", BuildUrl(Control.SpaceExchangeServer_Retentionpolicytag));
            builder.AddComponentParameter(35, "IconClass", "brilalin-mark");
            builder.AddComponentParameter(36, "Class", "organizations-item");
            builder.AddComponentParameter(37, "ChildContent", (RenderFragment)(childBuilder =>
                childBuilder.AddContent(38, LocalizationHelper.Localize<ExchangeTab>(this, "RetentionPolicyTags", null))));
            builder.CloseComponent();
        }
        if (MenuItems.Contains(Control.SpaceExchangeServer_Dlists))
        {
            builder.OpenComponent<LinkButton>(39);
            builder.AddComponentParameter(40, "Url", BuildUrl(Control.SpaceExchangeServer_Dlists));
            builder.AddComponentParameter(41, "IconClass", "brilalin-mailbox-o");
            builder.AddComponentParameter(42, "Class", "organizations-item");
            builder.AddComponentParameter(43, "ChildContent", (RenderFragment)(childBuilder =>
                childBuilder.AddContent(44, LocalizationHelper.Localize<ExchangeTab>(this, "DistributionLists", null))));
            builder.CloseComponent();
        }
        if (MenuItems.Contains(Control.SpaceExchangeServer_Mailboxplans))
        {
            builder.OpenComponent<LinkButton>(45);
            builder.AddComponentParameter(46, "Url", BuildUrl(Control.SpaceExchangeServer_Mailboxplans));
            builder.AddComponentParameter(47, "IconClass", "brilalin-mark-list");
            builder.AddComponentParameter(48, "Class", "organizations-item");
            builder.AddComponentParameter(49, "ChildContent", (RenderFragment)(childBuilder =>
                childBuilder.AddContent(50, LocalizationHelper.Localize<ExchangeTab>(this, "MailboxPlans", null))));
            builder.CloseComponent();
        }
        if (MenuItems.Contains(Control.SpaceExchangeServer_StorageUsage))
        {
            builder.OpenComponent<LinkButton>(51);
            builder.AddComponentParameter(52, "Url", BuildUrl(Control.SpaceExchangeServer_StorageUsage));
            builder.AddComponentParameter(53, "IconClass", "brilalin-storage");
            builder.AddComponentParameter(54, "Class", "organizations-item");
            builder.AddComponentParameter(55, "ChildContent", (RenderFragment)(childBuilder =>
                childBuilder.AddContent(56, LocalizationHelper.Localize<ExchangeTab>(this, "StorageUsage", null))));
            builder.CloseComponent();
        }
        // Dynamic distribution lists also use their own key, apart from the Dlists key, and a
        // different icon from the plain distribution lists button.
        if (MenuItems.Contains(Control.SpaceExchangeServer_DynamicDistributionLists))
        {
            builder.OpenComponent<LinkButton>(57);
            builder.AddComponentParameter(58, "Url", BuildUrl(Control.SpaceExchangeServer_DynamicDistributionLists));
            builder.AddComponentParameter(59, "IconClass", "brilalin-mailbox-arrow");
            builder.AddComponentParameter(60, "Class", "organizations-item");
            builder.AddComponentParameter(61, "ChildContent", (RenderFragment)(childBuilder =>
                childBuilder.AddContent(62, LocalizationHelper.Localize<ExchangeTab>(this, "DynamicDistributionLists", null))));
            builder.CloseComponent();
        }
        // This block and the transport rules block use the same "brilalin-notepad" icon, so only the
        // caption tells them apart.
        if (MenuItems.Contains(Control.SpaceExchangeServer_Exchangemailboxrules))
        {
            builder.OpenComponent<LinkButton>(63);
            builder.AddComponentParameter(64, "Url", BuildUrl(Control.SpaceExchangeServer_Exchangemailboxrules));
            builder.AddComponentParameter(65, "IconClass", "brilalin-notepad");
            builder.AddComponentParameter(66, "Class", "organizations-item");
            builder.AddComponentParameter(67, "ChildContent", (RenderFragment)(childBuilder =>
                childBuilder.AddContent(68, LocalizationHelper.Localize<ExchangeTab>(this, "MailboxRules", null))));
            builder.CloseComponent();
        }
        if (MenuItems.Contains(Control.SpaceExchangeServer_Disclaimers))
        {
            builder.OpenComponent<LinkButton>(69);
            builder.AddComponentParameter(70, "Url", BuildUrl(Control.SpaceExchangeServer_Disclaimers));
            builder.AddComponentParameter(71, "IconClass", "brilalin-disclaimer");
            builder.AddComponentParameter(72, "Class", "organizations-item");
            builder.AddComponentParameter(73, "ChildContent", (RenderFragment)(childBuilder =>
                childBuilder.AddContent(74, LocalizationHelper.Localize<ExchangeTab>(this, "Disclaimers", null))));
            builder.CloseComponent();
        }
        if (MenuItems.Contains(Control.SpaceExchangeServer_Jrules))
        {
            builder.OpenComponent<LinkButton>(75);
            builder.AddComponentParameter(76, "Url", BuildUrl(Control.SpaceExchangeServer_Jrules));
            builder.AddComponentParameter(77, "IconClass", "brilalin-book-o");
            builder.AddComponentParameter(78, "Class", "organizations-item");
            builder.AddComponentParameter(79, "ChildContent", (RenderFragment)(childBuilder =>
                childBuilder.AddContent(80, LocalizationHelper.Localize<ExchangeTab>(this, "JournalingRules", null))));
            builder.CloseComponent();
        }
        if (MenuItems.Contains(Control.SpaceExchangeServer_TransportRules))
        {
            builder.OpenComponent<LinkButton>(81);
            builder.AddComponentParameter(82, "Url", BuildUrl(Control.SpaceExchangeServer_TransportRules));
            builder.AddComponentParameter(83, "IconClass", "brilalin-notepad");
            builder.AddComponentParameter(84, "Class", "organizations-item");
            builder.AddComponentParameter(85, "ChildContent", (RenderFragment)(childBuilder =>
                childBuilder.AddContent(86, LocalizationHelper.Localize<ExchangeTab>(this, "TransportRules", null))));
            builder.CloseComponent();
        }
        // This is the last block and it ends at sequence 92, so a button added after it can
        // continue from 93 without reusing a number.
        if (MenuItems.Contains(Control.SpaceExchangeServer_EmailSignatureManagement))
        {
            builder.OpenComponent<LinkButton>(87);
            builder.AddComponentParameter(88, "Url", BuildUrl(Control.SpaceExchangeServer_EmailSignatureManagement));
            builder.AddComponentParameter(89, "IconClass", "brilalin-sign");
            builder.AddComponentParameter(90, "Class", "organizations-item");
            builder.AddComponentParameter(91, "ChildContent", (RenderFragment)(childBuilder =>
                childBuilder.AddContent(92, LocalizationHelper.Localize<ExchangeTab>(this, "SignatureManagement", null))));
            builder.CloseComponent();
        }
        // Closes the div opened at the start; this runs whether or not any button was added.
        builder.CloseElement();
    }
}
