using TalleRex.Core.WebPortal.Dto.Connectors;
using TalleRex.Core.WebPortal.Server.Controllers.Connectors;
using TalleRex.EnterpriseServer.Base.Connectors;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Saving a SaaS connection: id 0 adds it and answers the new id, any other id updates it in place,
/// and a secret is sent only when one was typed, so an edit without one keeps the stored secret.
/// </summary>
public class ConnectorsControllerTests
{
	[Fact]
	public async Task A_new_connection_is_added_an_edited_one_updated_and_an_empty_secret_is_not_sent()
	{
		var fakes = new OrganizationServiceFakes().On("AddConnection", 42);
		var controller = new ConnectorsController(fakes.Provider, null!);

		// Id 0: added, with the typed secret, and the new id comes back.
		Assert.Equal(42, await controller.SaveConnection(new ConnectorConnectionUi
		{
			OrgItemId = 3, ConnectorKey = "zoom", Secret = new() { ["apiKey"] = "k" },
		}));
		var added = (ConnectorConnectionSaveModel)Assert.Single(fakes.ArgsOf("AddConnection"));
		Assert.Equal("k", added.Secret!["apiKey"]);

		// Another id: updated in place, the empty secret sent as none, and the same id comes back.
		Assert.Equal(8, await controller.SaveConnection(new ConnectorConnectionUi { Id = 8, OrgItemId = 3, Secret = new() }));
		var updated = (ConnectorConnectionSaveModel)Assert.Single(fakes.ArgsOf("UpdateConnection"));
		Assert.Equal(8, updated.Id);
		Assert.Null(updated.Secret);
		Assert.Single(fakes.Calls, c => c.Name == "AddConnection");
	}
}
