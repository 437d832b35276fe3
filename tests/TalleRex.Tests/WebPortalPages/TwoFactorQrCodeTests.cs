using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.User.Components;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The authenticator setup of a user (053): the code typed after scanning is sent with the setup's secret; a
/// code the server rejects shows an error and leaves the form's "has authenticator" flag alone, an accepted one sets it.</summary>
public class TwoFactorQrCodeTests
{
	[Fact]
	public async Task ARejectedCodeShowsAnError_AndOnlyAnAcceptedOneEnablesTheAuthenticator()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var accept = false;
		var (users, fake) = ControllerFake.Create<IUsersController>((name, _) => name switch
		{
			nameof(IUsersController.GetRoleAccessToTwoFactorAuth) => Task.FromResult(RoleAccessTypeUi.CanView),
			nameof(IUsersController.GetAuthOtpSetup) => Task.FromResult(new AuthOtpSetupUi { Secret = "S3CR3T", Url = "otpauth://totp/ann" }),
			nameof(IUsersController.SetAuthOtpSetup) => Task.FromResult(accept),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(users);
		var reported = new List<bool>();

		var cut = context.Render<TwoFactorQrCode>(p => p.Add(x => x.UserId, 7).Add(x => x.HasAuthOtpSecretChanged, v => reported.Add(v)));
		cut.WaitForAssertion(() => cut.FindAll("button").First(b => b.TextContent.Contains("SetupAuthOtp")).Click());
		cut.WaitForAssertion(() => Assert.NotNull(cut.Find("form")));
		cut.Find("form input").Change("123456");
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "showToast" && (string?)i.Arguments[0] == "error"));
		Assert.Empty(reported);
		Assert.Equal(new object?[] { 7, "S3CR3T", 123456 }, fake.Calls.Single(c => c.Name == nameof(IUsersController.SetAuthOtpSetup)).Args);

		accept = true;
		cut.Find("form").Submit();

		cut.WaitForAssertion(() => Assert.Equal([true], reported));
	}
}
