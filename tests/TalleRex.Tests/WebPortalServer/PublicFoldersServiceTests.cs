using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeServer;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The public folders are shown as a tree under the organization's root, each folder under the one
/// whose path is one level shorter and begins its own.
/// </summary>
public class PublicFoldersServiceTests
{
	[Fact]
	public async Task Folders_hang_under_their_parent_path_and_an_orphan_is_listed_but_left_out_of_the_tree()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetOrganization", new Organization { Id = 5, OrganizationId = "Org" })
			.On("GetAccounts", new List<ExchangeAccount>
			{
				new ExchangeAccount { AccountId = 1, DisplayName = "\\Org\\Sales\\EU" },
				new ExchangeAccount { AccountId = 2, DisplayName = "\\Org\\sales" },
				new ExchangeAccount { AccountId = 3, DisplayName = "\\Org\\HR" },
				new ExchangeAccount { AccountId = 4, DisplayName = "\\Org\\Gone\\X" },
			});

		var list = await new PublicFoldersService(fakes.Provider, null!).GetPublicFolders(1);

		// One root, the organization, with the top folders in the order they came.
		var root = Assert.Single(list.Nodes);
		Assert.True(root.IsRootNode);
		Assert.Equal("\\Org", root.Path);
		Assert.Equal([2, 3], root.ChildNodes.Select(n => n.Id));

		// A deeper folder goes under its parent, the path compared in any case, and shows its last segment.
		PublicFolderNode eu = Assert.Single(root.ChildNodes[0].ChildNodes);
		Assert.Equal("EU", eu.Text);
		Assert.Empty(root.ChildNodes[1].ChildNodes);

		// A folder with no parent is not in the tree but is still in the list.
		Assert.Equal(4, list.Folders.Length);
	}
}
