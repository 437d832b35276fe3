/*
 * Serves the page for editing a mailbox rule. The id, orgItemId and packageId query values bind to
 * parameters and pass to the EditMailboxRule form on each render. That form sits inside an
 * Authorize component, which is given the mailbox-rules control key and View access. The page
 * matches the add page except for the form component it opens.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.MailboxRules;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.MailboxRules
{
    [Layout(typeof(MainLayout))]
    [Route("/organizations/exchange-server/mailbox-rules/edit")]
    [Authorize]
    public class Edit : ComponentBase
    {
        /// <summary>
        /// Identifies the rule to edit; stays 0 when the query string has no id key.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "id")]
        public int Id { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrgItemId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Authorize>(0);
            builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_Exchangemailboxrules);
            builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.View);
            // The template ignores the RoleAccessTypeUi argument that Authorize supplies and
            // always emits the same form.
            builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => content =>
            {
                content.OpenComponent<EditMailboxRule>(4);
                // Cast to int? because the form takes nullable parameters; an absent query key
                // reaches it as 0.
                content.AddComponentParameter(5, "PackageId", (int?)PackageId);
                content.AddComponentParameter(6, "OrgItemId", (int?)OrgItemId);
                content.AddComponentParameter(7, "Id", Id);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
