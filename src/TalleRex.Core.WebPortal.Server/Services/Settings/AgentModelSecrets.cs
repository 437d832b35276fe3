using ServerAgentModelSettingsExt = TalleRex.EnterpriseServer.Base.AgentModel.AgentModelSettingsExt;
using WebAgentModelSettingsExt = TalleRex.Core.WebPortal.Dto.Settings.AgentModels.AgentModelSettingsExt;

namespace TalleRex.Core.WebPortal.Server.Services.Settings;

/// <summary>
/// Keeps the endpoints' API keys of an AI model on the server, as McpServerSecrets does for the MCP servers' keys:
/// the page gets no key, only UseExistingApiKey telling that one is stored, and sends a key only when it types a new one.
/// </summary>
public static class AgentModelSecrets
{
	/// <summary>Clears each endpoint's key before the model leaves the server; a stored key sets UseExistingApiKey.</summary>
	public static void Hide(WebAgentModelSettingsExt agentModel)
	{
		if (agentModel?.AgentModelEndpoints == null) return;

		foreach (var endpoint in agentModel.AgentModelEndpoints)
		{
			endpoint.UseExistingApiKey = endpoint.UseExistingApiKey || !string.IsNullOrWhiteSpace(endpoint.ApiKey);
			endpoint.ApiKey = string.Empty;
		}
	}

	/// <summary>An endpoint that keeps its stored key sends an empty key; a typed key is trimmed (null becomes empty).</summary>
	public static void PrepareForSave(ServerAgentModelSettingsExt agentModel)
	{
		if (agentModel?.AgentModelEndpoints == null) return;

		foreach (var endpoint in agentModel.AgentModelEndpoints)
		{
			endpoint.ApiKey = endpoint.UseExistingApiKey
				? string.Empty
				: (endpoint.ApiKey ?? string.Empty).Trim();
		}
	}
}
