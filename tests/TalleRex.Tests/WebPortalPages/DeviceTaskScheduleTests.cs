using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The task schedule of the device settings (053): while automatic runs are off the schedule can't be
/// changed; turning them on hands the schedule back with AutoRun set, and a monthly schedule offers the days 1 to 30.</summary>
public class DeviceTaskScheduleTests
{
	[Fact]
	public async Task TheScheduleIsLockedUntilAutoRunIsOn_AndAMonthlyOneOffersDays1To30()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var schedule = new TaskScheduleUi { AutoRun = false, ScheduleType = TaskScheduleTypeUi.Monthly, DayOfMonth = 3 };
		var handedBack = new List<bool>();

		var cut = context.Render<TaskSchedule>(p => p.Add(x => x.Schedule, schedule).Add(x => x.ScheduleChanged, s => handedBack.Add(s.AutoRun)));

		Assert.True(cut.FindComponent<DropdownEnum<TaskScheduleTypeUi>>().Instance.Disabled);
		var days = cut.FindComponent<Dropdown<int?>>();
		Assert.True(days.Instance.Disabled);
		Assert.Equal(Enumerable.Range(1, 30).Cast<int?>(), days.Instance.Items.Select(i => i.Key));

		var autoRun = cut.FindComponent<DropdownEnum<AutoRunStatus>>();
		await cut.InvokeAsync(() => autoRun.Instance.ValueChanged.InvokeAsync(AutoRunStatus.Enabled));

		Assert.Equal([true], handedBack);
		Assert.True(schedule.AutoRun);
		Assert.False(cut.FindComponent<DropdownEnum<TaskScheduleTypeUi>>().Instance.Disabled);
		Assert.False(cut.FindComponent<Dropdown<int?>>().Instance.Disabled);
	}
}
