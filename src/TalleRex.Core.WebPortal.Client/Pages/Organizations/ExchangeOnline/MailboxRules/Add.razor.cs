/*
 * Serves the page for adding a mailbox rule in Exchange Online mode. It reads the id, orgItemId
 * and packageId query values and passes them to the shared AddMailboxRule component. That
 * component is rendered only inside an Authorize wrapper, which checks view access to the Exchange
 * Online mailbox rules control.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.MailboxRules;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Consts;
using System.ComponentModel.DataAnnotations;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.MailboxRules;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-online/mailbox-rules/add")]
public class Add : ComponentBase
{
    /// <summary>
    /// Bound from the "id" query value. When that value is absent it stays 0, and 0 is what
    /// AddMailboxRule receives.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "id")]
    public int Id { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    /// <summary>
    /// The role access value that Authorize passes to its child content is never read, so the same
    /// content is rendered for every role.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Authorize>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_ExchangeOnlineMailboxRules);
        builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.View);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => content =>
        {
            content.OpenComponent<AddMailboxRule>(0);
            content.AddComponentParameter(1, "IsExchangeOnline", true);
            // Missing query values arrive here as 0 rather than null, because the page properties
            // are non-nullable ints. The int? casts do not change that.
            content.AddComponentParameter(2, "PackageId", (int?)PackageId);
            content.AddComponentParameter(3, "OrgItemId", (int?)OrgId);
            content.AddComponentParameter(4, "Id", Id);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
