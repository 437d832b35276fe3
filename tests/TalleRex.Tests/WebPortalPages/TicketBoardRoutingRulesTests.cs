using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.TicketBoardRoutingPolicy.Components;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TicketBoardRouting;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Ticket board routing policy (016), the rule list: a rule's source boards are named by the boards that
/// ConnectWise knows (unknown ids are left out), and deleting sends each ticked rule for the policy's user, then
/// lists the rules the server holds.</summary>
public class TicketBoardRoutingRulesTests
{
	[Fact]
	public async Task NamesKnownSourceBoards_AndDeletesTheTickedRule()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var stored = new List<RoutingRuleUi>
		{
			new() { Id = 1, Request = "password reset", SourceBoardIds = [10, 99], DestinationBoardId = 11 },
			new() { Id = 2, Request = "new laptop", SourceBoardIds = [11], DestinationBoardId = 10 }
		};
		var (routing, fake) = ControllerFake.Create<IConnectwiseTicketBoardRoutingController>((name, args) => name switch
		{
			nameof(IConnectwiseTicketBoardRoutingController.GetBoardRoutingSettings) => Task.FromResult(new TicketBoardRoutingPolicyUi { RoutingRules = stored.ToList() }),
			nameof(IConnectwiseTicketBoardRoutingController.DeleteRule) => Task.Run(() => stored.RemoveAll(r => r.Id == (int)args[1]!)),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(routing);
		context.Services.AddSingleton(ControllerFake.Create<IConnectWiseController>((name, _) => name switch
		{
			nameof(IConnectWiseController.GetBoards) => Task.FromResult<IEnumerable<ConnectWiseBoardsUi>>([new() { Identifier = 10, Name = "Service Desk" }, new() { Identifier = 11, Name = "Procurement" }]),
			nameof(IConnectWiseController.GetCompanies) => Task.FromResult<IEnumerable<ConnectWiseCompanyUi>>([]),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?userId=5");

		var cut = context.Render<RuleList>();
		cut.WaitForAssertion(() => Assert.Contains("new laptop", cut.Markup));
		var first = cut.FindAll("tr").First(r => r.TextContent.Contains("password reset"));
		Assert.Contains("Service Desk", first.TextContent);
		Assert.DoesNotContain("Service Desk, ", first.TextContent);

		await cut.FindAll("tr").First(r => r.TextContent.Contains("new laptop")).QuerySelector("input[type=checkbox]")!.ChangeAsync(new() { Value = true });
		await cut.FindAll("button").First(b => b.TextContent.Trim() == "Button_Delete").ClickAsync(new());

		Assert.Equal([5, 2], Assert.Single(fake.Calls, c => c.Name == nameof(IConnectwiseTicketBoardRoutingController.DeleteRule)).Args);
		cut.WaitForAssertion(() => Assert.DoesNotContain("new laptop", cut.Markup));
		Assert.Contains("password reset", cut.Markup);
	}
}
