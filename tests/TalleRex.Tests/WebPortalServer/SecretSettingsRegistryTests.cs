using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The secret settings of policy models: which stored secrets a user owns, which the page shows as kept,
/// and which a save asks the store to keep.
/// </summary>
public class SecretSettingsRegistryTests
{
	private const string PwnedKey = UserSettings.TALLEREX_POLICY_PWNED_DB_CONNECTION_STRING;

	private static UserSettings Stored(int userId, params string[] markers)
	{
		var stored = new UserSettings { UserId = userId, UseExistingKeys = markers };
		stored[UserSettings.MAILCHIMP_POLICY_API_KEY] = "stored-key";
		return stored;
	}

	[Fact]
	public void A_secret_is_owned_only_by_the_user_of_the_stored_row_and_shown_as_kept_only_then()
	{
		// A stored value or a marker of any case makes the secret the user's own.
		Assert.True(SecretSettingsRegistry.OwnsSecret(Stored(5), 5, UserSettings.MAILCHIMP_POLICY_API_KEY));
		Assert.True(SecretSettingsRegistry.OwnsSecret(Stored(5, PwnedKey.ToUpperInvariant()), 5, PwnedKey));
		Assert.False(SecretSettingsRegistry.OwnsSecret(Stored(5), 5, PwnedKey));
		// Another user's row: not owned, though stored.
		Assert.False(SecretSettingsRegistry.OwnsSecret(Stored(6), 5, UserSettings.MAILCHIMP_POLICY_API_KEY));
		Assert.True(SecretSettingsRegistry.IsStored(Stored(6), UserSettings.MAILCHIMP_POLICY_API_KEY));

		// The page's flag follows ownership, not what the model carried.
		var model = new MailchimpPolicyUi { UseExistingApiKey = true };
		SecretSettingsRegistry.SetUseExisting(model, Stored(6), 5);
		Assert.False(model.UseExistingApiKey);
		SecretSettingsRegistry.SetUseExisting(model, Stored(5), 5);
		Assert.True(model.UseExistingApiKey);
	}

	[Fact]
	public void A_save_keeps_a_stored_secret_only_when_asked_owned_and_enabled_and_carries_undeclared_markers()
	{
		// Asked and owned: blank value plus its marker, never the stored value.
		var target = new UserSettings();
		SecretSettingsRegistry.RestoreStored(new MailchimpPolicyUi { UseExistingApiKey = true }, target, Stored(5), 5);
		Assert.Equal("", target[UserSettings.MAILCHIMP_POLICY_API_KEY]);
		Assert.Equal([UserSettings.MAILCHIMP_POLICY_API_KEY], target.UseExistingKeys);

		// Not owned: nothing kept.
		target = new UserSettings();
		SecretSettingsRegistry.RestoreStored(new MailchimpPolicyUi { UseExistingApiKey = true }, target, Stored(6), 5);
		Assert.Null(target.UseExistingKeys);

		// A secret switched off by its enabling flag is not kept.
		target = new UserSettings();
		SecretSettingsRegistry.RestoreStored(new TalleRexPolicyUi { UseExistingPwnedDbConnectionString = true, PwnedDbEnabled = false },
			target, Stored(5, PwnedKey), 5);
		Assert.Null(target.UseExistingKeys);
		SecretSettingsRegistry.RestoreStored(new TalleRexPolicyUi { UseExistingPwnedDbConnectionString = true, PwnedDbEnabled = true },
			target, Stored(5, PwnedKey), 5);
		Assert.Equal([PwnedKey], target.UseExistingKeys);

		// Markers no model declares are carried over, unless the user typed a new value; declared ones are not.
		target = new UserSettings();
		target["Typed"] = "new";
		SecretSettingsRegistry.KeepUntouched(typeof(MailchimpPolicyUi), target,
			Stored(5, "Undeclared", "Typed", UserSettings.MAILCHIMP_POLICY_API_KEY), 5);
		Assert.Equal(["Undeclared"], target.UseExistingKeys);
		Assert.Equal("new", target["Typed"]);

		// Keeping one key twice, in another case, leaves one marker.
		SecretSettingsRegistry.KeepStored(target, "undeclared");
		Assert.Equal(["Undeclared"], target.UseExistingKeys);
	}
}
