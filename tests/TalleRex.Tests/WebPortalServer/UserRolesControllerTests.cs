using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using TalleRex.Base;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Users.PeerRoles;
using TalleRex.Providers.Base.Common;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// User roles: each action needs one of its permissions at its access level; a saved role has its
/// name and condition values trimmed and its lists filled, and a location condition must be a
/// whole number, before anything reaches the Enterprise Server.
/// </summary>
public class UserRolesControllerTests
{
	// The controller as the given user signed in; role 5 may only view the user roles.
	private static (UserRolesController, OrganizationServiceFakes) Controller(UserInfo user)
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetCurrentLoggedPeer", user)
			.On("GetSystemPeerRoles", new List<PeerRoleTiny>())
			.On("GetPeerRoleModules", new List<PeerRoleModule> { new() { Page = "Organization", Control = "user_roles_manage", AccessType = (int)RoleAccessType.View } })
			.On("AddOrUpdateUserRole", 12);
		var authorized = new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = Request(Claims(user, PeerPermContext.Admin)) }, fakes.Provider);
		var peerRoles = new PeerRoleService(fakes.Provider, new MemoryCache(new MemoryCacheOptions()), null!, null!, authorized);
		return (new UserRolesController(fakes.Provider, authorized, null!, null!, peerRoles), fakes);
	}

	[Fact]
	public async Task A_role_is_saved_trimmed_and_filled_only_by_a_user_who_may_manage_roles_and_with_a_whole_number_location()
	{
		// A peer who may only view: reads pass, saving is forbidden.
		var (viewer, _) = Controller(new UserInfo { UserId = 20, Username = "vic", IsPeer = true, PeerRoleId = 5 });
		Assert.Empty(await viewer.GetUserRoles(3, 7));
		await Assert.ThrowsAsync<ForbiddenAccessException>(() => viewer.AddOrUpdateUserRole(3, 7, new UserRoleDefinitionUi { Name = "Sales" }));

		var (controller, fakes) = Controller(new UserInfo { UserId = 1, Username = "admin", Role = UserRole.Administrator });
		var role = new UserRoleDefinitionUi
		{
			Name = "  Sales ",
			Conditions = [new UserRoleCondition { Type = UserRoleConditionType.Location, Value = " 42 " }],
			SecurityGroups = null,
		};
		Assert.Equal(12, await controller.AddOrUpdateUserRole(3, 7, role));
		Assert.Equal("Sales", ((UserRoleDefinition)fakes.ArgsOf("AddOrUpdateUserRole")[1]).Name);
		Assert.Equal("42", role.Conditions[0].Value);
		Assert.NotNull(role.SecurityGroups);

		// A blank name, a blank condition value and a location that is no whole number are refused unsent.
		var blank = await Assert.ThrowsAsync<BusinessErrorException>(() => controller.AddOrUpdateUserRole(3, 7, new UserRoleDefinitionUi { Name = "  " }));
		Assert.Equal("-5319", Assert.Single(blank.Errors!).Code);
		var emptyValue = await Assert.ThrowsAsync<BusinessErrorException>(() => controller.AddOrUpdateUserRole(3, 7,
			new UserRoleDefinitionUi { Name = "Ops", Conditions = [new UserRoleCondition { Type = UserRoleConditionType.JobTitle, Value = " " }] }));
		Assert.Equal("-5321", Assert.Single(emptyValue.Errors!).Code);
		var location = await Assert.ThrowsAsync<ApiException>(() => controller.AddOrUpdateUserRole(3, 7,
			new UserRoleDefinitionUi { Name = "Ops", Conditions = [new UserRoleCondition { Type = UserRoleConditionType.Location, Value = "4.2" }] }));
		Assert.Equal("Error.LOCATION_CONDITION_INVALID", Assert.Single(location.Errors).Message);
		Assert.Single(fakes.Calls, c => c.Name == "AddOrUpdateUserRole");
	}
}
