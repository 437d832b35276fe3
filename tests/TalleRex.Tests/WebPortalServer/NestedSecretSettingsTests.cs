using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The secrets held in sub-objects of the domain registrar policy: flags follow ownership, missing
/// sub-objects are passed over, and a save keeps only the owned secrets it asks for.
/// </summary>
public class NestedSecretSettingsTests
{
	[Fact]
	public void Nested_flags_follow_ownership_and_a_save_keeps_only_asked_and_owned_secrets()
	{
		var stored = new UserSettings { UserId = 5 };
		stored[UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY_API_KEY_TEST] = "k";

		// The test key is owned, the test secret is not; the missing production settings are passed over.
		var model = new DomainRegistrarPolicyUi { GoDaddyTestSettings = new GoDaddySettingsUi() };
		NestedSecretSettings.SetUseExisting(model, stored, 5);
		Assert.True(model.GoDaddyTestSettings.UseExistingApiKey);
		Assert.False(model.GoDaddyTestSettings.UseExistingApiSecret);
		Assert.Null(model.GoDaddyProductionSettings);

		// Another user's row gives no flag.
		NestedSecretSettings.SetUseExisting(model, stored, 6);
		Assert.False(model.GoDaddyTestSettings.UseExistingApiKey);

		// Both flags asked: only the owned key is kept.
		var target = new UserSettings();
		NestedSecretSettings.RestoreStored(new DomainRegistrarPolicyUi { GoDaddyTestSettings = new GoDaddySettingsUi() }, target, stored, 5);
		Assert.Equal([UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY_API_KEY_TEST], target.UseExistingKeys);
		Assert.Equal("", target[UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY_API_KEY_TEST]);

		// Not asked: nothing kept.
		target = new UserSettings();
		NestedSecretSettings.RestoreStored(new DomainRegistrarPolicyUi { GoDaddyTestSettings = new GoDaddySettingsUi { UseExistingApiKey = false } }, target, stored, 5);
		Assert.Null(target.UseExistingKeys);
	}
}
