using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

namespace TalleRex.Tests.WebPortalClientAccount;

/// <summary>Scheduled task forms with number inputs (part 052): a stored value wins over the task's default,
/// the default stands in where nothing is stored, and every field goes back under its key.</summary>
public class ScheduledTaskIntegerFormTests : BunitContext
{
	public ScheduledTaskIntegerFormTests()
	{
		JSInterop.Mode = JSRuntimeMode.Loose;
		Services.AddLocalization();
	}

	[Fact]
	public async Task GuardedActionRetentionTakesStoredValuesOverDefaultsAndSendsAllThree()
	{
		var cut = Render<GuardedActionRetention>();

		await cut.InvokeAsync(() => cut.Instance.SetParameters(
		[
			new ScheduleTaskParameterInfoUi { ParameterId = "FAILED_RETENTION_DAYS", ParameterValue = "45", DefaultValue = "30" },
			new ScheduleTaskParameterInfoUi { ParameterId = "SUCCEEDED_RETENTION_DAYS", DefaultValue = "7" }
		]));

		var parameters = cut.Instance.GetParameters().ToDictionary(p => p.ParameterId, p => p.ParameterValue);
		Assert.Equal("45", parameters["FAILED_RETENTION_DAYS"]);
		Assert.Equal("7", parameters["SUCCEEDED_RETENTION_DAYS"]);
		Assert.Equal("0", parameters["BATCH_SIZE"]);
	}
}
