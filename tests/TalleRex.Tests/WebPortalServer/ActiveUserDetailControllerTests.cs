using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The device profile list of a user: a localized "None" with id 0 always comes first, the agent's
/// profiles follow, and no organization (id 0) asks the agent for the profiles of none.
/// </summary>
public class ActiveUserDetailControllerTests
{
	[Fact]
	public async Task None_comes_first_and_organization_zero_asks_for_no_organization()
	{
		var fakes = new OrganizationServiceFakes();
		fakes.Table["GetWinAgentSettingsDataList"] = args => args[0] is null
			? new List<WinAgentSettingsDataModel>()
			: new List<WinAgentSettingsDataModel> { new() { Id = 5, Name = "Laptops" } };
		var controller = new ActiveUserDetailController(fakes.Provider, null!, new Keys<ActiveUserDetailController>());

		// Organization 3: None, then its profile.
		Assert.Equal([(0, "None.Text"), (5, "Laptops")], (await controller.GetWinAgentSettingsDataList(3)).Select(p => (p.Id, p.Name)));

		// Organization 0 is asked as none; with no profiles None stands alone.
		Assert.Equal([(0, "None.Text")], (await controller.GetWinAgentSettingsDataList(0)).Select(p => (p.Id, p.Name)));
		Assert.Equal([3, null], fakes.Calls.Select(c => c.Args[0]));
	}
}
