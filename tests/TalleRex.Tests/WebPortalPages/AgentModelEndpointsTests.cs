using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.AgentModelsPolicy.Components;
using TalleRex.Core.WebPortal.Dto.Settings.AgentModels;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Agent models policy (016), the endpoints list: a key is asked for only where the endpoint does not keep its
/// stored key, deletion is offered only once rows are ticked, and it hands back the endpoints without the ticked ones.</summary>
public class AgentModelEndpointsTests
{
	[Fact]
	public async Task AsksAKeyOnlyWhereNoneIsKept_AndDeletesTheTickedEndpoints()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var kept = new AgentModelEndpoint { Id = Guid.NewGuid(), ApiUrl = "https://east.models.test", UseExistingApiKey = true };
		var fresh = new AgentModelEndpoint { Id = Guid.NewGuid(), ApiUrl = "https://west.models.test", UseExistingApiKey = false };
		AgentModelEndpoint[]? handedBack = null;
		var cut = context.Render<EndpointsList>(p => p
			.Add(x => x.AgentModelEndpoints, [kept, fresh])
			.Add(x => x.AgentModelEndpointsChanged, (AgentModelEndpoint[] e) => handedBack = e));
		cut.WaitForAssertion(() => Assert.Contains("west.models.test", cut.Markup));

		AngleSharp.Dom.IElement Row(string url) => cut.FindAll("tr").First(r => r.QuerySelectorAll("input").Any(i => i.GetAttribute("value") == url));
		Assert.Null(Row("https://east.models.test").QuerySelector("input[type=password]"));
		Assert.NotNull(Row("https://west.models.test").QuerySelector("input[type=password]"));
		var delete = cut.FindAll("button").First(b => b.TextContent.Trim() == "Delete Selected");
		Assert.True(delete.HasAttribute("disabled"));

		await Row("https://east.models.test").QuerySelector("input[type=checkbox]")!.ChangeAsync(new() { Value = true });
		await cut.FindAll("button").First(b => b.TextContent.Trim() == "Delete Selected").ClickAsync(new());

		Assert.Equal([fresh.Id], handedBack!.Select(e => e.Id));
	}
}
