using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.AuditLog;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The advanced audit log clean-up task (part 052): the task and item lists load for the stored source and
/// task (an empty one asks across all), a new source puts task and item back to "All" and reloads both lists for it,
/// and "All" is saved as an empty filter.</summary>
public class CleanAuditLogAdvancedTaskTests
{
	[Fact]
	public async Task ANewSourceResetsTaskAndItem_AndAllIsSavedAsEmpty()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (auditLog, fake) = ControllerFake.Create<IAuditLogController>((name, _) => name switch
		{
			nameof(IAuditLogController.GetAuditLogSources) => Task.FromResult(new[] { new AuditLogSourceRow { SourceName = "WEB_SITE" }, new AuditLogSourceRow { SourceName = "DOMAIN" } }),
			nameof(IAuditLogController.GetAuditLogTasksWithSource) => Task.FromResult(new[] { new AuditLogTaskRow { SourceName = "WEB_SITE", TaskName = "ADD" } }),
			nameof(IAuditLogController.GetAuditLogItems) => Task.FromResult(new[] { new AuditLogItemUi { ItemName = "contoso.com" } }),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(auditLog);
		var cut = context.Render<CleanAuditLogAdvanced>();

		await cut.InvokeAsync(() => cut.Instance.SetParameters(
		[
			new ScheduleTaskParameterInfoUi { ParameterId = "SOURCE_NAME", ParameterValue = "" },
			new ScheduleTaskParameterInfoUi { ParameterId = "TASK_NAME", ParameterValue = "DELETE" },
			new ScheduleTaskParameterInfoUi { ParameterId = "ITEM_NAME", ParameterValue = "old.com" },
		]));
		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IAuditLogController.GetAuditLogItems)));
		Assert.Equal(new object?[] { "" }, fake.Calls.Single(c => c.Name == nameof(IAuditLogController.GetAuditLogTasksWithSource)).Args);
		Assert.Equal(new object?[] { "", "DELETE" }, fake.Calls.Single(c => c.Name == nameof(IAuditLogController.GetAuditLogItems)).Args);

		fake.Calls.Clear();
		var source = cut.FindComponents<DropdownSelector<string>>()[0];
		Assert.Equal(["All", "DOMAIN", "WEB_SITE"], source.Instance.Items.Select(i => i.Key));
		await cut.InvokeAsync(() => source.Instance.SelectedValueChanged.InvokeAsync("WEB_SITE"));

		Assert.Equal(new object?[] { "WEB_SITE" }, fake.Calls.Single(c => c.Name == nameof(IAuditLogController.GetAuditLogTasksWithSource)).Args);
		Assert.Equal(new object?[] { "WEB_SITE", "" }, fake.Calls.Single(c => c.Name == nameof(IAuditLogController.GetAuditLogItems)).Args);
		var parameters = cut.Instance.GetParameters().ToDictionary(p => p.ParameterId, p => p.ParameterValue);
		Assert.Equal("WEB_SITE", parameters["SOURCE_NAME"]);
		Assert.Equal("", parameters["TASK_NAME"]);
		Assert.Equal("", parameters["ITEM_NAME"]);
	}
}
