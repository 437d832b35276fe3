using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Server.Controllers.Documentation;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Documentation.Access;
using TalleRex.EnterpriseServer.Base.Documentation.Passwords;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Editing a documentation password: the edit model hides the MFA secret behind a placeholder that
/// saving it back leaves the secret alone, shows accepted grants only, and lets the creator, an
/// administrator or an authorizer of the owner change notify-on-access; saving rewrites the grants
/// while authorization is required and deletes them once it is not.
/// </summary>
public class DocPasswordsControllerTests
{
	private static (DocPasswordsController, OrganizationServiceFakes) Controller(int createdBy, params int[] authorizers)
	{
		var user = new UserInfo { UserId = 7, Username = "alice", Role = UserRole.User };
		var fakes = new OrganizationServiceFakes()
			.On("GetCurrentLoggedPeer", user)
			.On("GetPasswordById", new Password { Id = 5, UserId = 9, Description = "db", CreatedBy = createdBy, IsPrivate = true, TagItemModels = [] })
			.On("GetAccessItemsByLinkedItemIdAndLinkedItemType", new List<AccessItem>
			{
				new() { AccessUserId = 8, ViewAvaialbleHours = 24, AccessStatus = AccessStatus.Accepted },
				new() { AccessUserId = 10, ViewAvaialbleHours = 24, AccessStatus = AccessStatus.Pending },
			})
			.On("GetAuthorizers", authorizers.ToList());
		var authorized = new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = Request(Claims(user, PeerPermContext.Customer)) }, fakes.Provider);
		var peerRoles = new PeerRoleService(fakes.Provider, new MemoryCache(new MemoryCacheOptions()), null!, null!, authorized);
		return (new DocPasswordsController(fakes.Provider, authorized, peerRoles), fakes);
	}

	[Fact]
	public async Task The_secret_placeholder_saves_nothing_grants_follow_authorization_and_authorizers_may_set_notification()
	{
		var (controller, fakes) = Controller(createdBy: 3, authorizers: 7);
		var model = await controller.Get(5);

		Assert.Equal("********", model.MfaSecret);
		Assert.Equal([8], model.AccessItems.Select(a => a.UserId));
		Assert.True(model.AllowEditNotifyOnAccess);
		// Neither creator, administrator nor authorizer; the creator is not asked about authorizers.
		Assert.False((await Controller(createdBy: 3).Item1.Get(5)).AllowEditNotifyOnAccess);
		var (creator, creatorFakes) = Controller(createdBy: 7);
		Assert.True((await creator.Get(5)).AllowEditNotifyOnAccess);
		Assert.DoesNotContain(creatorFakes.Calls, c => c.Name == "GetAuthorizers");

		// Saved back as it came: the secret stays and the grants are rewritten as accepted.
		model.AccessItems = [new DocAccessItem { UserId = 8, Period = DocAccessPeriod.Week }];
		await controller.Update(model);
		Assert.DoesNotContain(fakes.Calls, c => c.Name == "UpdateMfaSecretKey");
		var grants = (AccessItem[])fakes.ArgsOf("UpdateAccessItems")[2];
		Assert.Equal((LinkedItemType.Password, 5), ((LinkedItemType)fakes.ArgsOf("UpdateAccessItems")[0], (int)fakes.ArgsOf("UpdateAccessItems")[1]));
		Assert.Equal((8, 168, AccessStatus.Accepted), (grants[0].AccessUserId, grants[0].ViewAvaialbleHours, grants[0].AccessStatus));

		// A cleared secret is written; without authorization every grant goes.
		model.MfaSecret = "";
		model.IsAuthorizationRequired = false;
		await controller.Update(model);
		Assert.Equal(new object[] { 5, "" }, fakes.ArgsOf("UpdateMfaSecretKey"));
		Assert.Equal(new object[] { 5, LinkedItemType.Password }, fakes.ArgsOf("DeleteAccessItemsByLinkedItemIdAndLinkedItemType"));
	}
}
