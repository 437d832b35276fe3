using Bunit;
using Microsoft.AspNetCore.Components.Forms;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.UrlRewrite;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The conditions of a web site's URL rewrite rule (053): rows keep the order the user gives them, and the rule
/// takes back only the rows whose input is filled in.</summary>
public class UrlRewriteRuleConditionsTests
{
	[Fact]
	public async Task TheRuleTakesTheFilledRowsInTheirNewOrder()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var rule = new UrlRewriteRuleUi
		{
			Conditions =
			[
				new UrlRewriteConditionUi { Input = "{HTTP_HOST}", MatchType = UrlRewriteConditionMatchTypesUi.IsPattern },
				new UrlRewriteConditionUi { Input = "{HTTPS}", MatchType = UrlRewriteConditionMatchTypesUi.IsPattern },
			]
		};

		var cut = context.Render<UrlRewriteRuleConditions>(p => p.Add(x => x.UrlRewriteRule, rule).AddCascadingValue(new EditContext(rule)));
		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll(".fa-arrow-up").Count));
		cut.FindAll("button").First(b => b.TextContent.Contains("AddCondition")).Click();
		cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll(".fa-arrow-up").Count));
		cut.FindAll(".fa-arrow-up")[1].ParentElement!.Click();

		cut.WaitForAssertion(() => Assert.Equal(["{HTTPS}", "{HTTP_HOST}"], cut.Instance.Conditions.Conditions.Select(c => c.Input)));
		Assert.Same(rule, cut.Instance.Conditions);
	}
}
