using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The device backup report task form (part 052): the chosen creation date is sent as the last second of
/// that day, so the whole day is in the report, and the object id, which has no input, goes back as an empty
/// value.</summary>
public class DeviceBackupReportTaskTests
{
	[Fact]
	public async Task TheCreationDateIsSentAsTheEndOfItsDay()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var cut = context.Render<DeviceBackupReport>();

		await cut.InvokeAsync(() => cut.Instance.SetParameters(
		[
			new ScheduleTaskParameterInfoUi { ParameterId = "CREATION_DATE", ParameterValue = "2024-03-05 00:00:00" },
			new ScheduleTaskParameterInfoUi { ParameterId = "DAYS_COUNT", ParameterValue = "7" },
		]));

		var parameters = cut.Instance.GetParameters().ToDictionary(p => p.ParameterId, p => p.ParameterValue);
		Assert.Equal("2024-03-05 23:59:59", parameters["CREATION_DATE"]);
		Assert.Equal("7", parameters["DAYS_COUNT"]);
		Assert.Equal("", parameters["OBJECT_ID"]);
	}

	[Fact]
	public async Task AStoredEndOfDayKeepsItsDayWhenSavedTwice()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var cut = context.Render<DeviceBackupReport>();

		await cut.InvokeAsync(() => cut.Instance.SetParameters(
		[
			new ScheduleTaskParameterInfoUi { ParameterId = "CREATION_DATE", ParameterValue = "2024-03-05 23:59:59" },
			new ScheduleTaskParameterInfoUi { ParameterId = "DAYS_COUNT", ParameterValue = "7" },
		]));

		Assert.Equal("2024-03-05 23:59:59", cut.Instance.GetParameters().Single(p => p.ParameterId == "CREATION_DATE").ParameterValue);
		Assert.Equal("2024-03-05 23:59:59", cut.Instance.GetParameters().Single(p => p.ParameterId == "CREATION_DATE").ParameterValue);
	}
}
