using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging.Abstractions;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Notes;
using TalleRex.Core.WebPortal.Server.Controllers.Documentation;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Documentation.Access;
using TalleRex.EnterpriseServer.Base.Documentation.Notes;
using TalleRex.EnterpriseServer.Base.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A new documentation note is written by the signed-in user at one moment, and carries grants,
/// assigned for the chosen period, only when it is private and has any.
/// </summary>
public class DocNotesControllerTests
{
	[Fact]
	public async Task A_new_note_carries_assigned_grants_only_when_private_and_all_of_one_moment()
	{
		var user = new UserInfo { UserId = 7, Username = "alice" };
		var fakes = new OrganizationServiceFakes().On("GetCurrentLoggedPeer", user);
		var authorized = new AuthorizedUserProvider(new HttpContextAccessor { HttpContext = Request(Claims(user, PeerPermContext.Customer)) }, fakes.Provider);
		var controller = new DocNotesController(fakes.Provider, authorized, NullLogger<DocNotesController>.Instance);
		DocAccessItem[] grants = [new() { UserId = 8, Period = DocAccessPeriod.Hours24 }];

		await controller.Create(new DocNoteEditionModel { UserId = 9, Note = "n", IsAuthorizationRequired = true, AccessItems = grants });
		await controller.Create(new DocNoteEditionModel { UserId = 9, Note = "n", IsAuthorizationRequired = true });
		await controller.Create(new DocNoteEditionModel { UserId = 9, Note = "n", AccessItems = grants });

		var notes = fakes.Calls.Where(c => c.Name == "AddNote").Select(c => (AddNoteRequest)c.Args[0]).ToArray();
		var grant = Assert.Single(notes[0].AccessItems);
		Assert.Equal((8, 24, AccessStatus.Assigned), (grant.AccessUserId, grant.ViewAvaialbleHours, grant.AccessStatus));
		Assert.Equal((9, 7, 7, true), (notes[0].UserId, notes[0].CreatedBy, notes[0].UpdatedBy, notes[0].IsPrivate));
		Assert.Equal([notes[0].CreatedDate], new[] { notes[0].UpdatedDate, grant.CreatedDate, grant.UpdatedDate }.Distinct());
		// Private without grants, or public with some: no grants at all.
		Assert.Null(notes[1].AccessItems);
		Assert.Null(notes[2].AccessItems);
	}
}
