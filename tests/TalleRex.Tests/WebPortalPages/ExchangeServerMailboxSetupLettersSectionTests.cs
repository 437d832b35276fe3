using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Components;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.CreateUser;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The setup letters section of a new Exchange Server mailbox (part 061): the welcome letter and the setup
/// instructions go to the manager of the chosen location, or to the signed-in user when no location is chosen.</summary>
public class ExchangeServerMailboxSetupLettersSectionTests
{
	[Theory]
	[InlineData(6, "nina@contoso.test")]
	[InlineData(0, "me@contoso.test")]
	public async Task TheLettersGoToTheLocationsManagerOrElseToTheSignedInUser(int locationId, string recipient)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<ILocationsController>((name, args) => name == nameof(ILocationsController.GetOrganizationLocation) && (int)args[1]! == 6
			? Task.FromResult<OrganizationLocationUi?>(new OrganizationLocationUi { Id = 6, ManagerAccountId = 9 })
			: throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IExchangeServerMailboxController>((name, args) => name == nameof(IExchangeServerMailboxController.GetExchangeAccount) && (int)args[1]! == 9
			? Task.FromResult(new ExchangeAccountUi { AccountId = 9, PrimaryEmailAddress = "nina@contoso.test" })
			: throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IUsersController>((name, _) => name == nameof(IUsersController.GetCurrentUserInfo)
			? Task.FromResult(new UserEditModel { Email = "me@contoso.test" })
			: throw new InvalidOperationException(name)).Controller);
		var model = new OrgUserCreationModel { IsSendWelcomeUserLetter = true };

		var cut = context.Render<SetupLettersSection>(p => p.Add(x => x.Model, model).Add(x => x.OrgItemId, 3).Add(x => x.LocationId, locationId));

		cut.WaitForAssertion(() => Assert.Equal((recipient, recipient), (model.SendWelcomeUserEmail, model.SendEmailSetupInstructions)));
		Assert.Equal(recipient, cut.Find("input[type=text], input:not([type=checkbox])").GetAttribute("value"));
	}
}
