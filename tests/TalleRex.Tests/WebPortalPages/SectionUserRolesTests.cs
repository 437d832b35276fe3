using Bunit;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The user roles section of the create-user page (part 014): each role that a condition matched is listed
/// as adopted automatically, or as removed by hand once the worker deselects it, and a role picked by hand alone is
/// listed after them as chosen by hand.</summary>
public class SectionUserRolesTests
{
	[Fact]
	public async Task MatchedRolesShowAutomaticOrRemovedByHand_HandPickedRolesFollow()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");

		var cut = context.Render<SectionUserRoles>(p => p
			.Add(x => x.Items, [
				new UserRoleReferenceUi { Id = 3, Name = "Gamma" },
				new UserRoleReferenceUi { Id = 2, Name = "Beta" },
				new UserRoleReferenceUi { Id = 1, Name = "Alpha" }])
			.Add(x => x.MatchedIds, [1, 2])
			.Add(x => x.SelectedIds, [1, 3]));

		var rows = cut.FindAll("ul.list-unstyled > li").Select(li => (li.QuerySelector("strong")!.TextContent, li.QuerySelector(".badge")!.TextContent)).ToList();
		Assert.Equal([("Alpha", "Badge_Automatic"), ("Beta", "Badge_RemovedByHand"), ("Gamma", "Badge_ByHand")], rows);
	}
}
