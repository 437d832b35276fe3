/*
 * Renders the Exchange Online mailbox rules page for authorized users by wrapping the shared
 * mailbox rules component in an Authorize component that receives the page's control and View
 * access, and passes the query-string organization and package ids through to that shared
 * component.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Consts;
using MailboxRulesComponent = TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.MailboxRules.MailboxRules;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.MailboxRules
{
	[Route("/organizations/exchange-online/mailbox-rules/index")]
	[Authorize]
	[Layout(typeof(MainLayout))]
	public class Index : ComponentBase
	{
		/// <summary>
		/// Null when orgItemId is absent from the query, and forwarded unchanged to the shared
		/// component.
		/// </summary>
		[Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
		public int? OrgId { get; set; }
		[Parameter, SupplyParameterFromQuery(Name = "packageId")]
		public int? PackageId { get; set; }

		/// <summary>
		/// Sequence numbers must stay fixed per call site so the renderer can diff successive trees
		/// correctly.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			builder.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.Authorize>(0);
			builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_ExchangeOnlineMailboxRules);
			builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.View);
			// ChildContent is a template taking a RoleAccessTypeUi; the lambda reads OrgId and
			// PackageId each time it renders, so current query values reach the child.
			builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => content =>
			{
				content.OpenComponent<MailboxRulesComponent>(4);
				content.AddComponentParameter(5, "OrgItemId", OrgId);
				content.AddComponentParameter(6, "PackageId", PackageId);
				// Selects Exchange Online mode in the shared component, with the add and edit
				// controls supplied below.
				content.AddComponentParameter(7, "IsExchangeOnline", true);
				content.AddComponentParameter(8, "Control", Control.SpaceExchangeServer_ExchangeOnlineMailboxRules);
				content.AddComponentParameter(9, "AddControl", Control.SpaceExchangeServer_AddExchangeOnlineMailboxRule);
				content.AddComponentParameter(10, "EditControl", Control.SpaceExchangeServer_EditExchangeOnlineMailboxRule);
				content.CloseComponent();
			}));
			builder.CloseComponent();
		}
	}
}
