using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.GuestUsers;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.GuestUsers;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Guest users of an organization's Azure tenant (part 004): the editor sends the edited name, and once the
/// expiry is switched off the days field goes away and zero days are sent; the report schedule with no address is sent
/// to the space owner's e-mail, a user who may not read notification groups sends none of the stored ones, and the
/// page returns to the guest users once saved.</summary>
public class GuestUsersPagesTests
{
	[Fact]
	public async Task ExpirySwitchedOff_SendsZeroDays_AndTheEditedName()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var objectId = Guid.NewGuid();
		var (guests, fake) = ControllerFake.Create<IAzureGuestUsersController>((name, _) => name switch
		{
			nameof(IAzureGuestUsersController.GetGuestUser) => Task.FromResult(new EditGuestUserUi
			{
				ObjectId = objectId, DisplayName = "Ann", EmailAddress = "ann@guest.test", IsExpirationDefined = true, ExpirationTimeInDays = 30
			}),
			nameof(IAzureGuestUsersController.SetGuestUserDisplayName) => Task.CompletedTask,
			nameof(IAzureGuestUsersController.UpdateGuestUserExpirationTime) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(guests);
		GuestUserUi? saved = null;
		var cut = context.Render<EditGuestUser>(p => p.Add(x => x.OrgItemId, 5).Add(x => x.OnSave, (GuestUserUi g) => saved = g));

		await cut.InvokeAsync(() => cut.Instance.OpenDialog(objectId));
		cut.WaitForAssertion(() => cut.Find(".guest-user-expiration-editor"));
		cut.FindAll(".guest-user-field-grid input")[1].Change("Ann Lee");
		cut.Find(".guest-user-expiration-card input[type=checkbox]").Change(false);
		Assert.Empty(cut.FindAll(".guest-user-expiration-editor"));
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.NotNull(saved));
		Assert.Equal(new object?[] { 5, objectId.ToString(), "Ann Lee" }, fake.Calls.Single(c => c.Name == nameof(IAzureGuestUsersController.SetGuestUserDisplayName)).Args);
		Assert.Equal(new object?[] { 5, objectId, 0 }, fake.Calls.Single(c => c.Name == nameof(IAzureGuestUsersController.UpdateGuestUserExpirationTime)).Args);
		Assert.Equal(("Ann Lee", "ann@guest.test"), (saved!.DisplayName, saved.EmailAddress));
	}

	[Fact]
	public async Task NoAddressTakesTheOwners_AndGroupsAreDroppedWithoutAccess()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		var (guests, fake) = ControllerFake.Create<IAzureGuestUsersController>((name, _) => name switch
		{
			nameof(IAzureGuestUsersController.GetGuestUsersReportScheduleTask) => Task.FromResult(new ReportScheduleModel { Email = null, NotificationGroupIds = [3] }),
			nameof(IAzureGuestUsersController.SaveScheduleGuestUsersReport) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(guests);
		context.Services.AddSingleton(ControllerFake.Create<IPackageController>((_, _) => Task.FromResult(new PackageDetailsUi { UserId = 7 })).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IUsersController>((_, args) => Task.FromResult(new UserUi { Email = (int?)args[0] == 7 ? "owner@space.test" : null })).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser { IsAuthenticated = true, IsPeer = true, PeerRoleId = 4 })).Controller);
		var navigation = context.Services.GetRequiredService<BunitNavigationManager>();
		navigation.NavigateTo("/?orgItemId=9&packageId=2");

		var cut = context.Render<GuestUsersReport>();
		cut.WaitForAssertion(() => Assert.Equal("owner@space.test", cut.Find("input[type=email], input[type=text]").GetAttribute("value")));
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IAzureGuestUsersController.SaveScheduleGuestUsersReport)));
		var save = fake.Calls.Single(c => c.Name == nameof(IAzureGuestUsersController.SaveScheduleGuestUsersReport));
		Assert.Equal((9, 2), ((int)save.Args[0]!, (int)save.Args[1]!));
		var sent = (ReportScheduleModel)save.Args[2]!;
		Assert.Equal("owner@space.test", sent.Email);
		Assert.Empty(sent.NotificationGroupIds);
		Assert.Contains("organizations/azure/guest-users?packageId=2&orgItemId=9", navigation.Uri, StringComparison.OrdinalIgnoreCase);
	}
}
