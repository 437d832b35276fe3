using TalleRex.Core.WebPortal.Server.Controllers.Settings;
using TalleRex.EnterpriseServer.Base.AgentModel;
using WebEndpoint = TalleRex.Core.WebPortal.Dto.Settings.AgentModels.AgentModelEndpoint;
using WebModel = TalleRex.Core.WebPortal.Dto.Settings.AgentModels.AgentModelSettingsExt;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// AI agent models: no endpoint's API key leaves the server, a stored key shows only as kept; an update
/// sends an empty key for a kept one and a typed key trimmed.
/// </summary>
public class AgentModelsControllerTests
{
	[Fact]
	public async Task Keys_stay_on_the_server_and_an_update_sends_only_a_typed_key()
	{
		var fakes = new OrganizationServiceFakes().On("GetAgentModels", new List<AgentModelSettingsExt>
		{
			new AgentModelSettingsExt
			{
				Id = 4, Name = "gpt", Type = AgentModelType.Embedding,
				AgentModelEndpoints = [new() { ApiUrl = "https://a", ApiKey = "secret" }, new() { ApiUrl = "https://b" }]
			}
		});
		var controller = new AgentModelsController(fakes.Provider, null!);

		// Every type is asked for; the stored key is hidden and flagged as kept, none is flagged where none is stored.
		var model = (WebModel)Assert.Single(await controller.GetAgentModels(3));
		Assert.Equal(new object?[] { 3, null }, fakes.ArgsOf("GetAgentModels"));
		Assert.Equal((4, "gpt", TalleRex.Core.WebPortal.Dto.Settings.AgentModels.AgentModelType.Embedding), (model.Id, model.Name, model.Type));
		Assert.Equal([("https://a", "", true), ("https://b", "", false)], model.AgentModelEndpoints.Select(e => (e.ApiUrl, e.ApiKey, e.UseExistingApiKey)));

		// The completion list asks for completion models only.
		await controller.GetCompletionAgentModels(3);
		Assert.Equal(AgentModelType.Completion, fakes.Calls.Last(c => c.Name == "GetAgentModels").Args[1]);

		// A kept key goes as empty, whatever the page sent; a typed one trimmed.
		await controller.UpdateAgentModel(3, new WebModel
		{
			Id = 4,
			AgentModelEndpoints = [new WebEndpoint { ApiKey = "stale", UseExistingApiKey = true }, new WebEndpoint { ApiKey = " new-key " }]
		});
		var saved = (AgentModelSettingsExt)fakes.ArgsOf("UpdateAgentModel")[1];
		Assert.Equal(["", "new-key"], saved.AgentModelEndpoints.Select(e => e.ApiKey));
	}
}
