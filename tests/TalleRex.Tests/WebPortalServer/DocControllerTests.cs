using Microsoft.AspNetCore.Http;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Server.Controllers.Documentation;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Documentation.Tags;
using TalleRex.EnterpriseServer.Base.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Documentation tags of the peers come grouped by owner, with the global administrator only for an
/// administrator who asks; a multiple delete removes each item through its own kind's call, and
/// gallery images in one call for the signed-in user unless a user is given.
/// </summary>
public class DocControllerTests
{
	private static (DocController, OrganizationServiceFakes) Controller(UserRole role)
	{
		var user = new UserInfo { UserId = 7, Username = "alice", Role = role };
		var fakes = new OrganizationServiceFakes().On("GetCurrentLoggedPeer", user)
			.On("GetUserById", new UserInfo { UserId = 1, FirstName = "Global", LastName = "Admin", Email = "admin@example.test" })
			.On("GetAncestorsPeersTags", new TagItemModel[]
			{
				new() { Id = 3, Text = "Bob", GroupValue = "Reseller" }, new() { Id = 4, Text = "Carol", GroupValue = "Customer" },
				new() { Id = 5, Text = "Dan", GroupValue = "Reseller" },
			});
		var authorized = new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = Request(Claims(user, PeerPermContext.Admin)) }, fakes.Provider);
		return (new DocController(fakes.Provider, authorized, null!, null!), fakes);
	}

	[Fact]
	public async Task Peer_tags_are_grouped_by_owner_and_deletes_go_by_kind()
	{
		var (admin, _) = Controller(UserRole.Administrator);
		var groups = await admin.GetGroupedAncestorsPeersTags(7, true);
		Assert.Equal(["Reseller", "Customer", "Administrator"], groups.Select(g => g.GroupName));
		Assert.Equal([("3", "Bob"), ("5", "Dan")], groups[0].Items.Select(i => (i.Key, i.Value)));
		Assert.Equal(("1", "Global Admin (admin@example.test)"), (groups[2].Items.Single().Key, groups[2].Items.Single().Value));
		// Not asked for, or not an administrator: no global administrator.
		Assert.Equal(2, (await admin.GetGroupedAncestorsPeersTags(7, false)).Length);
		Assert.Equal(2, (await Controller(UserRole.Reseller).Item1.GetGroupedAncestorsPeersTags(7, true)).Length);

		var (controller, fakes) = Controller(UserRole.User);
		await controller.DeleteMultiple(DocItemType.Gallery, null, [2, 3]);
		Assert.Equal(new object[] { new long[] { 2, 3 }, 7 }, fakes.ArgsOf("DeleteImages"));
		await controller.DeleteMultiple(DocItemType.Password, 9, [2, 3]);
		Assert.Equal([2, 3], fakes.Calls.Where(c => c.Name == "DeletePassword").Select(c => (int)c.Args[0]));
		await controller.DeleteMultiple(DocItemType.Asset, 9, [4]);
		Assert.Equal(4, fakes.ArgsOf("MoveAssetToArchive")[0]);
		Assert.DoesNotContain(fakes.Calls, c => c.Name is "DeleteNote" or "DeleteCertificate");
	}

	[Fact]
	public async Task Files_uploaded_to_a_teams_channel_are_tagged_as_channel_files_not_contacts()
	{
		var (controller, fakes) = Controller(UserRole.User);
		await controller.AddTags(7, DocItemType.TeamsChannelDriveItem, [41], [new DocTag { Id = 3, Name = "Site A", Type = DocTagType.Location }]);

		Assert.Equal(TalleRex.EnterpriseServer.Base.Documentation.TaggedItems.LinkedItemType.TeamsChannelDriveItem, fakes.ArgsOf("AddTaggedItemIfNotExists")[3]);
	}
}
