using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.DeletedUsers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.DeletedUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.DeletedUsers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The restore dialog of a deleted user (part 014): the licences matched to the user's old ones are picked
/// in advance, and where seats must be bought the restore can be confirmed only once the admin accepts the billable
/// seats, which the restore then sends with the picked offers.</summary>
public class RestoreDeletedUserDialogTests
{
	[Fact]
	public async Task BillableSeats_MustBeAcceptedBeforeTheMatchedLicencesAreRestored()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (deletedUsers, fake) = ControllerFake.Create<IDeletedUsersController>((name, _) => name switch
		{
			nameof(IDeletedUsersController.IsRestoreInProgress) => Task.FromResult(false),
			nameof(IDeletedUsersController.MatchLicensesForRestore) => Task.FromResult(new[]
			{
				new LicenseRestoreMatchUi { Matched = true, OfferId = "offer-e3", DisplayName = "Office E3" },
				new LicenseRestoreMatchUi { Matched = false, CapturedName = "Visio Plan 2" },
			}),
			nameof(IDeletedUsersController.IsSeatPurchaseRequired) => Task.FromResult(true),
			nameof(IDeletedUsersController.GetOffersWithLicenseOperationInProgress) => Task.FromResult(Array.Empty<string>()),
			nameof(IDeletedUsersController.RestoreUser) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(deletedUsers);
		context.ComponentFactories.AddStub<NewUserLicensesSelector>();
		var cut = context.Render<RestoreUserDialog>(p => p.Add(x => x.OrgItemId, 4).Add(x => x.PackageId, 2));

		await cut.InvokeAsync(() => cut.Instance.OpenDialog(31, "Ann Example"));
		var dialog = cut.FindComponent<ModalDialog>();
		Assert.True(dialog.Instance.OkButtonDisabled);
		await cut.InvokeAsync(() => dialog.Instance.OnOkButtonClick.InvokeAsync());
		Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(IDeletedUsersController.RestoreUser));

		await cut.InvokeAsync(() => cut.FindComponent<CheckBox>().Instance.CheckedChanged.InvokeAsync(true));
		Assert.False(dialog.Instance.OkButtonDisabled);
		await cut.InvokeAsync(() => dialog.Instance.OnOkButtonClick.InvokeAsync());

		var restore = fake.Calls.Single(c => c.Name == nameof(IDeletedUsersController.RestoreUser));
		Assert.Equal((4, 31, true), ((int)restore.Args[0]!, (int)restore.Args[1]!, (bool)restore.Args[3]!));
		Assert.Equal(["offer-e3"], (string[])restore.Args[2]!);
	}
}
