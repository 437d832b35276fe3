/*
 * A routed page that reads a disclaimer id and the organization, package and user ids from the
 * query string and renders the shared disclaimer Settings component with them. It also passes
 * three control constants: one for the settings view itself, one as the redirect target and one
 * for the users view. A query value that is missing leaves its property at 0.
 */
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.DisclaimerManagement;
using TalleRex.Core.WebPortal.Shared.Consts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Disclaimers;

[Authorize]
[Layout(typeof(Client.Shared.MainLayout))]
[Route("/organizations/exchange-server/disclaimers/settings")]
public class Edit : ComponentBase
{
	[Parameter]
	[SupplyParameterFromQuery(Name = "id")]
	public int DisclaimerId { get; set; }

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
		builder.OpenComponent<Organizations.Shared.DisclaimerManagement.Settings>(0);
		// RedirectControl gets the same constant that the Add and Index pages pass as Control, and
		// UsersControl gets the one that the Users page passes. These constants tie the disclaimer
		// pages together, so keep them consistent across the pages.
		builder.AddComponentParameter(1, "SettingsControl", Control.SpaceExchangeServer_DisclaimerEdit);
		builder.AddComponentParameter(2, "RedirectControl", Control.SpaceExchangeServer_Disclaimers);
		builder.AddComponentParameter(3, "UserId", UserId);
		builder.AddComponentParameter(4, "UsersControl", Control.SpaceExchangeServer_DisclaimerUsers);
		builder.AddComponentParameter(5, "OrgItemId", OrgItemId);
		builder.AddComponentParameter(6, "PackageId", PackageId);
		builder.AddComponentParameter(7, "DisclaimerId", DisclaimerId);
		builder.CloseComponent();
	}
}
