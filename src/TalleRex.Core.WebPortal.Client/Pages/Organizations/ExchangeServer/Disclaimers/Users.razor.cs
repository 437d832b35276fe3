/*
 * A routed page that renders the shared DisclaimerUsers component for the disclaimer, organization
 * and package given in the query string. Unlike the other disclaimer pages, it takes no userId. It
 * also supplies the save step: the SubmitAction parameter receives a delegate that forwards the
 * edited users model to the injected Exchange mailbox controller. Any failure in that call
 * surfaces in the task returned to whoever invokes SubmitAction.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Shared.Consts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.DisclaimerManagement;
using Microsoft.AspNetCore.Components.Rendering;
using System;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Disclaimers;

[Authorize]
[Layout(typeof(Client.Shared.MainLayout))]
[Route("/organizations/exchange-server/disclaimers/users")]
public class Users : ComponentBase
{
    [Inject]
    private IExchangeServerMailboxController Controller { get; set; } = null!;

    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int DisclaimerId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    /// <summary>
    /// Awaits the controller's update and passes back no result, so the caller learns of success
    /// only because no exception is raised.
    /// </summary>
    private async Task SubmitUsers(ExchangeDisclaimerUsersUi users) =>
        await Controller.UpdateDisclaimerUsers(users);

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DisclaimerUsers>(0);
        builder.AddComponentParameter(1, "UsersControl", Control.SpaceExchangeServer_DisclaimerUsers);
        builder.AddComponentParameter(2, "SettingsControl", Control.SpaceExchangeServer_DisclaimerEdit);
        builder.AddComponentParameter(3, "RedirectControl", Control.SpaceExchangeServer_Disclaimers);
        builder.AddComponentParameter(4, "DisclaimerId", DisclaimerId);
        // The method group is wrapped in an explicit Func, so the component receives a typed
        // delegate under the SubmitAction name.
        builder.AddComponentParameter(5, "SubmitAction", new Func<ExchangeDisclaimerUsersUi, Task>(SubmitUsers));
        builder.AddComponentParameter(6, "PackageId", PackageId);
        builder.AddComponentParameter(7, "OrgItemId", OrgItemId);
        builder.CloseComponent();
    }
}
