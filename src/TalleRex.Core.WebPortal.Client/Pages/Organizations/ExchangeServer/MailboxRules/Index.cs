/*
 * Shows the shared mailbox rules component for one organization item and package. It is wrapped in
 * an Authorize component that requires Read access on the Exchange mailbox rules control. The
 * query values are handed down as parameters, together with the controls for listing, adding and
 * editing rules.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Consts;
using MailboxRulesComponent = TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.MailboxRules.MailboxRules;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.MailboxRules;

[Route("/organizations/exchange-server/mailbox-rules/index")]
[Authorize]
[Layout(typeof(MainLayout))]
public class Index : ComponentBase
{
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
        builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.Read);
        builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => contentBuilder =>
        {
            contentBuilder.OpenComponent<MailboxRulesComponent>(4);
            // Cast to int? to match the component's parameters. A missing query value arrives as 0
            // here, not as null.
            contentBuilder.AddComponentParameter(5, "OrgItemId", (int?)OrgItemId);
            contentBuilder.AddComponentParameter(6, "PackageId", (int?)PackageId);
            // This is the same control the Authorize wrapper checks, so the listing and the access
            // check refer to one control.
            contentBuilder.AddComponentParameter(7, "Control", Control.SpaceExchangeServer_Exchangemailboxrules);
            contentBuilder.AddComponentParameter(8, "AddControl", Control.SpaceExchangeServer_AddExchangemailboxrule);
            contentBuilder.AddComponentParameter(9, "EditControl", Control.SpaceExchangeServer_EditExchangemailboxrule);
            contentBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
