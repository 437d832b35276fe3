/*
 * Shared layout for the mailbox edit tabs. It draws a page container for the mailbox edit control,
 * a user title, the tab strip and then the routed page body. It cascades itself to that body, and
 * pages derived from EditBase write the IDs, name and active tab into its properties. They then
 * trigger a re-render, so the tab links and title use those values rather than the defaults
 * present on first render.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs;

[Authorize]
[Layout(typeof(MainLayout))]
public class EditMailBoxLayout : LayoutComponentBase
{
    /// <summary>
    /// Defaults to Settings until a page supplies its own tab through EditBase.
    /// </summary>
    public Tabs ActiveTab = Tabs.Settings;

    /// <summary>
    /// These are plain properties, not parameters; only child pages set them through the cascade.
    /// </summary>
    public int OrgItemId { get; set; }
    public int PackageId { get; set; }
    public int AccountId { get; set; }
    public int UserId { get; set; }
    public string? Name { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<PageContainerExt>(0);
        __builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_EoMailboxesEdit);
        __builder.AddComponentParameter(2, "ContainerClass", "");
        __builder.AddAttribute(3, "ChildContent", (RenderFragment)(__builder2 =>
        {
            // On the first render both IDs are still 0, so the title appears only after a page has
            // copied real values in.
            if (OrgItemId != 0 && AccountId != 0)
            {
                __builder2.OpenComponent<UserTitle>(4);
                __builder2.AddComponentParameter(5, "OrgItemId", OrgItemId);
                __builder2.AddComponentParameter(6, "AccountId", AccountId);
                __builder2.CloseComponent();
            }

            // Passing this instance lets child pages set ActiveTab and the IDs directly on the
            // layout.
            __builder2.OpenComponent<CascadingValue<EditMailBoxLayout>>(7);
            __builder2.AddComponentParameter(8, "Value", this);
            __builder2.AddComponentParameter(9, "ChildContent", (RenderFragment)(__builder3 =>
            {
                // The tab strip gets the current values on each render, which is why the layout
                // must re-render after a page updates them.
                __builder3.OpenComponent<EditTabs>(10);
                __builder3.AddComponentParameter(11, "ActiveTab", ActiveTab);
                __builder3.AddComponentParameter(12, "PackageId", PackageId);
                __builder3.AddComponentParameter(13, "OrgItemId", OrgItemId);
                __builder3.AddComponentParameter(14, "AccountId", AccountId);
                __builder3.AddComponentParameter(15, "UserId", UserId);
                __builder3.AddComponentParameter(16, "Name", Name);
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(17, "\r\n        ");
                __builder3.AddContent(18, Body);
            }
));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }
}
