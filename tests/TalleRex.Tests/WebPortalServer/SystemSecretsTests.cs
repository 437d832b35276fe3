using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;
using TalleRex.Core.WebPortal.Server.Services.Settings.SystemSettings;
using TalleRex.Providers.Base.Common;
using SystemSettings = TalleRex.EnterpriseServer.Base.System.SystemSettings;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The secrets of the system settings: shown only as "stored", and saved as the typed value or as a
/// keep marker when one is stored.
/// </summary>
public class SystemSecretsTests
{
	[Fact]
	public void A_secret_is_kept_only_when_asked_and_stored_and_the_page_never_gets_it()
	{
		// Stored as a value or as a marker of any case.
		var stored = new SystemSettings { UseExistingKeys = ["TWILIOAUTHTOKEN"] };
		stored[SystemSettings.SmtpSendGridApiKey] = "sg";
		Assert.True(SystemSecrets.IsStored(stored, SystemSettings.TwilioAuthToken));
		Assert.True(SystemSecrets.IsStored(stored, SystemSettings.SmtpSendGridApiKey));
		Assert.False(SystemSecrets.IsStored(stored, "SmtpPassword"));
		Assert.False(SystemSecrets.IsStored(null, SystemSettings.TwilioAuthToken));

		// Asked to keep and stored: an empty value and its marker.
		var target = new SystemSettings();
		SystemSecrets.Put(target, "A", useExisting: true, stored: true, typed: "ignored");
		Assert.Equal("", target["A"]);
		Assert.Equal(["A"], target.UseExistingKeys);

		// Asked to keep but nothing stored: the typed value, null as empty, no marker.
		SystemSecrets.Put(target, "B", useExisting: true, stored: false, typed: null);
		SystemSecrets.Put(target, "C", useExisting: false, stored: true, typed: "new");
		Assert.Equal("", target["B"]);
		Assert.Equal("new", target["C"]);
		Assert.Equal(["A"], target.UseExistingKeys);

		// The proxy password counts as stored only while the proxy is enabled.
		var proxy = new ProxySettingsModel { Password = "x" };
		SystemSecrets.HideProxy(proxy, new ProxySettings { Enabled = false, Password = "p" });
		Assert.False(proxy.UseExistingPassword);
		Assert.Equal("", proxy.Password);
		SystemSecrets.HideProxy(proxy, new ProxySettings { Enabled = true, UseExistingPassword = true });
		Assert.True(proxy.UseExistingPassword);

		// Keeping the proxy password sends none; otherwise the typed one.
		var saved = new ProxySettings();
		SystemSecrets.SetProxyPassword(saved, true, "typed");
		Assert.Null(saved.Password);
		SystemSecrets.SetProxyPassword(saved, false, null);
		Assert.Equal("", saved.Password);
	}
}
