using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs.EntraAuthMethods;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Entra authentication methods (part 014): the e-mail method form sends the typed address for the
/// account of the organization, then tells the page to refresh.</summary>
public class EntraAuthMethodsTests
{
	[Fact]
	public async Task EmailMethodFormSendsTheTypedAddressForTheAccountAndRefreshes()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (controller, fake) = ControllerFake.Create<IEntraAuthMethodsController>((name, args) =>
			name == nameof(IEntraAuthMethodsController.CreateEmailAuthMethod)
				? Task.FromResult(new EmailAuthMethodUi { EmailAddress = (string)args[2]! })
				: throw new InvalidOperationException(name));
		context.Services.AddSingleton(controller);
		var saved = 0;

		var cut = context.Render<EmailAuthMethodEdit>(p => p.Add(x => x.OrgItemId, 3).Add(x => x.AccountId, 41)
			.Add(x => x.Model, new EmailAuthMethodUi()).Add(x => x.OnSave, () => saved++));
		cut.Find("input").Change("ann@example.com");
		await cut.Find("form").SubmitAsync(EventArgs.Empty);

		var call = Assert.Single(fake.Calls);
		Assert.Equal(new object?[] { 3, 41, "ann@example.com" }, call.Args);
		Assert.Equal(1, saved);
	}
}
