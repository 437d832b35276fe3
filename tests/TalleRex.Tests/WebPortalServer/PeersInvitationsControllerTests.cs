using TalleRex.Core.WebPortal.Dto.Users.PeersInvitations;
using TalleRex.Core.WebPortal.Server.Controllers.Account;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The peer invitations grid: the filter and sort columns are the page's names turned into the
/// query's, and anything but a column name with an optional direction is dropped.
/// </summary>
public class PeersInvitationsControllerTests
{
	// The filter and sort columns the Enterprise Server is asked with.
	private static async Task<(object FilterColumn, object SortColumn, object StartRow)> Query(string? filterColumn, string? orderBy)
	{
		var fakes = new OrganizationServiceFakes().On("GetPeersInvitationsPaged", new PeerInvitationsPaged { Count = 0, Items = [] });
		await new PeersInvitationsController(fakes.Provider, null!).GetPeerInvitationsPaged(new PeerInvitationTablePagedFilter
		{
			UserId = 3, FilterColumn = filterColumn!, FilterValue = "x", OrderBy = orderBy!, PageIndex = 2, PageSize = 25,
		});
		var args = fakes.ArgsOf("GetPeersInvitationsPaged");
		return (args[1], args[3], args[4]);
	}

	[Fact]
	public async Task Page_columns_become_query_columns_and_anything_else_is_dropped()
	{
		Assert.Equal(("ud.Username", "u.Username DESC", 50), await Query("CustomerName", "UserName DESC"));
		// Other plain columns pass as they are; none stays none.
		Assert.Equal(("Email", "Email asc", 50), await Query("Email", "Email asc"));
		Assert.Equal(("", "", 50), await Query(null, null));
		// More than a column and a direction never reaches the query.
		Assert.Equal(("", "", 50), await Query("UserName;DROP TABLE Users", "UserName DESC, 1"));
		Assert.Equal(("", "", 50), await Query("u.Username", "UserName DOWN"));
	}
}
