using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.LogAnalytics;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The event logs of a Log Analytics data collection rule (part 004): the levels ticked per log are written
/// into the rule, and custom queries exclude them: once custom is on, the rule keeps only the typed queries, one per
/// non-blank line, trimmed, and no levels or security events.</summary>
public class LogAnalyticsEventLogsTests
{
	[Fact]
	public async Task TickedLevelsAreWritten_UntilCustomQueriesReplaceThem()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var logs = new EventLogsUi { SystemEventsLogsLevels = [(int)LogLevels.Error], ApplicationEventsLogsLevels = [], IncludeSecurityEvents = true, Custom = [] };
		var cut = context.Render<EventLogsSection>(p => p.Add(x => x.EventLogs, logs));

		var boxes = cut.FindComponents<CheckBox>();
		await cut.InvokeAsync(() => boxes.Where(b => b.Instance.Label == nameof(LogLevels.Warning)).Last().Instance.CheckedChanged.InvokeAsync(true));
		var standard = cut.Instance.PopulateModel();
		Assert.Equal([(int)LogLevels.Error], standard.SystemEventsLogsLevels);
		Assert.Equal([(int)LogLevels.Warning], standard.ApplicationEventsLogsLevels);
		Assert.Empty(standard.Custom);

		await cut.InvokeAsync(() => boxes.Single(b => b.Instance.Label == "Custom.Title").Instance.CheckedChanged.InvokeAsync(true));
		await cut.InvokeAsync(() => cut.FindComponent<TextAreaInput>().Instance.ValueChanged.InvokeAsync("Security!*[System[(EventID=4625)]]\r\n\r\n  System!*  "));
		var custom = cut.Instance.PopulateModel();
		Assert.Equal(["Security!*[System[(EventID=4625)]]", "System!*"], custom.Custom);
		Assert.Empty(custom.SystemEventsLogsLevels);
		Assert.Empty(custom.ApplicationEventsLogsLevels);
		Assert.False(custom.IncludeSecurityEvents);
	}
}
