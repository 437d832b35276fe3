using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Auth;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The password reset page (053): the recovery code that the user types is exchanged for the server's
/// new code, and only that new code goes with the new password; a done reset leads to the sign-in page.</summary>
public class PasswordResetPageTests : BunitContext, IAsyncLifetime
{
	Task IAsyncLifetime.InitializeAsync() => Task.CompletedTask;

	// The password block holds a JS object that only disposes asynchronously.
	Task IAsyncLifetime.DisposeAsync() => DisposeAsync().AsTask();

	[Fact]
	public async Task TheNewPassword_GoesWithTheReissuedCode_NotTheTypedOne()
	{
		JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(Services, "http://portal.test/");
		var (auth, fake) = ControllerFake.Create<IAuthController>((name, _) => name switch
		{
			nameof(IAuthController.IsCaptchaRequired) => Task.FromResult(false),
			nameof(IAuthController.GetPasswordRestoreTypes) => Task.FromResult(new AuthResultBaseUi<DropDownItem[]> { Result = [new DropDownItem { Value = "email", Text = "a***@mail.test" }] }),
			nameof(IAuthController.SendPasswordRestoreCode) => Task.FromResult(new AuthResultBaseUi<bool> { Result = true }),
			nameof(IAuthController.ReissuePasswordRestoreCode) => Task.FromResult(new AuthResultBaseUi<ReissueRestoreCodeResultUi> { Result = new ReissueRestoreCodeResultUi { IsValid = true, NewCode = "server-code" } }),
			nameof(IAuthController.GetPasswordPolicy) => Task.FromResult(new PasswordPolicy()),
			nameof(IAuthController.RestorePassword) => Task.FromResult(new AuthResultBaseUi<RestorePasswordResultCodeUi> { Result = RestorePasswordResultCodeUi.Ok }),
			_ => throw new InvalidOperationException(name)
		});
		Services.AddSingleton(auth);
		var navigation = Services.GetRequiredService<NavigationManager>();
		var cut = Render<PasswordReset>();
		Task Press(string text) => cut.FindAll("button").Single(b => b.TextContent.Contains(text)).ClickAsync(new());

		cut.Find("#inputUser").Change("ann");
		await Press("Reset");
		await Press("SendCode");
		cut.Find("#inputCode").Change("typed-code");
		await Press("Verify");
		cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("input[type=password]").Count));
		cut.FindAll("input[type=password]")[0].Input("Secret#2024x");
		cut.FindAll("input[type=password]")[1].Input("Secret#2024x");
		await Press("ChangePassword");

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IAuthController.RestorePassword)));
		Assert.Equal(["ann", "typed-code", null], fake.Calls.Single(c => c.Name == nameof(IAuthController.ReissuePasswordRestoreCode)).Args);
		Assert.Equal(["ann", "server-code"], fake.Calls.Single(c => c.Name == nameof(IAuthController.GetPasswordPolicy)).Args);
		Assert.Equal(["ann", "server-code", "Secret#2024x", null], fake.Calls.Single(c => c.Name == nameof(IAuthController.RestorePassword)).Args);
		Assert.Equal(navigation.ToAbsoluteUri(UrlInfoAddressHelper.LoginPasswordSuccessfullyChanged).ToString(), navigation.Uri);
	}
}
