using Bunit;
using Microsoft.AspNetCore.Components.Forms;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.UrlRewrite;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The server variables of a web site's URL rewrite rule (part 053): a new row starts replacing the existing
/// value, rows keep the order the user gives them, and only the rows with a name are handed back, leaving the
/// caller's array as it was.</summary>
public class UrlRewriteRuleServerVariablesTests
{
	[Fact]
	public async Task NamedRowsComeBackInTheirNewOrder()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		UrlRewriteServerVariableUi[] variables =
		[
			new UrlRewriteServerVariableUi { Name = "HTTP_X_ORIGINAL_HOST", Value = "{HTTP_HOST}" },
			new UrlRewriteServerVariableUi { Name = "HTTP_ACCEPT_ENCODING", Value = "" },
		];

		var cut = context.Render<UrlRewriteRuleServerVariables>(p => p.Add(x => x.ServerVariables, variables)
			.AddCascadingValue(new EditContext(new UrlRewriteRuleUi())));
		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll(".fa-arrow-up").Count));
		cut.FindAll("button").First(b => b.TextContent.Contains("AddVariable")).Click();
		cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll(".fa-arrow-up").Count));
		Assert.True(cut.FindAll("input[type=checkbox]")[2].HasAttribute("checked"));
		cut.FindAll(".fa-arrow-up")[1].ParentElement!.Click();

		cut.WaitForAssertion(() => Assert.Equal(["HTTP_ACCEPT_ENCODING", "HTTP_X_ORIGINAL_HOST"], cut.Instance.GetChangedServerVariables().Select(v => v.Name)));
		Assert.Equal("HTTP_X_ORIGINAL_HOST", variables[0].Name);
	}
}
