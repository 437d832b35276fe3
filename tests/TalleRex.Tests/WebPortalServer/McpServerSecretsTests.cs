using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Server.Services.Settings;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The API keys of the MCP servers: never sent to the page, and a save sends either the typed key or
/// the empty "keep" value.
/// </summary>
public class McpServerSecretsTests
{
	[Fact]
	public void Keys_are_hidden_behind_the_keep_flag_and_a_save_sends_the_trimmed_typed_key_or_nothing()
	{
		var stored = new McpServerItemUi { UseExistingServiceApiKey = false, ServiceApiKey = "abc" };
		var blank = new McpServerItemUi { UseExistingServiceApiKey = false, ServiceApiKey = " " };
		var flagged = new McpServerItemUi { UseExistingServiceApiKey = true, ServiceApiKey = null };
		McpServerSecrets.Hide([stored, blank, flagged]);

		// A stored key sets the flag; a flag already set stays; no key is sent.
		Assert.True(stored.UseExistingServiceApiKey);
		Assert.False(blank.UseExistingServiceApiKey);
		Assert.True(flagged.UseExistingServiceApiKey);
		Assert.All([stored, blank, flagged], s => Assert.Equal("", s.ServiceApiKey));

		var keep = new McpServerItemUi { UseExistingServiceApiKey = true, ServiceApiKey = "typed" };
		var typed = new McpServerItemUi { UseExistingServiceApiKey = false, ServiceApiKey = "  new-key " };
		var none = new McpServerItemUi { UseExistingServiceApiKey = false, ServiceApiKey = null };
		McpServerSecrets.PrepareForSave([keep, typed, none]);

		Assert.Equal("", keep.ServiceApiKey);
		Assert.Equal("new-key", typed.ServiceApiKey);
		Assert.Equal("", none.ServiceApiKey);
	}
}
