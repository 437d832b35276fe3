using System.Globalization;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;
using TalleRex.Core.WebPortal.Client.Shared.NotificationGroups;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Scheduled task forms that rebuild a parameter on saving instead of reading it back (part 052): the
/// website pointers check is saved for the signed-in user of the menu, whatever user the schedule held; the customer
/// snapshot report is saved for today's day of the month and for no particular organization.</summary>
public class ScheduledTaskRebuiltParametersTests
{
	[Fact]
	public async Task WebsitePointersCheckIsSavedForTheSignedInUser()
	{
		await using var context = new BunitContext();
		Setup(context);
		var cut = context.Render<CheckWebSitePointers>();

		await cut.InvokeAsync(() => cut.Instance.SetParameters(
		[
			new ScheduleTaskParameterInfoUi { ParameterId = "MAIL_TO", ParameterValue = "ops@example.org" },
			new ScheduleTaskParameterInfoUi { ParameterId = "USER_ID", ParameterValue = "3" },
		]));

		var parameters = cut.Instance.GetParameters().ToDictionary(p => p.ParameterId, p => p.ParameterValue);
		Assert.Equal("12", parameters["USER_ID"]);
		Assert.Equal("ops@example.org", parameters["MAIL_TO"]);
	}

	[Fact]
	public async Task CustomerSnapshotIsSavedForTodayAndNoOrganization()
	{
		await using var context = new BunitContext();
		Setup(context);
		context.ComponentFactories.AddStub<NotificationGroupsAuthorize>();
		var cut = context.Render<CustomerSnapshotReport>();

		await cut.InvokeAsync(() => cut.Instance.SetParametersAsync(
		[
			new ScheduleTaskParameterInfoUi { ParameterId = "RECIPIENTS", ParameterValue = "ceo@example.org" },
			new ScheduleTaskParameterInfoUi { ParameterId = "ORGANIZATION_ID", ParameterValue = "contoso" },
			new ScheduleTaskParameterInfoUi { ParameterId = "DAY_OF_MONTH", ParameterValue = "40" },
		]));

		var parameters = cut.Instance.GetParameters().ToDictionary(p => p.ParameterId, p => p.ParameterValue);
		Assert.Equal("ceo@example.org", parameters["RECIPIENTS"]);
		Assert.Equal("", parameters["ORGANIZATION_ID"]);
		Assert.Equal(DateTimeOffset.UtcNow.Day.ToString(CultureInfo.InvariantCulture), parameters["DAY_OF_MONTH"]);
	}

	private static void Setup(BunitContext context)
	{
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IMenuController>((_, _) => Task.FromResult(new MenuDefaults { UserId = 12 })).Controller);
	}
}
