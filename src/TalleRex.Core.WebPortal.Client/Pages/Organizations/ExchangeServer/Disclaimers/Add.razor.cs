/*
 * A routed page that reads orgItemId, packageId and userId from the query string and renders the
 * shared AddDisclaimer component with them and with the Exchange disclaimers control constant. The
 * adding itself happens inside that component. A query value that is missing from the URL leaves
 * its property at 0.
 */
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.DisclaimerManagement;
using TalleRex.Core.WebPortal.Shared.Consts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Disclaimers;

[Authorize]
[Layout(typeof(Client.Shared.MainLayout))]
[Route("/organizations/exchange-server/disclaimers/add")]
public class Add : ComponentBase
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
		// The sequence numbers are fixed literals so Blazor's diffing can match frames between
		// renders. The compiler does not check the parameter name strings against AddDisclaimer,
		// so they must be kept in step with it by hand.
		builder.OpenComponent<AddDisclaimer>(0);
		builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_Disclaimers);
		builder.AddComponentParameter(2, "PackageId", PackageId);
		builder.AddComponentParameter(3, "OrgItemId", OrgItemId);
		builder.AddComponentParameter(4, "UserId", UserId);
		builder.CloseComponent();
	}
}
