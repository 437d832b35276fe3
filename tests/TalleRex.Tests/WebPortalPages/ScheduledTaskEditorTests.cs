using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Scheduled task editors (part 052): the e-mail notification task shows the stored parameters in its
/// inputs and gives back what the inputs hold, under the same keys.</summary>
public class ScheduledTaskEditorTests : BunitContext
{
	public ScheduledTaskEditorTests()
	{
		JSInterop.Mode = JSRuntimeMode.Loose;
		Services.AddLocalization();
	}

	[Fact]
	public async Task EmailNotificationShowsTheStoredParametersAndReturnsTheEditedOnes()
	{
		var cut = Render<SendEmailNotification>();

		await cut.InvokeAsync(() => cut.Instance.SetParameters(
		[
			new ScheduleTaskParameterInfoUi { ParameterId = "MAIL_FROM", ParameterValue = "panel@example.org" },
			new ScheduleTaskParameterInfoUi { ParameterId = "MAIL_TO", ParameterValue = "ops@example.org" }
		]));
		Assert.Equal("ops@example.org", cut.FindAll("input")[1].GetAttribute("value"));

		cut.FindAll("input")[1].Change("admins@example.org");

		var parameters = cut.Instance.GetParameters().ToDictionary(p => p.ParameterId, p => p.ParameterValue);
		Assert.Equal("panel@example.org", parameters["MAIL_FROM"]);
		Assert.Equal("admins@example.org", parameters["MAIL_TO"]);
		Assert.Equal("", parameters["MAIL_SUBJECT"]);
	}
}
