using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;
using TalleRex.EnterpriseServer.Base.WindowsAgent;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The Log Analytics primary key of the device settings: hidden when read, and on save the stored key
/// is kept only while the workspace stays the same.
/// </summary>
public class AzureLogAnalyticsSecretsTests
{
	[Fact]
	public void The_stored_key_is_kept_only_for_the_same_workspace()
	{
		// Read: a stored key sets the flag and is cleared.
		var shown = AzureLogAnalyticsSecrets.Hide([new AzureLogAnalyticsWorkspaceUi { WorkspaceId = "ws-1", PrimaryKey = "secret" }]);
		Assert.True(shown[0].UseExistingPrimaryKey);
		Assert.Equal(string.Empty, shown[0].PrimaryKey);

		// Save for the same workspace (letter case aside): the key is kept (null).
		var stored = new AzureLogAnalyticsWorkspace { WorkspaceId = "WS-1", PrimaryKey = "secret" };
		var target = new AzureLogAnalyticsWorkspace();
		AzureLogAnalyticsSecrets.Restore(new AzureLogAnalyticsWorkspaceUi { WorkspaceId = "ws-1", UseExistingPrimaryKey = true }, target, stored);
		Assert.True(target.UseExistingPrimaryKey);
		Assert.Null(target.PrimaryKey);

		// Save for another workspace: the flag is dropped and the key sent is the one typed, or none.
		AzureLogAnalyticsSecrets.Restore(new AzureLogAnalyticsWorkspaceUi { WorkspaceId = "ws-2", UseExistingPrimaryKey = true }, target, stored);
		Assert.False(target.UseExistingPrimaryKey);
		Assert.Equal(string.Empty, target.PrimaryKey);
		AzureLogAnalyticsSecrets.Restore(new AzureLogAnalyticsWorkspaceUi { WorkspaceId = "ws-1", UseExistingPrimaryKey = true, PrimaryKey = "typed" }, target, null);
		Assert.Equal("typed", target.PrimaryKey);
	}
}
