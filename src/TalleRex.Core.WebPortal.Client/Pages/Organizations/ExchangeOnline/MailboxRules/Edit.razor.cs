/*
 * Serves the page for editing an existing mailbox rule in Exchange Online mode. It forwards the
 * id, orgItemId and packageId query values unchanged to the shared EditMailboxRule component. That
 * component is wrapped in an Authorize check for view access to the mailbox rules control.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.MailboxRules;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.MailboxRules;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-online/mailbox-rules/edit")]
public class Edit : ComponentBase
{
    /// <summary>
    /// Taken from the "id" query string. A request without it yields 0, which is passed on as the
    /// rule id.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "id")]
    public int Id { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    /// <summary>
    /// The perm argument supplied by Authorize goes unused, so the editor is rendered the same way
    /// whatever role access applies.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Authorize>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_ExchangeOnlineMailboxRules);
        builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.View);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => content =>
        {
            content.OpenComponent<EditMailboxRule>(0);
            content.AddComponentParameter(1, "IsExchangeOnline", true);
            // An absent packageId or orgItemId reaches the editor as 0, not null, even though the
            // values are cast to int?.
            content.AddComponentParameter(2, "PackageId", (int?)PackageId);
            content.AddComponentParameter(3, "OrgItemId", (int?)OrgId);
            content.AddComponentParameter(4, "Id", Id);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
