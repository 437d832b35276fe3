using TalleRex.Core.WebPortal.Dto.Organizations.Organization.GeneralSettings;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The organization's integration secrets: never sent to the settings screen, and on save either kept
/// (sent as null) or replaced by what was typed.
/// </summary>
public class OrganizationGeneralSecretsTests
{
	[Fact]
	public void Stored_secrets_are_hidden_behind_their_flag_and_a_set_flag_keeps_them_on_save()
	{
		// Hide: a stored value sets its flag and never reaches the screen.
		var ui = new OrganizationGeneralSettingsUi { UltimateApiKey = "stored-key", ManageEngineSdpClientSecret = "" };
		OrganizationGeneralSecrets.Hide(ui);

		Assert.True(ui.UseExistingUltimateApiKey);
		Assert.Equal(string.Empty, ui.UltimateApiKey);
		Assert.False(ui.UseExistingManageEngineSdpClientSecret);

		// Save: a set flag sends null (keep the stored one), a cleared flag the typed value or an empty one.
		ui.UseExistingHuntressAccountKey = true;
		ui.HuntressAccountKey = "ignored";
		ui.AzureStorageAccountKey = "new-key";
		ui.UltimateApiPassword = null;
		var target = new OrganizationGeneralSettings();
		OrganizationGeneralSecrets.PrepareForSave(ui, target);

		Assert.Null(target.UltimateApiKey);
		Assert.True(target.UseExistingUltimateApiKey);
		Assert.Null(target.HuntressAccountKey);
		Assert.True(target.UseExistingHuntressAccountKey);
		Assert.Equal("new-key", target.AzureStorageAccountKey);
		Assert.False(target.UseExistingAzureStorageAccountKey);
		Assert.Equal(string.Empty, target.UltimateApiPassword);
	}
}
