using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.LogAnalytics;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.MicrosoftOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Log Analytics' data collection rules section (part 004): the rules are read for the chosen workspace,
/// and each rule's data sources name performance counters only when a counter set or a non-blank custom counter
/// is chosen, and Windows event logs only when a level, the security events or a non-blank custom query is; a rule
/// with neither shows "none", and a blank workspace value shows a dash.</summary>
public class DataCollectionRuleSectionTests
{
	[Fact]
	public async Task DataSourcesNameOnlyWhatIsSetUp()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (devices, fake) = ControllerFake.Create<IDevicesController>((name, _) => name switch
		{
			nameof(IDevicesController.GetDataCollectionRules) => Task.FromResult(new[]
			{
				new DataCollectionRuleUi { Name = "rule-perf", PerformanceCounters = new() { IncludeDiskData = true }, EventLogs = new() { Custom = [" "], ApplicationEventsLogsLevels = [] } },
				new DataCollectionRuleUi { Name = "rule-events", PerformanceCounters = new(), EventLogs = new() { SystemEventsLogsLevels = [2] } },
				new DataCollectionRuleUi { Name = "rule-none", PerformanceCounters = new() { Custom = ["", " "] }, EventLogs = null! },
			}),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(devices);
		var workspace = new AzureWorkspaceSimplifyUi { CustomerId = "ws-1", SubscriptionId = "sub-1", GroupName = "rg-logs", LocationName = " " };

		var cut = context.Render<DataCollectionRuleSection>(p => p.Add(x => x.OrgItemId, 8).Add(x => x.Workspace, workspace));
		cut.WaitForAssertion(() => Assert.Contains("rule-none", cut.Markup));

		Assert.Equal([8, "ws-1", "sub-1"], fake.Calls.Single().Args);
		string Sources(string rule) => string.Join(",", cut.FindAll("tr").Single(r => r.TextContent.Contains(rule))
			.QuerySelectorAll(".amr-data-source").Select(s => s.TextContent.Trim()));
		Assert.Equal("DataSource.PerformanceCounters", Sources("rule-perf"));
		Assert.Equal("DataSource.WindowsEventLogs", Sources("rule-events"));
		Assert.Equal("DataSource.None", Sources("rule-none"));
		var cells = cut.FindAll("tr").Single(r => r.TextContent.Contains("rule-perf")).QuerySelectorAll(".amr-cell-value").Select(c => c.TextContent).ToList();
		Assert.Equal(["rg-logs", "—"], cells);
	}
}
