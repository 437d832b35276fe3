/*
 * Renders a subscription edit page with write access, built in code with RenderTreeBuilder instead
 * of markup. The query values userId, id, parentId and tab feed both the choice of tabs and each
 * tab panel. A ParentId of 0 shows the Subscription and AddOns tabs, a nonzero ParentId shows the
 * AddOn tab instead, and Transactions appears in both cases. The starting tab comes from the tab
 * query value when it is given, and otherwise from ParentId.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Sections;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Tabs;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions;

[Authorize]
[Route("/account/ecommerce/subscriptions/edit")]
[Layout(typeof(MainLayout))]
public class Edit : ComponentBase
{
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int RecordId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "parentId")]
    public int ParentId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "tab")]
    public string? Tab { get; set; }

    /// <summary>
    /// Enum.Parse is case-sensitive and throws ArgumentException for a tab value that names no
    /// member. With no tab and ParentId 5, the result is AddOn; with no tab and ParentId 0, it is
    /// Subscription.
    /// </summary>
    private SubscriptionViewTab SelectedTab =>
        !string.IsNullOrEmpty(Tab)
            ? Enum.Parse<SubscriptionViewTab>(Tab)
            : ParentId == 0 ? SubscriptionViewTab.Subscription : SubscriptionViewTab.AddOn;

    /// <summary>
    /// The page body is passed as a RenderFragment delegate, so BuildPageContent runs when
    /// PageContainerExt renders its child content.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.Ecommerce_Subscriptions);
        builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.Write);
        builder.AddComponentParameter(3, "Class", "root-panel redesigned");
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)BuildPageContent);
        builder.CloseComponent();
    }

    /// <summary>
    /// Sequence numbers here are constant literals that are distinct within this method, so
    /// Blazor's diff can match frames between renders.
    /// </summary>
    private void BuildPageContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<BriefInfo>(0);
        builder.AddComponentParameter(1, "UserId", UserId);
        builder.CloseComponent();

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "header-container");
        // The SectionOutlet named "Header" shows whatever a SectionContent with that same section
        // name supplies, such as content from the tab panels.
        builder.OpenComponent<SectionOutlet>(4);
        builder.AddComponentParameter(5, "SectionName", "Header");
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenComponent<Tabs<SubscriptionViewTab>>(6);
        builder.AddComponentParameter(7, "RenderMode", TabsRenderMode.ActiveOnly);
        builder.AddComponentParameter(8, "SelectedTabId", SelectedTab);
        builder.AddComponentParameter(9, "EnableMobileMode", (bool?)true);
        builder.AddComponentParameter(10, "ContainerClass", "bottom-border");
        builder.AddComponentParameter(11, "Items", (RenderFragment)BuildTabItems);
        builder.AddComponentParameter(12, "Content", (RenderFragment)BuildTabPanels);
        builder.CloseComponent();
    }

    private void BuildTabItems(RenderTreeBuilder builder)
    {
        // The two ParentId tests are exact opposites, so exactly one of Subscription and AddOn is
        // visible. Transactions passes null, which leaves its Visible parameter unset.
        AddTab(builder, SubscriptionViewTab.Subscription, ParentId == 0);
        AddTab(builder, SubscriptionViewTab.AddOn, ParentId != 0);
        AddTab(builder, SubscriptionViewTab.AddOns, ParentId == 0);
        AddTab(builder, SubscriptionViewTab.Transactions, null);
    }

    private void BuildTabPanels(RenderTreeBuilder builder)
    {
        // Subscription and AddOn use the same SubscriptionDetailsTab and differ only by tab Id.
        // The component gets ParentId, which it can use to tell the two cases apart.
        AddTabPanel<SubscriptionDetailsTab>(builder, SubscriptionViewTab.Subscription);
        AddTabPanel<SubscriptionDetailsTab>(builder, SubscriptionViewTab.AddOn);
        AddTabPanel<Addons>(builder, SubscriptionViewTab.AddOns);
        AddTabPanel<Transactions>(builder, SubscriptionViewTab.Transactions);
    }

    private static void AddTab(RenderTreeBuilder builder, SubscriptionViewTab tab, bool? visible)
    {
        builder.OpenComponent<Tab<SubscriptionViewTab>>(0);
        builder.AddComponentParameter(1, "Id", tab);
        // Visible is added only when a value is given, so the Tab component keeps its own default
        // otherwise.
        if (visible.HasValue)
        {
            builder.AddComponentParameter(2, "Visible", visible.Value);
        }
        // The tab title is the localized text for the enum value.
        builder.AddComponentParameter(3, "ChildContent",
            (RenderFragment)(title => title.AddContent(0, LocalizationHelper.Localize(tab, null))));
        builder.CloseComponent();
    }

    /// <summary>
    /// Each panel component receives ParentId, UserId and RecordId by name. Blazor throws at render
    /// time if TComponent has no matching parameter and does not capture unmatched values. The
    /// lambda captures this, so it reads the property values current at render time.
    /// </summary>
    private void AddTabPanel<TComponent>(RenderTreeBuilder builder, SubscriptionViewTab tab)
        where TComponent : Microsoft.AspNetCore.Components.IComponent
    {
        builder.OpenComponent<TabPanel<SubscriptionViewTab>>(0);
        builder.AddComponentParameter(1, "Id", tab);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(panel =>
        {
            panel.OpenComponent<TComponent>(0);
            panel.AddComponentParameter(1, "ParentId", ParentId);
            panel.AddComponentParameter(2, "UserId", UserId);
            panel.AddComponentParameter(3, "RecordId", RecordId);
            panel.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
