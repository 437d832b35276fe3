using Microsoft.AspNetCore.Http;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;
using TalleRex.Core.WebPortal.Server.Services.Settings.SystemSettings;
using TalleRex.EnterpriseServer.Base.System;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The SMTP OAuth sign-in: the tenant, application and account are saved into the SMTP settings beside
/// what they hold, a typed client secret is saved unless the stored one is kept, and the sign-in address
/// asks Microsoft for a code sent back to the portal's own SMTP callback.
/// </summary>
public class SmtpSettingsServiceTests
{
	private static async Task<(string Url, OrganizationServiceFakes Fakes)> Start(bool useExistingSecret, string secret)
	{
		var fakes = new OrganizationServiceFakes().On("GetSystemSettings", new SystemSettings { ["SmtpServer"] = "smtp.example.com" });
		var service = new SmtpSettingsService(fakes.Provider, new At(default));
		var model = new SmtpServerSettingsModel
		{
			RefreshToken = new RefreshTokenModel
				{ TenantId = "tenant-1", AppClientId = "app-2", AccountName = "mail@example.com", UseExistingAppSecret = useExistingSecret, AppClientSecret = secret }
		};
		return (await service.GetAuthProcessStartUrl(model, new DefaultHttpContext(), "https://portal.example.com"), fakes);
	}

	[Fact]
	public async Task The_sign_in_saves_the_application_and_a_new_secret_and_returns_to_the_portal()
	{
		var (url, fakes) = await Start(false, "s3cret");

		Assert.Matches(@"^https://login\.microsoftonline\.com/tenant-1/oauth2/authorize\?client_id=app-2&response_type=code"
			+ @"&redirect_uri=https%3A%2F%2Fportal\.example\.com%2Fapi%2FSmtpOAuthV2%2F&response_mode=form_post"
			+ @"&scope=email%20openid%20offline_access%20https%3A%2F%2Foutlook\.office\.com%2F\.default&nonce=\d+&prompt=login&login_hint=mail%40example\.com$", url);
		var saved = (SystemSettings)fakes.ArgsOf("SetSystemSettings")[1];
		Assert.Equal(("smtp.example.com", "tenant-1", "app-2", "mail@example.com"), (saved["SmtpServer"], saved[SystemSettings.SmtpAppTenantId],
			saved[SystemSettings.SmtpAppClientId], saved[SystemSettings.SmtpRefreshTokenAccountName]));
		Assert.Equal(["s3cret", "app-2"], fakes.ArgsOf("SaveSmtpClientSecret"));

		// The stored secret kept, or none typed: no secret is saved.
		Assert.DoesNotContain((await Start(true, "s3cret")).Fakes.Calls, c => c.Name == "SaveSmtpClientSecret");
		Assert.DoesNotContain((await Start(false, " ")).Fakes.Calls, c => c.Name == "SaveSmtpClientSecret");
	}
}
