using Microsoft.AspNetCore.Http;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Controllers.Settings;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.EnterpriseServer.Base.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>The policy settings list: another user's policies are read only with access to that user.</summary>
public class PoliciesControllerTests
{
	[Fact]
	public async Task Another_users_policies_need_access_to_that_user()
	{
		var reseller = new UserInfo { UserId = 5, Username = "reseller", Role = UserRole.Reseller };
		var fakes = new OrganizationServiceFakes()
			.On("GetCurrentLoggedPeer", reseller)
			.On("GetUserById", new UserInfo { UserId = 1, Username = "serveradmin", Role = UserRole.Administrator })
			.On("HasAccessToUser", false);
		var authorized = new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = Request(Claims(reseller, PeerPermContext.Reseller)) }, fakes.Provider);
		var controller = new PoliciesController(fakes.Provider, authorized, new PoliciesService(fakes.Provider, authorized, null!));

		await Assert.ThrowsAsync<ForbiddenAccessException>(() => controller.GetPoliciesAll(1));
		Assert.DoesNotContain(fakes.Calls, c => c.Name == "GetSupportedProviders");
	}
}
