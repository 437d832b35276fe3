using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.FirstLoginSetup;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>First login setup steps (part 049): a visitor's first administrator is created and signed in under the
/// trimmed name typed, and a failed sign-in shows an error, not success; the encryption step offers the master key
/// form only while no master key exists.</summary>
public class FirstLoginSetupStepsTests : BunitContext, IAsyncLifetime
{
	Task IAsyncLifetime.InitializeAsync() => Task.CompletedTask;

	// The password block holds a JS object that only disposes asynchronously.
	Task IAsyncLifetime.DisposeAsync() => DisposeAsync().AsTask();

	[Fact]
	public void TheFirstUser_IsCreatedAndSignedInUnderTheTrimmedName_AndAFailedSignInShowsAnError()
	{
		JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(Services, "http://portal.test/");
		var (setup, setupFake) = ControllerFake.Create<IFirstSetupController>((name, _) => name switch
		{
			nameof(IFirstSetupController.GetPasswordPolicy) => Task.FromResult(new PasswordPolicy()),
			nameof(IFirstSetupController.ChangeUserFirstUsernameAndPassword) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		var (auth, authFake) = ControllerFake.Create<IAuthController>((name, _) => name switch
		{
			nameof(IAuthController.CurrentUserInfo) => Task.FromResult(new AuthUser()),
			nameof(IAuthController.Login) => Task.FromResult(new AuthResultUi { Result = AuthResultCodeUi.InvalidLoginPassword }),
			_ => throw new InvalidOperationException(name)
		});
		Services.AddSingleton(setup);
		Services.AddSingleton(auth);

		var cut = Render<LoginStep>();
		cut.WaitForAssertion(() => Assert.Contains(setupFake.Calls, c => c.Name == nameof(IFirstSetupController.GetPasswordPolicy)));
		cut.Find("input:not([type=password])").Change(" admin ");
		for (var i = 0; i < cut.FindAll("input[type=password]").Count; i++)
		{
			cut.FindAll("input[type=password]")[i].Input("Secret#2024x");
		}
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Contains(authFake.Calls, c => c.Name == nameof(IAuthController.Login)));
		var change = setupFake.Calls.Single(c => c.Name == nameof(IFirstSetupController.ChangeUserFirstUsernameAndPassword));
		Assert.Equal(new object?[] { "admin", "Secret#2024x" }, change.Args);
		var login = (AuthLoginUi)authFake.Calls.Single(c => c.Name == nameof(IAuthController.Login)).Args[0]!;
		Assert.Equal(("admin", "Secret#2024x"), (login.Login, login.Password));
		var toasts = JSInterop.Invocations.Where(i => i.Identifier == "showToast").Select(i => i.Arguments[0]).ToList();
		Assert.Contains("error", toasts);
		Assert.DoesNotContain("success", toasts);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void TheMasterKeyForm_ShowsOnlyWhileNoKeyExists(bool keyExists)
	{
		JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(Services, "http://portal.test/");
		Services.AddSingleton(ControllerFake.Create<IFirstSetupController>((name, _) => name switch
		{
			nameof(IFirstSetupController.MasterKeyExists) => Task.FromResult(keyExists),
			_ => throw new InvalidOperationException(name)
		}).Controller);

		var cut = Render<EnableEncryptionStep>();

		cut.WaitForAssertion(() => Assert.Single(cut.FindAll("#SecurityConvertedEncryption, #SecurityCreateEncryption")));
		Assert.Equal(keyExists, cut.FindAll("#SecurityConvertedEncryption").Count == 1);
		Assert.Equal(!keyExists, cut.FindAll("#SecurityCreateEncryption button[type=submit]").Count == 1);
	}
}
