using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.LogAnalytics;
using TalleRex.Core.WebPortal.Dto.MicrosoftOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Log Analytics' data collection rule dialog (part 004): a rule with no performance counter and no event
/// log is refused with a warning and nothing is handed on; a rule with a data source is handed on as a copy that
/// carries the workspace's subscription, and when handing it on fails the dialog shows that error.</summary>
public class DataCollectionRuleModalTests
{
	[Fact]
	public async Task ARuleWithoutDataSourcesIsRefused_AndAFailedSaveShowsItsError()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var received = new List<DataCollectionRuleUi>();
		var workspace = new AzureWorkspaceSimplifyUi { SubscriptionId = "sub-9", SubscriptionName = "Prod", GroupName = "rg", LocationName = "westeurope" };

		var cut = context.Render<DataCollectionRuleModal>(p => p.Add(x => x.OrgItemId, 8).Add(x => x.Workspace, workspace)
			.Add(x => x.OnOkClicked, rule => { received.Add(rule); throw new InvalidOperationException("quota reached"); }));

		await cut.InvokeAsync(() => cut.Instance.OpenDialog(new DataCollectionRuleUi { Name = "dcr-empty" }));
		cut.WaitForAssertion(() => cut.Find("form"));
		cut.Find("form").Submit();
		cut.WaitForAssertion(() => Assert.Contains("PerfCountersAndEventLogsValidationMessage", cut.Markup));
		Assert.Empty(received);

		var cpu = new DataCollectionRuleUi { Name = "dcr-cpu", PerformanceCounters = new() { IncludeCpuData = true } };
		await cut.InvokeAsync(() => cut.Instance.OpenDialog(cpu));
		cut.WaitForAssertion(() => Assert.DoesNotContain("PerfCountersAndEventLogsValidationMessage", cut.Markup));
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Contains("quota reached", cut.Markup));
		var sent = Assert.Single(received);
		Assert.NotSame(cpu, sent);
		Assert.Equal(("dcr-cpu", "sub-9", true), (sent.Name, sent.SubscriptionId, sent.PerformanceCounters.IncludeCpuData));
		Assert.Null(cpu.SubscriptionId);
	}
}
