using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Controllers.Shared;
using TalleRex.EnterpriseServer.Base.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A table's page size is the signed-in user's grid items display preference, or 15 when the
/// preferences are missing or hold no number.
/// </summary>
public class CynedexDataTableExtControllerTests
{
	private static async Task<int> PageSize(UserSettings displayPrefs)
	{
		var user = new UserInfo { UserId = 6, Username = "carol", Role = UserRole.User };
		var fakes = new OrganizationServiceFakes().On("GetCurrentLoggedPeer", user);
		fakes.Table["GetUserSettings"] = args => (int)args[0] == 6 && (string)args[1] == UserSettings.DISPLAY_PREFS ? displayPrefs : null!;
		var (authorized, _) = SignedIn(fakes.Provider, Claims(user, PeerPermContext.Customer));
		return await new CynedexDataTableExtController(fakes.Provider, authorized).GetItemsPerPageUserSetting();
	}

	[Fact]
	public async Task The_page_size_is_the_users_grid_items_preference_or_15()
	{
		Assert.Equal(50, await PageSize(new UserSettings { SettingsArray = [[UserSettings.GRID_ITEMS, "50"]] }));
		Assert.Equal(15, await PageSize(new UserSettings { SettingsArray = [[UserSettings.GRID_ITEMS, "many"]] }));
		Assert.Equal(15, await PageSize(null!));
	}
}
