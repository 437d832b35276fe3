using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.GuestUsers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.GuestUsers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The guest user editor of an organization's Azure tenant (part 004): the edited name is sent, and once the
/// expiry is switched off the expiry days field goes away and zero days are sent, whatever days the user had.</summary>
public class EditGuestUserTests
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
}
