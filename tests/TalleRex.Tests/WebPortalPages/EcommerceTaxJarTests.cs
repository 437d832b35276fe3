using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;
using TalleRex.Core.WebPortal.Client.Shared.Address;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The TaxJar settings of the e-commerce policy (016, policy components): the settings test waits for a token
/// and shows a refused check as an error; an administrator's edit of a stored nexus address is sent as an update
/// with the stored token, and a stored address can't be added again.</summary>
public class EcommerceTaxJarTests
{
	[Fact]
	public async Task TheTestWaitsForAToken_AndARefusedCheckShowsAnError()
	{
		await using var context = NewContext(out var fake, new AuthUser());
		context.ComponentFactories.AddStub<AddressEditor>();
		context.ComponentFactories.AddStub<EcommerceTaxJarNexusAddresses>();
		var model = new TaxJarSettingsUi { TaxJarEnabled = true, UseExistingApiToken = false };

		var cut = context.Render<EcommerceTaxJarSettings>(p => p.Add(x => x.Model, model).Add(x => x.UserId, 6));
		Assert.True(TestButton(cut).HasAttribute("disabled"));
		cut.Find("input[type=password]").Change("tj-token");
		cut.Render();
		TestButton(cut).Click();

		cut.WaitForAssertion(() => Assert.Single(fake.Calls));
		Assert.Equal(new object?[] { 6, "tj-token", false, model.Address }, fake.Calls[0].Args);
		var toasts = context.JSInterop.Invocations.Where(i => i.Identifier == "showToast").Select(i => i.Arguments[0]).ToList();
		Assert.Equal(["error"], toasts);
	}

	[Fact]
	public async Task AnAdministratorsEditOfAStoredAddressIsSentAsAnUpdateWithTheStoredToken()
	{
		await using var context = NewContext(out var fake, new AuthUser { IsAuthenticated = true, UserName = "admin", Role = UserRoleUi.Administrator });
		context.ComponentFactories.AddStub<AddressEditor>();

		var cut = context.Render<EcommerceTaxJarNexusAddresses>(p => p.Add(x => x.UserId, 6).Add(x => x.UseExistingApiToken, true));
		cut.WaitForAssertion(() => Assert.Contains("Austin", cut.Find("table").TextContent));
		Assert.False(Button(cut, "Button_Add").HasAttribute("disabled"));
		cut.Find("table tbody i[role=button]").Click();
		Assert.True(Button(cut, "Button_Add").HasAttribute("disabled"));
		Button(cut, "Button_Update").Click();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IEcommerceController.UpdateNexusAddresses)));
		var update = fake.Calls.Single(c => c.Name == nameof(IEcommerceController.UpdateNexusAddresses));
		Assert.Equal((6, "", true, 4), ((int)update.Args[0]!, (string)update.Args[1]!, (bool)update.Args[2]!, ((IdentityAddressUi)update.Args[3]!).Id));
		Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(IEcommerceController.AddNexusAddresses));
	}

	private static BunitContext NewContext(out ControllerFake fake, AuthUser user)
	{
		var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		(var ecommerce, fake) = ControllerFake.Create<IEcommerceController>((name, _) => name switch
		{
			nameof(IEcommerceController.VerifyTaxJarSettings) => Task.FromResult(false),
			nameof(IEcommerceController.GetNexusAddresses) => Task.FromResult(new[] { new IdentityAddressUi { Id = 4, City = "Austin", State = "TX", ZipCode = "73301" } }),
			nameof(IEcommerceController.UpdateNexusAddresses) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(ecommerce);
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(user)).Controller);
		return context;
	}

	private static AngleSharp.Dom.IElement TestButton(IRenderedComponent<EcommerceTaxJarSettings> cut) =>
		cut.FindAll("button").Single(b => b.TextContent.Contains("Button_TestSettings"));

	private static AngleSharp.Dom.IElement Button(IRenderedComponent<EcommerceTaxJarNexusAddresses> cut, string text) =>
		cut.FindAll("button").Single(b => b.TextContent.Contains(text));
}
