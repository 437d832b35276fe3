using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>The Azure plan utilization task's form (part 052): a new schedule asks for both notices and
/// algorithm version 1; a loaded schedule sends back what was stored, under the task's keys.</summary>
public class AzurePlanUtilizationRecordsUpdateFormTests : BunitContext
{
	public AzurePlanUtilizationRecordsUpdateFormTests()
	{
		JSInterop.Mode = JSRuntimeMode.Loose;
		Services.AddLocalization();
		Services.AddSingleton(new TalleRex.Core.WebPortal.Components.CommonJS(JSInterop.JSRuntime));
	}

	[Fact]
	public void NewSchedule_NotifiesOnFailureAndSuccess_WithVersion1()
	{
		var cut = Render<AzurePlanUtilizationRecordsUpdate>();

		var parameters = cut.Instance.GetParameters().ToDictionary(p => p.ParameterId, p => p.ParameterValue);

		Assert.Equal("True", parameters["NOTIFY_ON_FAIL"]);
		Assert.Equal("True", parameters["NOTIFY_ON_SUCCESS"]);
		Assert.Equal("1", parameters["ALGO_VERSION"]);
		Assert.Equal("", parameters["EMAIL_ADDRESSES_TO_NOTIFY"]);
	}

	[Fact]
	public async Task LoadedSchedule_SendsBackTheStoredValues()
	{
		var cut = Render<AzurePlanUtilizationRecordsUpdate>();

		await cut.InvokeAsync(() => cut.Instance.SetParameters(
		[
			new ScheduleTaskParameterInfoUi { ParameterId = "EMAIL_ADDRESSES_TO_NOTIFY", ParameterValue = "ops@example.org" },
			new ScheduleTaskParameterInfoUi { ParameterId = "NOTIFY_ON_FAIL", ParameterValue = "true" },
			new ScheduleTaskParameterInfoUi { ParameterId = "NOTIFY_ON_SUCCESS", ParameterValue = "false" },
			new ScheduleTaskParameterInfoUi { ParameterId = "ALGO_VERSION", ParameterValue = "2" }
		]));

		var parameters = cut.Instance.GetParameters().ToDictionary(p => p.ParameterId, p => p.ParameterValue);
		Assert.Equal("ops@example.org", parameters["EMAIL_ADDRESSES_TO_NOTIFY"]);
		Assert.Equal("True", parameters["NOTIFY_ON_FAIL"]);
		Assert.Equal("False", parameters["NOTIFY_ON_SUCCESS"]);
		Assert.Equal("2", parameters["ALGO_VERSION"]);
	}
}
