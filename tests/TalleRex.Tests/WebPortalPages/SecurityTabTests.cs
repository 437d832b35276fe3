using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Tabs;
using TalleRex.Core.WebPortal.Controllers.Reports;
using TalleRex.Core.WebPortal.Dto.Reports;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The home page's security tab (053): the secure scores and the Defender incident counts load apart, so a
/// failed scores call shows an error and empty scores while the organization's incident counts still show.</summary>
public class SecurityTabTests
{
	[Fact]
	public async Task AFailedScoresCall_StillShowsTheIncidentCounts()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (reports, fake) = ControllerFake.Create<IReportsController>((name, _) => name switch
		{
			nameof(IReportsController.GetSecurityScoresForWidget) => Task.FromException<CustomerSnapshotReportScoresModelUi>(new HttpRequestException("down")),
			nameof(IReportsController.GetMicrosoftDefenderIncidentsCount) => Task.FromResult(new IncidentsCountModelUi { UnresolvedCount = 4, MediumSeverityCount = 3, HighSeverityCount = 2, LowSeverityCount = 1 }),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(reports);

		var cut = context.Render<SecurityTab>(p => p.Add(x => x.UserId, 7).Add(x => x.PackageId, 2).Add(x => x.OrgItemId, 3));

		cut.WaitForAssertion(() => Assert.Equal(["4", "3", "2", "1"], cut.FindAll(".incidents-item-count").Select(e => e.TextContent.Trim())));
		Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "showToast" && (string?)i.Arguments[0] == "error");
		Assert.Contains("0 / 100", cut.Find(".scores").TextContent);
		Assert.Equal([2, 3], fake.Calls.Single(c => c.Name == nameof(IReportsController.GetMicrosoftDefenderIncidentsCount)).Args);
		Assert.Equal([3], fake.Calls.Single(c => c.Name == nameof(IReportsController.GetSecurityScoresForWidget)).Args);
	}
}
