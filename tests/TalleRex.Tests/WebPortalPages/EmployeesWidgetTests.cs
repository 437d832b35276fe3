using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets;
using TalleRex.Core.WebPortal.Controllers.CheckIn;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Settings.Widgets;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The home page's employees widget (053): an employee's SLA score shows as met from the ConnectWise policy's
/// target up, and the utilization rate as met from the check-in policy's minimum up; below either it shows as missed.</summary>
public class EmployeesWidgetTests
{
	[Fact]
	public async Task ScoresAndRates_AreMarkedAgainstThePolicyThresholds()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (connectWise, fake) = ControllerFake.Create<IConnectWiseController>((name, _) => name == nameof(IConnectWiseController.GetSystemMembersWithTicketDetails)
			? Task.FromResult<IEnumerable<ConnectWiseSystemMemberUi>>(
			[
				new() { Identifier = "ann", FirstName = "Ann", LastName = "Lee", SlaScore = 90, UtilizationRate = "100%" },
				new() { Identifier = "bob", FirstName = "Bob", LastName = "Ray", SlaScore = 89, UtilizationRate = "99%" },
			])
			: throw new InvalidOperationException(name));
		context.Services.AddSingleton(connectWise);
		context.Services.AddSingleton(ControllerFake.Create<ICheckInController>((name, _) => name == nameof(ICheckInController.GetCheckInPolicy)
			? Task.FromResult(new CheckInPolicyUi { MinUtilizationRate = 100 })
			: throw new InvalidOperationException(name)).Controller);
		var policy = new ConnectWisePolicyUi { TargetSLAComplianceRate = 90 };

		var cut = context.Render<Employees>(p => p.Add(x => x.UserId, 7).Add(x => x.Settings, new WidgetSettingsUi()).Add(x => x.ConnectWisePolicy, policy));

		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll(".sla-score").Count(e => e.TagName == "A")));
		var ann = cut.FindAll("tr").First(r => r.TextContent.Contains("Ann Lee"));
		var bob = cut.FindAll("tr").First(r => r.TextContent.Contains("Bob Ray"));
		Assert.Equal(["widget-list__count--active", "widget-list__count--active"], States(ann));
		Assert.Equal(["widget-list__count--danger", "widget-list__count--danger"], States(bob));
		Assert.Equal(7, fake.Calls.Single().Args[0]);
	}

	private static IEnumerable<string> States(AngleSharp.Dom.IElement row) =>
		row.QuerySelectorAll(".sla-score").Select(e => e.ClassList.Single(c => c.StartsWith("widget-list__count--")));
}
