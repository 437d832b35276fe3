using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.LogAnalytics;
using TalleRex.Core.WebPortal.Dto.MicrosoftOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The data collection rule dialog of Log Analytics (part 004): a rule that collects nothing shows the warning
/// and is not handed over; a rule with a data source is handed over in the workspace's subscription.</summary>
public class DataCollectionRuleModalTests
{
	[Fact]
	public async Task ARuleWithoutDataSources_IsRefused_AndOneWithCountersHandedOver()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var handed = new List<DataCollectionRuleUi>();
		var cut = context.Render<DataCollectionRuleModal>(p => p
			.Add(x => x.OrgItemId, 4)
			.Add(x => x.Workspace, new AzureWorkspaceSimplifyUi { SubscriptionId = "sub-7", SubscriptionName = "Main" })
			.Add(x => x.OnOkClicked, (DataCollectionRuleUi r) => handed.Add(r)));

		await cut.InvokeAsync(() => cut.Instance.OpenDialog(new DataCollectionRuleUi { Name = "dcr-empty", PerformanceCounters = new(), EventLogs = new() }));
		await cut.Find("form").SubmitAsync();
		Assert.Contains("PerfCountersAndEventLogsValidationMessage", cut.Markup);
		Assert.Empty(handed);

		await cut.InvokeAsync(() => cut.Instance.OpenDialog(new DataCollectionRuleUi { Name = "dcr-cpu", PerformanceCounters = new() { IncludeCpuData = true }, EventLogs = new() }));
		Assert.DoesNotContain("PerfCountersAndEventLogsValidationMessage", cut.Markup);
		await cut.Find("form").SubmitAsync();

		var rule = Assert.Single(handed);
		Assert.Equal(("dcr-cpu", "sub-7", true), (rule.Name, rule.SubscriptionId, rule.PerformanceCounters.IncludeCpuData));
	}
}
