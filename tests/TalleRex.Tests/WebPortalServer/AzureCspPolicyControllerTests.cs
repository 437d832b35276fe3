using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The Azure partner policy: the partner-center token is Ok only when one is stored and verifies, and
/// a save sends the information protection secret only when the feature is on and a new secret is typed.
/// </summary>
public class AzureCspPolicyControllerTests
{
	// The policy of user 5 keeps a refresh token or not; the Enterprise Server verifies it or not.
	private static (AzureCspPolicyController, OrganizationServiceFakes) Controller(bool stored, bool verifies)
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetUserSettings", new UserSettings
			{
				UserId = 5, SettingsName = UserSettings.AZURE_POLICY,
				SettingsArray = stored ? [[UserSettings.AZURE_AUTHORIZE_POLICY_PARTNER_CENTER_REFRESH_TOKEN, "token"]] : []
			})
			.On("VerifyRefreshToken", verifies);
		return (new AzureCspPolicyController(fakes.Provider, null!, new UserSettingsService(fakes.Provider, null!, null!), null!), fakes);
	}

	[Fact]
	public async Task The_token_state_needs_a_stored_token_that_verifies()
	{
		Assert.Equal(RefreshTokenState.Ok, await Controller(true, true).Item1.GetRefreshTokenState(5));
		Assert.Equal(RefreshTokenState.Failed, await Controller(true, false).Item1.GetRefreshTokenState(5));
		Assert.Equal(RefreshTokenState.NoRefreshTokenExists, await Controller(false, true).Item1.GetRefreshTokenState(5));
	}

	[Fact]
	public async Task A_save_sends_the_secret_only_when_the_feature_is_on_and_a_new_one_is_typed()
	{
		// The page always sends a partner type, which the stored billing policy needs.
		static AzureCspPolicyUi Policy(bool enabled, bool keep, string secret) => new()
			{ Source = SettingsSource.OverrideHost, PartnerType = CloudSolutionPartnerType.Direct, AipEnabled = enabled, UseExistingAipAppSecret = keep, AipAppClientSecret = secret, AipAppClientId = "app-1" };

		var (controller, fakes) = Controller(false, false);
		await controller.SaveAzureCspPolicySettings(5, Policy(true, false, "s3cret"));
		Assert.Equal(new object[] { "s3cret", "app-1" }, fakes.ArgsOf("SaveAipClientSecret"));

		// Kept, blank or with the feature off: the stored secret stays.
		foreach (var policy in new[] { Policy(true, true, "s3cret"), Policy(true, false, " "), Policy(false, false, "s3cret") })
		{
			(controller, fakes) = Controller(false, false);
			await controller.SaveAzureCspPolicySettings(5, policy);
			Assert.DoesNotContain(fakes.Calls, c => c.Name == "SaveAipClientSecret");
		}
	}
}
