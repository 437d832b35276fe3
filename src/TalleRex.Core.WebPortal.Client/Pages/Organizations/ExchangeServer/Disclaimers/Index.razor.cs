/*
 * A routed page that renders the shared DisclaimersList component with the organization, package
 * and user ids from the query string. It also passes the control constants for the list, the add
 * view and the edit view, which the list can use to refer to those views. A missing query value
 * leaves its id at 0.
 */
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.DisclaimerManagement;
using TalleRex.Core.WebPortal.Shared.Consts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Disclaimers;

[Authorize]
[Layout(typeof(Client.Shared.MainLayout))]
[Route("/organizations/exchange-server/disclaimers/index")]
public class Index : ComponentBase
{
	[Parameter]
	[SupplyParameterFromQuery(Name = "orgItemId")]
	public int OrgItemId { get; set; }

	[Parameter]
	[SupplyParameterFromQuery(Name = "packageId")]
	public int PackageId { get; set; }

	[Parameter]
	[SupplyParameterFromQuery(Name = "userId")]
	public int UserId { get; set; }

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// EditControl is the same constant that the Edit and Users pages pass as SettingsControl.
		// Changing it here without changing those pages would point the list at a different view.
		builder.OpenComponent<DisclaimersList>(0);
		builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_Disclaimers);
		builder.AddComponentParameter(2, "AddControl", Control.SpaceExchangeServer_DisclaimerAdd);
		builder.AddComponentParameter(3, "EditControl", Control.SpaceExchangeServer_DisclaimerEdit);
		builder.AddComponentParameter(4, "OrgItemId", OrgItemId);
		builder.AddComponentParameter(5, "PackageId", PackageId);
		builder.AddComponentParameter(6, "UserId", UserId);
		builder.CloseComponent();
	}
}
