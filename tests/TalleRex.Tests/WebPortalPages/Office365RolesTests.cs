using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs.Office365;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The user's Entra roles panel (part 014): stored admin roles show as ticked custom roles, the update
/// button shows only once the choice differs from the stored roles, and the update sends the roles rebuilt from
/// the ticks.</summary>
public class Office365RolesTests
{
	[Fact]
	public async Task StoredCustomRolesAreTicked_AndAChangedChoiceIsSentAsItsRoles()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (controller, fake) = ControllerFake.Create<IUserOffice365RolesController>((name, _) => name switch
		{
			nameof(IUserOffice365RolesController.SetUserOffice365ModelUserRoles) => Task.FromResult(O365UserRolesUi.BillingAdministratorRole | O365UserRolesUi.ExchangeAdministratorRole),
			nameof(IUserOffice365RolesController.SetUserAadRoles) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);

		var cut = context.Render<Office365Roles>(p => p.Add(x => x.OrgItemId, 4).Add(x => x.AccountId, 31).Add(x => x.IsO365Account, true));

		cut.WaitForAssertion(() => Assert.Equal(6, cut.FindAll("input[type=checkbox]").Count));
		Assert.Equal([true, true, false, false, false, false], cut.FindAll("input[type=checkbox]").Select(i => i.HasAttribute("checked")));
		Assert.Empty(cut.FindAll(".btn-update-roles"));

		await cut.FindAll("input[type=checkbox]")[2].ChangeAsync(new() { Value = true });
		await cut.Find(".btn-update-roles").ClickAsync(new());

		var update = fake.Calls.Single(c => c.Name == nameof(IUserOffice365RolesController.SetUserAadRoles));
		Assert.Equal(new object?[] { 4, 31, O365UserRolesUi.BillingAdministratorRole | O365UserRolesUi.ExchangeAdministratorRole | O365UserRolesUi.PasswordAdministratorRole }, update.Args);
	}
}
