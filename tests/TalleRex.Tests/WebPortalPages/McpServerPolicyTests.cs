using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Telrivan;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The MCP server policy (016, Telrivan policies): a server edited in the dialog replaces its own row (matched
/// by row id, not added again), and the policy save sends the list with the edit.</summary>
public class McpServerPolicyTests
{
	[Fact]
	public async Task AnEditedServerReplacesItsRow_AndIsSentWithThePolicy()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var server = new McpServerItemUi { Id = 5, Name = "tickets", Endpoint = "https://mcp.test/tickets" };
		var policy = new McpServerPolicyUi { Source = SettingsSource.OverrideHost, Enabled = true, Servers = [server] };
		var (controller, fake) = ControllerFake.Create<ITalleRexPoliciesController>((name, args) => name switch
		{
			nameof(ITalleRexPoliciesController.GetMcpServerPolicySettings) => Task.FromResult(policy),
			nameof(ITalleRexPoliciesController.SaveMcpServerPolicySettings) => Task.FromResult((McpServerPolicyUi)args[1]!),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);

		var cut = context.Render<McpServerPolicy>(p => p.Add(x => x.UserId, 1));
		cut.WaitForAssertion(() => Assert.Contains("tickets", cut.Find("table").TextContent));
		cut.FindAll("button").First(b => b.TextContent.Trim() == "Edit").Click();
		cut.WaitForElement("form input[value='tickets']").Change("tickets-v2");
		cut.FindAll("form").Single(f => f.QuerySelector("input[value='https://mcp.test/tickets']") is not null
			&& f.QuerySelector("input[value='tickets-v2']") is not null).Submit();

		cut.WaitForAssertion(() => Assert.Contains("tickets-v2", cut.Find("table").TextContent));
		Assert.Equal("tickets", server.Name);
		cut.FindAll("form").First().Submit();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(ITalleRexPoliciesController.SaveMcpServerPolicySettings)));
		var saved = Assert.IsType<McpServerPolicyUi>(fake.Calls.Single(c => c.Name == nameof(ITalleRexPoliciesController.SaveMcpServerPolicySettings)).Args[1]);
		var sent = Assert.Single(saved.Servers);
		Assert.Equal((server.RowId, 5, "tickets-v2"), (sent.RowId, sent.Id, sent.Name));
	}
}
