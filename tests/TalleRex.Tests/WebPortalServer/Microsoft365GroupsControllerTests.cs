using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Microsoft365;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// A Microsoft 365 group is shown with its live members' principal names, and its members are set
/// by principal name: on a new group only when it has some, after the fields on an edited one.
/// </summary>
public class Microsoft365GroupsControllerTests
{
	[Fact]
	public async Task Members_are_read_and_written_as_principal_names_and_a_new_group_without_members_sets_none()
	{
		var fakes = new OrganizationServiceFakes()
			.On("GetMicrosoft365GroupAndRefreshAccount", new Microsoft365Group { ObjectId = "g1", DisplayName = "Sales", Members = ["stale@contoso.test"] })
			.On("GetGroupMembers", new[] { new ExchangeAccount { UserPrincipalName = "ann@contoso.test" }, new ExchangeAccount { UserPrincipalName = "bob@contoso.test" } })
			.On("CreateMicrosoft365Group", "new-id");
		var controller = new Microsoft365GroupsController(fakes.Provider, null!);

		// The members come from the live list, not from the group's own copy.
		var group = await controller.GetMicrosoft365Group(1, "g1");
		Assert.Equal(("g1", "Sales"), (group.ObjectId, group.DisplayName));
		Assert.Equal(["ann@contoso.test", "bob@contoso.test"], group.Members);

		// A new group with members gets them by principal name under the id it was given.
		await controller.CreateMicrosoft365Group(1, new Microsoft365GroupUi { DisplayName = "Ops", Members = ["eve@contoso.test"] });
		var set = fakes.ArgsOf("SetGroupMembers");
		Assert.Equal("new-id", set[1]);
		Assert.Equal(["eve@contoso.test"], ((ExchangeAccount[])set[2]).Select(a => a.UserPrincipalName));

		// Without members, only the group is made; an edit with no model does nothing.
		fakes.Calls.Clear();
		await controller.CreateMicrosoft365Group(1, new Microsoft365GroupUi { DisplayName = "Empty" });
		await controller.UpdateMicrosoft365Group(1, null!);
		Assert.Equal(["CreateMicrosoft365Group"], fakes.Calls.Select(c => c.Name));
		await Assert.ThrowsAsync<ArgumentNullException>(() => controller.CreateMicrosoft365Group(1, null!));
	}
}
