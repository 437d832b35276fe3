using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.FirstLoginSetup;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.FirstSetup;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using SetupWizard = TalleRex.Core.WebPortal.Client.Pages.FirstLoginSetup.Index;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The first-login setup wizard (part 049, its page and the proxy and update steps written from their
/// callers): it opens at the administrator step only on a new install, the proxy step saves what it shows, and the
/// update step offers a newer version and salts the passwords that lack it.</summary>
public class FirstLoginSetupPagesTests
{
	private static (BunitContext Context, ControllerFake Setup) Start(Func<string, object?[], object?> setup, bool firstInstall = true)
	{
		var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (controller, fake) = ControllerFake.Create<IFirstSetupController>((name, args) => name switch
		{
			nameof(IFirstSetupController.IsFirstInstallCheck) => Task.FromResult(firstInstall),
			nameof(IFirstSetupController.GetPasswordPolicy) => Task.FromResult(new PasswordPolicy()),
			_ => setup(name, args)
		});
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		context.Services.AddSingleton(controller);
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((name, _) => name switch
		{
			nameof(IAuthController.CurrentUserInfo) => Task.FromResult(new AuthUser { IsAuthenticated = false }),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		return (context, fake);
	}

	[Fact]
	public async Task WizardOpensAtTheAdministratorStepOnlyOnANewInstall()
	{
		var (context, _) = Start((name, _) => throw new InvalidOperationException(name));
		await using (context)
		{
			var cut = context.Render<SetupWizard>();

			cut.WaitForAssertion(() => Assert.Equal("serveradmin", cut.Find("form input").GetAttribute("value")));
			Assert.Equal(7, cut.FindAll("ol.steps li").Count);
			Assert.True(cut.Find(".next-button").HasAttribute("disabled"));
		}

		var (done, _) = Start((name, _) => throw new InvalidOperationException(name), firstInstall: false);
		await using (done)
		{
			done.Render<SetupWizard>();

			var navigation = done.Services.GetRequiredService<NavigationManager>();
			Assert.EndsWith(UrlInfo.BuildUrl(Control.Home_Index).TrimStart('/'), navigation.Uri, StringComparison.OrdinalIgnoreCase);
		}
	}

	[Fact]
	public async Task ProxyStepSavesTheProxyThatItShows()
	{
		var shown = new ProxyStepModel { Enabled = true, Address = "proxy.contoso.com:8080", UseCredentials = true, UserName = "bob" };
		var (context, setup) = Start((name, _) => name switch
		{
			nameof(IFirstSetupController.GetProxySettings) => Task.FromResult(shown),
			nameof(IFirstSetupController.SetProxySettings) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		await using var owned = context;

		var cut = context.Render<ProxyStep>();
		cut.WaitForAssertion(() => Assert.Contains(cut.FindAll("input"), i => i.GetAttribute("value") == "proxy.contoso.com:8080"));
		cut.FindAll("input").Single(i => i.GetAttribute("value") == "proxy.contoso.com:8080").Change("proxy.contoso.com:3128");
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Contains(setup.Calls, c => c.Name == nameof(IFirstSetupController.SetProxySettings)));
		var saved = (ProxyStepModel)setup.Calls.Single(c => c.Name == nameof(IFirstSetupController.SetProxySettings)).Args[0]!;
		Assert.Equal(("proxy.contoso.com:3128", "bob", true, true), (saved.Address, saved.UserName, saved.UseCredentials, saved.UseExistingPassword));
	}

	[Fact]
	public async Task UpdateStepOffersANewerVersionAndSaltsPasswords()
	{
		var salted = false;
		var (context, setup) = Start((name, _) => name switch
		{
			nameof(IFirstSetupController.GetLatestVersionNumber) => Task.FromResult(new UpdateStepModel { LastVersion = "2.1.0", AppVersion = new Version(2, 0, 5) }),
			nameof(IFirstSetupController.CheckHasCryptoKeyForUpgrade) => Task.FromResult(true),
			nameof(IFirstSetupController.AreAllPasswordsSalted) => Task.FromResult(salted),
			nameof(IFirstSetupController.SaltAllPasswords) => Task.Run(() => salted = true),
			_ => throw new InvalidOperationException(name)
		});
		await using var owned = context;

		var cut = context.Render<UpdateStep>();
		cut.WaitForAssertion(() => Assert.Contains(cut.FindAll("a"), a => a.GetAttribute("href") == UrlInfo.BuildUrl(Control.UpdateDashboard_Index)));
		Assert.Contains("2.1.0", cut.Markup);
		Assert.Contains("2.0.5", cut.Markup);

		await cut.Find("button").ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Empty(cut.FindAll("button")));
		Assert.Single(setup.Calls, c => c.Name == nameof(IFirstSetupController.SaltAllPasswords));
	}
}
