using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.MicrosoftTeams.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Teams dial plan's normalization rules (053): the conditions typed in the rule form give its pattern and
/// translation (digits removed from the start stay outside the group, the group spans the rest of the exact length),
/// and a saved new rule joins the plan after the last one; deleting a rule numbers the rest again without a gap.</summary>
public class DialPlanTests
{
	[Fact]
	public async Task TheConditionsGiveThePattern_AndTheNewRuleIsRankedLast()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var plan = new DialPlanUi
		{
			Id = 5,
			NormalizationRules = [new NormalizationRuleUi { Description = "first" }, new NormalizationRuleUi { Description = "second" }],
		};
		var cut = context.Render<DialPlan>(p => p.Add(x => x.Model, plan));

		cut.FindAll("button").First(b => b.TextContent.Contains("AddRule")).Click();
		var conditions = cut.FindAll("input[type=checkbox]").TakeLast(4).ToList();
		conditions[0].Change(true);
		cut.FindAll("input[type=number]")[0].Change("12");
		cut.FindAll("input[type=checkbox]").TakeLast(4).ElementAt(1).Change(true);
		cut.FindAll("input[type=number]")[1].Change("10");
		cut.FindAll("input[type=checkbox]").TakeLast(4).ElementAt(2).Change(true);
		cut.FindAll("input[type=number]")[2].Change("1");
		cut.FindAll("input[type=checkbox]").TakeLast(4).ElementAt(3).Change(true);
		cut.FindAll("input:not([type=checkbox]):not([type=number]):not([readonly])").Last().Change("+49");

		var shown = cut.FindAll("input[readonly]").Select(i => i.GetAttribute("value")).ToList();
		Assert.Equal([@"^1(2\d{8})$", "+49$1"], shown);

		cut.FindAll("button").First(b => b.TextContent.Contains("Save")).Click();
		var added = plan.NormalizationRules[^1];
		Assert.Equal(3, plan.NormalizationRules.Count);
		Assert.Equal((3, 2, 5), (added.Rank, added.Index, added.DialPlanId));
		Assert.Equal(@"^1(2\d{8})$", added.Pattern);
		Assert.True(added.LengthExactly);
	}

	[Fact]
	public async Task DeletingARule_RenumbersTheRestWithoutAGap()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<bool>("swalFire", _ => true).SetResult(true);
		Program.AddServices(context.Services, "http://portal.test/");
		var plan = new DialPlanUi
		{
			NormalizationRules = [new NormalizationRuleUi { Description = "a" }, new NormalizationRuleUi { Description = "b" }, new NormalizationRuleUi { Description = "c" }],
		};
		var cut = context.Render<DialPlan>(p => p.Add(x => x.Model, plan));

		cut.FindAll("button").Where(b => b.QuerySelector(".fa-trash-alt") is not null).ElementAt(1).Click();

		cut.WaitForAssertion(() => Assert.Equal(["a", "c"], plan.NormalizationRules.Select(r => r.Description)));
		Assert.Equal([(1, 0), (2, 1)], plan.NormalizationRules.Select(r => (r.Rank, r.Index)));
	}

	[Fact]
	public async Task ARuleAddedAfterAMove_TakesAnIndexNoOtherRuleHas()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var plan = new DialPlanUi
		{
			NormalizationRules = [new NormalizationRuleUi { Description = "a" }, new NormalizationRuleUi { Description = "b" }],
		};
		var cut = context.Render<DialPlan>(p => p.Add(x => x.Model, plan));

		cut.FindAll("button").First(b => b.QuerySelector(".fa-arrow-to-bottom") is not null).Click();
		cut.WaitForAssertion(() => Assert.Equal(["b", "a"], plan.NormalizationRules.Select(r => r.Description)));
		cut.FindAll("button").First(b => b.TextContent.Contains("AddRule")).Click();
		cut.FindAll("button").First(b => b.TextContent.Contains("Save")).Click();

		Assert.Equal(3, plan.NormalizationRules.Select(r => r.Index).Distinct().Count());
	}
}
