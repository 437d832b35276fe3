using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The URL rewrite rules table (053, web policies and a web site's URL rewrite tab): removing a rule hands back
/// the rules the parent holds now, less that rule.</summary>
public class WebUrlRewriteRulesTests
{
	[Fact]
	public async Task RemovingARule_KeepsTheRulesTheParentLoadedLater()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var first = new UrlRewriteRuleUi { Name = "first" };
		var loaded = new UrlRewriteRuleUi { Name = "loaded" };
		var published = new List<UrlRewriteRuleUi[]>();
		var cut = context.Render<WebUrlRewriteRules>(p => p.Add(x => x.Model, [first]).Add(x => x.IsForPolicy, false)
			.Add(x => x.ModelChanged, (UrlRewriteRuleUi[] v) => published.Add(v)));
		cut.WaitForAssertion(() => Assert.Single(cut.FindAll(".web-url-rewrite-name")));

		cut.Render(p => p.Add(x => x.Model, [first, loaded]));
		await cut.FindAll("tbody tr").Single(r => r.TextContent.Contains("first")).QuerySelector("button")!.ClickAsync(new());

		Assert.Equal(["loaded"], published.Single().Select(r => r.Name));
	}
}
