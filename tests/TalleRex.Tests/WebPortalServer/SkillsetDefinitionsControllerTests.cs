using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Controllers.Settings;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.EnterpriseServer.Base.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Skillset update requests: a decision is recorded under the signed-in user's id and name, and a peer
/// may authorize updates only when the stored policy lists it.
/// </summary>
public class SkillsetDefinitionsControllerTests
{
	[Fact]
	public async Task Decisions_are_recorded_for_the_signed_in_user_and_authorizers_come_from_the_policy()
	{
		// Signed in: user 7 with no last name. User 5's policy lists peers 12, 7 and 9.
		var signedIn = new UserInfo { UserId = 7, Username = "ann", FirstName = "Ann", LastName = "", Role = UserRole.User };
		var fakes = new OrganizationServiceFakes()
			.On("GetCurrentLoggedPeer", signedIn)
			.On("GetUserRoleById", UserRole.User)
			.On("GetUserSettings", new UserSettings
			{
				UserId = 5, SettingsName = UserSettings.SKILLSET_UPDATE_POLICY,
				SettingsArray = [[UserSettings.SKILLSET_UPDATE_AUTHORIZER_PEER, "12, 7,,9 "]]
			});
		var (authorized, _) = SignedIn(fakes.Provider, Claims(signedIn, PeerPermContext.Customer));
		var controller = new SkillsetDefinitionsController(fakes.Provider, authorized, new UserSettingsService(fakes.Provider, authorized, null!));

		// The decider is the signed-in user, named without a trailing space.
		await controller.ApproveSkillsetUpdateRequest(5, 30, "ok");
		Assert.Equal(new object[] { 5, 30, "ok", 7, "Ann" }, fakes.ArgsOf("ApproveSkillsetUpdateRequest"));
		await controller.RejectSkillsetUpdateRequest(5, 31, null);
		Assert.Equal(new object?[] { 5, 31, null, 7, "Ann" }, fakes.ArgsOf("RejectSkillsetUpdateRequest"));

		// Listed peers authorize; any other does not.
		Assert.True(await controller.IsSkillsetUpdateAuthorizer(5, 9));
		Assert.False(await controller.IsSkillsetUpdateAuthorizer(5, 8));
	}
}
