/*
 * Serves the page for adding a mailbox rule. It reads id, orgItemId and packageId from the query
 * string and renders the AddMailboxRule form inside an Authorize component, which receives the
 * mailbox-rules control key and View access. On each render the three query values pass unchanged
 * into the form's parameters.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.MailboxRules;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.MailboxRules;

[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-server/mailbox-rules/add")]
[Authorize]
public class Add : ComponentBase
{
    /// <summary>
    /// When the query string has no id key, this stays at the int default of 0.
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
        // The form is not rendered directly: it is given to Authorize as its ChildContent
        // template.
        builder.OpenComponent<Authorize>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_Exchangemailboxrules);
        builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.View);
        builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => content =>
        {
            content.OpenComponent<AddMailboxRule>(4);
            // The form declares nullable parameters, so these are cast to int?; a missing query
            // key still arrives as 0, not null.
            content.AddComponentParameter(5, "PackageId", (int?)PackageId);
            content.AddComponentParameter(6, "OrgItemId", (int?)OrgItemId);
            content.AddComponentParameter(7, "Id", Id);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
