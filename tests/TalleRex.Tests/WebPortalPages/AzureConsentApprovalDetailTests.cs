using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.AzureConsentApprovals;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Azure consent approvals (016), the detail page: the decision buttons show only for a pending request that
/// the user may decide, and a denial sends the comment for the request and returns to the list.</summary>
public class AzureConsentApprovalDetailTests
{
	[Fact]
	public async Task OnlyAPendingRequestTheUserMayDecide_OffersTheDecision()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var requests = new Dictionary<int, AzureConsentApprovalUi>
		{
			[8] = new() { Id = 8, DisplayName = "Contoso Sync", Status = 1 },
			[9] = new() { Id = 9, DisplayName = "Old Reporter", Status = 2 }
		};
		var (approvals, fake) = ControllerFake.Create<IAzureConsentApprovalsController>((name, args) => name switch
		{
			nameof(IAzureConsentApprovalsController.GetApprovalDetail) => Task.FromResult(requests[(int)args[0]!]),
			nameof(IAzureConsentApprovalsController.CanApprove) => Task.FromResult(true),
			nameof(IAzureConsentApprovalsController.Deny) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(approvals);
		var navigation = context.Services.GetRequiredService<BunitNavigationManager>();

		navigation.NavigateTo("/settings/azure-consent-approvals/detail?id=9");
		var decided = context.Render<Detail>();
		decided.WaitForAssertion(() => Assert.Contains("Old Reporter", decided.Markup));
		Assert.DoesNotContain("Button_Deny", decided.Markup);
		Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(IAzureConsentApprovalsController.CanApprove));

		navigation.NavigateTo("/settings/azure-consent-approvals/detail?id=8");
		var pending = context.Render<Detail>();
		pending.WaitForAssertion(() => Assert.Contains("Button_Deny", pending.Markup));
		pending.Find("textarea").Change("Asks for too much");
		await pending.FindAll("button").First(b => b.TextContent.Trim() == "Button_Deny").ClickAsync(new());

		Assert.Equal([8, "Asks for too much"], Assert.Single(fake.Calls, c => c.Name == nameof(IAzureConsentApprovalsController.Deny)).Args);
		Assert.DoesNotContain("detail", navigation.Uri);
	}
}
