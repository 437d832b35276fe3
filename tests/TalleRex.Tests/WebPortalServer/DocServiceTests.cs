using Microsoft.AspNetCore.Http;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Documentation;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.EnterpriseServer.Base.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The lengths offered for a generated password: the supported lengths that the account's password
/// policy allows and that hold its required characters, the default being the one nearest the password
/// manager policy's (the longer on a tie), or the policy's maximum alone when none fits.
/// </summary>
public class DocServiceTests
{
	private static Task<PasswordGenerationOptionsUi> Options(string defaultLength, UserPasswordPolicy policy)
	{
		var user = new UserInfo { UserId = 4, Username = "owner", Role = UserRole.Reseller };
		var fakes = new OrganizationServiceFakes().On("GetCurrentLoggedPeer", user).On("GetPasswordPolicy", policy)
			.On("GetUserSettings", new UserSettings
			{
				UserId = 4, SettingsName = UserSettings.AZURE_KEY_VAULT_POLICY,
				SettingsArray = [[UserSettings.PASSWORD_MANAGER_GENERATE_PASSWORD_DEFAULT_LENGTH, defaultLength]],
			});
		var authorized = new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = Request(Claims(user, PeerPermContext.Reseller)) }, fakes.Provider);
		return new DocService(authorized, fakes.Provider, new UserSettingsService(fakes.Provider, authorized, null!)).GetPasswordGenerationOptions(null);
	}

	[Fact]
	public async Task Offered_lengths_fit_the_password_policy_and_the_default_is_the_nearest_to_the_managers()
	{
		// 13 required characters leave out 8 and 12; no maximum (0) leaves 20 in.
		var required = await Options("14", new UserPasswordPolicy { MinLength = 10, MaxLength = 0, MinUpperCase = 4, MinNumbers = 4, MinSymbols = 5 });
		Assert.Equal([16, 20], required.Lengths);
		Assert.Equal(16, required.DefaultLength);

		// 14 lies between 12 and 16: the longer wins.
		Assert.Equal(16, (await Options("14", new UserPasswordPolicy { MinLength = 12, MaxLength = 16 })).DefaultLength);

		// No supported length between 17 and 19: the maximum alone is offered.
		var none = await Options("20", new UserPasswordPolicy { MinLength = 17, MaxLength = 19 });
		Assert.Equal([19], none.Lengths);
		Assert.Equal(19, none.DefaultLength);
	}
}
