/*
 * Renders the General tab of a mailbox editor inside an Authorize component set to the mailboxes
 * control with Read access. PackageId, OrgItemId, MailboxId and UserId come from the inherited
 * EditMailboxBase. This page places the tab strip and the general-settings form in the Authorize
 * child content and gives the form a URL to return to after saving, built from the same package
 * and organization item.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Tabs
{
    [Layout(typeof(MainLayout))]
    [Route("/organizations/exchange-server/mailboxes/general")]
    [Authorize]
    public class General : EditMailboxBase
    {
        /// <summary>
        /// Adds no initialization step of its own and completes at once.
        /// </summary>
        protected override async Task InitializeAsync()
        {
            await Task.CompletedTask;
        }

        /// <summary>
        /// Build page URL
        /// </summary>
        /// <returns>page URL</returns>
        private string GetRedirectPage()
        {
            // Points to the mailbox list for the same package and organization item. For example,
            // packageId 5 and orgItemId 12 give the list URL carrying those two values.
            return UrlInfo.BuildUrl(Control.SpaceExchangeServer_Mailboxes, packageId: PackageId, orgItemId: OrgItemId);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The tab strip and form are supplied to Authorize as child content, together with the
            // control and the Read access level requested.
            builder.OpenComponent<Authorize>(0);
            builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_Mailboxes);
            builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.Read);
            // The child content is a template taking a RoleAccessTypeUi, and its numbering
            // continues from 4 so every sequence number in this method stays distinct.
            builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => content =>
            {
                content.OpenComponent<EditMailboxTabs>(4);
                content.AddComponentParameter(5, "CurrentTab", EditTabs.General);
                // The tab strip takes the mailbox id as a nullable int, while the form below
                // receives MailboxId directly as AccountId.
                content.AddComponentParameter(6, "MailboxId", (int?)MailboxId);
                content.AddComponentParameter(7, "PackageId", PackageId);
                content.AddComponentParameter(8, "OrgItemId", OrgItemId);
                content.CloseComponent();
                // Whitespace markup separating the tab strip from the form.
                content.AddMarkupContent(9, "\r\n    ");
                content.OpenComponent<GeneralSettings>(10);
                content.AddComponentParameter(11, "OrgItemId", OrgItemId);
                content.AddComponentParameter(12, "PackageId", PackageId);
                content.AddComponentParameter(13, "AccountId", MailboxId);
                content.AddComponentParameter(14, "UserId", UserId);
                // This is recomputed on every render, so it follows any change to PackageId or
                // OrgItemId.
                content.AddComponentParameter(15, "RedirectUrlAfterSave", GetRedirectPage());
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
