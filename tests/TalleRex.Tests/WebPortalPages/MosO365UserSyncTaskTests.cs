using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The Microsoft 365 user sync task form (part 052): an oldest, two-parameter schedule is upgraded with
/// every later option switched on, and saved for all customers.</summary>
public class MosO365UserSyncTaskTests
{
	[Fact]
	public async Task ATwoParameterScheduleGetsTheLaterOptionsSwitchedOn()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IMenuController>((_, _) => Task.FromResult(new MenuDefaults { PackageId = 4 })).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IAzureDashboardController>((_, _) => Task.FromResult(Array.Empty<OrgUi>())).Controller);
		var cut = context.Render<MosO365UserSync>();

		await cut.InvokeAsync(() => cut.Instance.SetParametersAsync(
		[
			new ScheduleTaskParameterInfoUi { ParameterId = "EMAIL_ADDRESS_TO_NOTIFY", ParameterValue = "ops@example.org" },
			new ScheduleTaskParameterInfoUi { ParameterId = "REMOVE_ORPHANED_DLISTS", ParameterValue = "false" },
		]));

		var parameters = cut.Instance.GetParameters().ToDictionary(p => p.ParameterId, p => p.ParameterValue);
		Assert.Equal("True", parameters["SYNC_USERS"]);
		Assert.Equal("True", parameters["SYNC_AZURE_BUDGETS"]);
		Assert.Equal("True", parameters["AAD_USER_SYNC_PRIORITY"]);
		Assert.Equal("True", parameters["SYNC_ADMINISTRTIVE_UNITS"]);
		Assert.Equal("True", parameters["SYNC_UNMATCHED_PRIMARY_EMAILS"]);
		Assert.Equal("0", parameters["ORGANIZATION_ITEM_ID"]);
		Assert.Equal("ops@example.org", parameters["EMAIL_ADDRESS_TO_NOTIFY"]);
	}
}
