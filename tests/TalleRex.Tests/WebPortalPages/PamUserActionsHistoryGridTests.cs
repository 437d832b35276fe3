using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.PamAccessHistory.Components;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation.PamHistory;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The PAM users' actions history (part 037): a user's removal of their own permissions shows in the action
/// column as "Permissions Cancelled By User", and the row's other values show in their columns.</summary>
public class PamUserActionsHistoryGridTests
{
	[Fact]
	public async Task AUserRemovingPermissions_ShowsAsCancelledByUser()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (controller, _) = ControllerFake.Create<IPrivilegedAccessHistoryController>((name, _) =>
			name == nameof(IPrivilegedAccessHistoryController.GetPamUserActionsHistory)
				? Task.FromResult(new TablePagedDataUi<PamUserActionsHistoryRow>
				{
					Total = 1,
					Data = [new PamUserActionsHistoryRow { Id = 1, UserName = "jdoe", Email = "jdoe@example.test", ActionId = PamRequestHistoryAction.RemovePermissionsByUser, CreatedDate = new DateTime(2026, 1, 2) }]
				})
				: throw new InvalidOperationException(name));
		context.Services.AddSingleton(controller);

		var cut = context.Render<PamUserActionsHistoryGrid>();

		cut.WaitForAssertion(() => Assert.Contains("jdoe@example.test", cut.Markup));
		Assert.Contains("Permissions Cancelled By User", cut.Markup);
	}
}
