using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex.ScheduledTasksParameters;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The schedule of a scheduled task's parameters (016, TalleRex policy controls): the real-time priority is
/// offered to administrators only; a new schedule switched to another type starts again from the first month day and
/// Monday, a stored one keeps its days, and the workdays type runs at noon.</summary>
public class ScheduleInfoTests
{
	[Fact]
	public async Task ATypeChangeResetsTheDaysOfANewScheduleOnly_AndRealtimeIsForAdministrators()
	{
		await using var context = NewContext(UserRoleUi.Reseller);
		var created = new ScheduleInfoUi { ScheduleType = ScheduleTypeUi.Monthly, MonthDay = 15, WeekDays = ScheduleWeekDaysUi.Friday, StartTime = new DateTime(2000, 1, 1, 8, 0, 0) };
		var stored = new ScheduleInfoUi { ScheduleId = 9, ScheduleType = ScheduleTypeUi.Monthly, MonthDay = 15, WeekDays = ScheduleWeekDaysUi.Friday };

		var newOne = context.Render<ScheduleInfo>(p => p.Add(x => x.Model, created));
		newOne.WaitForAssertion(() => Assert.DoesNotContain(SchedulePriorityUi.Realtime, Priorities(newOne)));
		await ChangeType(newOne, ScheduleTypeUi.Weekdays);
		var storedOne = context.Render<ScheduleInfo>(p => p.Add(x => x.Model, stored));
		await ChangeType(storedOne, ScheduleTypeUi.Weekly);
		await using var adminContext = NewContext(UserRoleUi.Administrator);
		var admin = adminContext.Render<ScheduleInfo>(p => p.Add(x => x.Model, new ScheduleInfoUi()));

		Assert.Equal((ScheduleTypeUi.Weekdays, 1, ScheduleWeekDaysUi.Monday, 12), (created.ScheduleType, created.MonthDay, created.WeekDays, created.StartTime.Hour));
		Assert.Equal((ScheduleTypeUi.Weekly, 15, ScheduleWeekDaysUi.Friday), (stored.ScheduleType, stored.MonthDay, stored.WeekDays));
		admin.WaitForAssertion(() => Assert.Contains(SchedulePriorityUi.Realtime, Priorities(admin)));
	}

	private static BunitContext NewContext(UserRoleUi role)
	{
		var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser { IsAuthenticated = true, UserName = "user", Role = role })).Controller);
		return context;
	}

	private static Task ChangeType(IRenderedComponent<ScheduleInfo> cut, ScheduleTypeUi type) =>
		cut.InvokeAsync(() => cut.FindComponent<DropdownEnum<ScheduleTypeUi>>().Instance.ValueChanged.InvokeAsync(type));

	private static IEnumerable<SchedulePriorityUi?> Priorities(IRenderedComponent<ScheduleInfo> cut) =>
		cut.FindComponents<Dropdown<SchedulePriorityUi?>>().Single().Instance.Items.Select(i => i.Key).ToList();
}
