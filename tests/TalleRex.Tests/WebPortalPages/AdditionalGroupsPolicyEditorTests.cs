using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.ExchangePolicy.Components;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.ExchangePolicies;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The additional groups of the organization policy (016, Exchange policy components): a group named in the
/// editor is added to the policy and the editor is emptied for the next one; a group deleted on confirmation leaves
/// the policy's list.</summary>
public class AdditionalGroupsPolicyEditorTests
{
	[Fact]
	public async Task AGroupIsAddedToThePolicy_AndADeletedOneLeavesIt()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<bool>(_ => true).SetResult(true);
		Program.AddServices(context.Services, "http://portal.test/");
		var policy = new OrgPolicyUi { Enable = true, AdditionalGroups = [new() { GroupId = 1, GroupName = "Finance" }, new() { GroupId = 2, GroupName = "Sales" }] };

		var cut = context.Render<AdditionalGroupsPolicyEditor>(p => p.Add(x => x.Model, policy));
		cut.WaitForAssertion(() => Assert.Contains("Sales", cut.Find("table").TextContent));
		var editor = cut.FindComponent<AdditionalGroupEditor>();
		editor.Find("input").Change("Legal");
		editor.FindAll("button").Single(b => b.TextContent.Contains("AddNew")).Click();

		cut.WaitForAssertion(() => Assert.Equal(["Finance", "Sales", "Legal"], policy.AdditionalGroups.Select(g => g.GroupName)));
		Assert.True(string.IsNullOrEmpty(cut.FindComponent<AdditionalGroupEditor>().Find("input").GetAttribute("value")));

		cut.FindAll("table a[title='Delete']").First().Click();

		cut.WaitForAssertion(() => Assert.Equal(["Sales", "Legal"], policy.AdditionalGroups.Select(g => g.GroupName)));
		Assert.DoesNotContain("Finance", cut.Find("table").TextContent);
	}

	[Fact]
	public async Task OfTwoNewGroups_TheSecondIsTheOneDeleted()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<bool>(_ => true).SetResult(true);
		Program.AddServices(context.Services, "http://portal.test/");
		var policy = new OrgPolicyUi { Enable = true, AdditionalGroups = [new() { GroupId = 1, GroupName = "Finance" }] };

		var cut = context.Render<AdditionalGroupsPolicyEditor>(p => p.Add(x => x.Model, policy));
		foreach (var name in new[] { "Legal", "HR" })
		{
			var editor = cut.FindComponent<AdditionalGroupEditor>();
			editor.Find("input").Change(name);
			editor.FindAll("button").Single(b => b.TextContent.Contains("AddNew")).Click();
			cut.WaitForAssertion(() => Assert.Contains(name, cut.Find("table").TextContent));
		}

		cut.FindAll("table tbody tr").Single(r => r.TextContent.Contains("HR")).QuerySelector("a[title='Delete']")!.Click();

		cut.WaitForAssertion(() => Assert.Equal(["Finance", "Legal"], policy.AdditionalGroups.Select(g => g.GroupName)));
	}
}
