using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>An organization user's two-factor controls (part 065): in the authenticator setup the code typed in is
/// sent with the secret that the setup gave; a code the server rejects shows an error and leaves the user without an
/// authenticator, a confirmed one tells the page the user now has one. The provider choice warns while one-time
/// codes are chosen for a user without an authenticator.</summary>
public class OrgUserAuthOtpSetupTests
{
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public async Task TheCodeIsSentWithTheSecret_AndOnlyAConfirmedOneCounts(bool confirmed)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.ComponentFactories.AddStub<QrCode>();
		var (controller, fake) = ControllerFake.Create<IActiveUserEditController>((name, _) => name switch
		{
			nameof(IActiveUserEditController.HasAuthOtp) => Task.FromResult(false),
			nameof(IActiveUserEditController.GetAuthOtpSetup) => Task.FromResult<AuthOtpSetupUi?>(new AuthOtpSetupUi { Secret = "JBSWY3DP", Url = "otpauth://totp/ann" }),
			nameof(IActiveUserEditController.SetAuthOtpSetup) => Task.FromResult(confirmed),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);
		var reported = new List<bool>();

		var cut = context.Render<OrgUserAuthOtpSetup>(p => p.Add(x => x.OrgItemId, 4).Add(x => x.AccountId, 9)
			.Add(x => x.HasAuthOtpSecretChanged, (bool value) => reported.Add(value)));
		cut.WaitForAssertion(() => cut.Find("button"));
		Assert.Equal([false], reported);
		await cut.InvokeAsync(() => cut.Find("button").Click());
		cut.WaitForAssertion(() => cut.Find("form input"));
		cut.Find("form input").Change("123456");
		await cut.Find("form").SubmitAsync();

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IActiveUserEditController.SetAuthOtpSetup)));
		var sent = fake.Calls.Single(c => c.Name == nameof(IActiveUserEditController.SetAuthOtpSetup)).Args;
		Assert.Equal((4, 9, "JBSWY3DP", 123456), ((int)sent[0]!, (int)sent[1]!, (string?)sent[2], (int?)sent[3]));
		var toasts = context.JSInterop.Invocations.Where(i => i.Identifier == "showToast").Select(i => i.Arguments[0]).ToList();
		Assert.Equal(confirmed ? new[] { false, true } : new[] { false }, reported);
		Assert.Contains(confirmed ? "success" : "error", toasts);
		Assert.Equal(!confirmed, cut.FindAll("form").Count == 1);
	}

	[Theory]
	[InlineData(TwoFactorProviderUi.OneTimePassword, false, true)]
	[InlineData(TwoFactorProviderUi.OneTimePassword, true, false)]
	[InlineData(TwoFactorProviderUi.EmailCode, false, false)]
	public async Task OneTimeCodesWithoutAnAuthenticatorAreWarnedOf(TwoFactorProviderUi provider, bool hasSecret, bool warned)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");

		var cut = context.Render<OrgUserTwoFactorAuth>(p => p.Add(x => x.TwoFactor, provider).Add(x => x.HasAuthOtpSecret, hasSecret));

		cut.WaitForAssertion(() => Assert.Equal(warned, cut.Markup.Contains("AuthOtpIsRequired")));
	}
}
