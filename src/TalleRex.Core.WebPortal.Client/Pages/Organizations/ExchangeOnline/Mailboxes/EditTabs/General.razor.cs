/*
 * Routable page for a mailbox's general tab. It reads the org item, package, account, user and
 * mailbox name from the query string. It renders them inside ActiveUserLayout as a page container
 * with a MailboxTabs strip that has General selected, followed by a GeneralSettings form. This
 * page has no base class or layout of its own for the tabs; it passes all IDs down as parameters
 * and gives the form a redirect back to the mailbox list for use after saving.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using System;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-online/mailboxes/general")]
public class General : ComponentBase
{
    /// <summary>
    /// Missing query values bind as 0, or null for Name, and are forwarded unchanged to the child
    /// components.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "accountId")]
    public int AccountId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "name")]
    public string? Name { get; set; }

    /// <summary>
    /// Builds the mailbox list URL for this package and org item, the same target EditBase uses for
    /// Save and Exit.
    /// </summary>
    private string GetRedirectUrl()
    {
        return UrlInfo.BuildUrl(
            control: Control.SpaceExchangeServer_EoMailboxes,
            packageId: PackageId,
            orgItemId: OrgItemId);
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<ActiveUserLayout>(0);
        __builder.AddAttribute(1, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<PageContainerExt>(2);
            __builder2.AddComponentParameter(3, "Control", Control.SpaceExchangeServer_EoMailboxEditGeneral);
            // The access parameters name the mailbox list control with Create rights, not the
            // general tab's own control.
            __builder2.AddComponentParameter(4, "AccessControl", Control.SpaceExchangeServer_EoMailboxes);
            __builder2.AddComponentParameter(5, "Access", (AuthAccessType?)AuthAccessType.Create);
            // The title function ignores its input and always returns the mailbox edit control's
            // Title, matching the other edit tabs.
            __builder2.AddComponentParameter(6, "GetTitle", (Func<string, string>)(_ => Control.SpaceExchangeServer_EoMailboxesEdit.Title));
            __builder2.AddComponentParameter(7, "ContainerClass", "");
            __builder2.AddAttribute(8, "ChildContent", (RenderFragment)(__builder3 =>
            {
                __builder3.OpenComponent<MailboxTabs>(9);
                __builder3.AddComponentParameter(10, "OrgItemId", OrgItemId);
                __builder3.AddComponentParameter(11, "PackageId", PackageId);
                __builder3.AddComponentParameter(12, "AccountId", AccountId);
                __builder3.AddComponentParameter(13, "UserId", UserId);
                // Name goes only to the tab strip so its links can carry it; GeneralSettings
                // receives no name.
                __builder3.AddComponentParameter(14, "Name", Name);
                // Marks General as the highlighted tab in the strip.
                __builder3.AddComponentParameter(15, "SelectedTab", Tabs.General);
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(16, "\r\n        ");
                __builder3.OpenElement(17, "div");
                __builder3.AddAttribute(18, "class", "mailbox-settings-content");
                __builder3.OpenComponent<GeneralSettings>(19);
                __builder3.AddComponentParameter(20, "OrgItemId", OrgItemId);
                __builder3.AddComponentParameter(21, "PackageId", PackageId);
                __builder3.AddComponentParameter(22, "AccountId", AccountId);
                __builder3.AddComponentParameter(23, "UserId", UserId);
                // The redirect URL is rebuilt on each render from the current PackageId and
                // OrgItemId.
                __builder3.AddComponentParameter(24, "RedirectUrlAfterSave", GetRedirectUrl());
                __builder3.CloseComponent();
                __builder3.CloseElement();
            }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }
}
