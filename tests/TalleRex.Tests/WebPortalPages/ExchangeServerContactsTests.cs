using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Contacts;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Exchange Server contacts (part 061): the create page takes the spaces out of the typed e-mail address
/// before it checks and sends it, and goes back to the contacts list once the contact is made.</summary>
public class ExchangeServerContactsTests
{
	[Fact]
	public async Task TheEmailIsSentWithoutSpaces_ThenTheListOpens()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IPrivilegedAccessController>((_, _) => Task.FromResult(new PamResponseDataUi())).Controller);
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		var (controller, fake) = ControllerFake.Create<IExchangeServerContactsController>((name, _) =>
			name == nameof(IExchangeServerContactsController.CreateContact) ? Task.CompletedTask : throw new InvalidOperationException(name));
		context.Services.AddSingleton(controller);
		var navigation = context.Services.GetRequiredService<NavigationManager>();
		navigation.NavigateTo("organizations/exchange-server/contacts/create?orgItemId=4&packageId=2");
		var actions = context.Render<BackgroundActions>().Instance;

		var cut = context.Render<Create>(p => p.AddCascadingValue(actions));
		cut.FindAll("input")[0].Change("Ann Lee");
		cut.FindAll("input")[1].Change(" ann.lee @example.com ");
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Equal(new object?[] { 4, "Ann Lee", "ann.lee@example.com" }, Assert.Single(fake.Calls).Args));
		var list = UrlInfo.BuildUrl(Control.SpaceExchangeServer_Contacts, packageId: 2, orgItemId: 4);
		cut.WaitForAssertion(() => Assert.Equal(navigation.ToAbsoluteUri(list).ToString(), navigation.Uri));
	}
}
