using TalleRex.EnterpriseServer.Base.WindowsAgent;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>WinAgentSettings: keyed lookup, defaults and the typed views of a stored value.</summary>
public class WinAgentSettingsKeyedTests
{
    [Fact]
    public void A_value_written_through_the_indexer_is_kept_and_found_again_by_name()
    {
        var settings = new WinAgentSettings();

        settings[WinAgentSettingsKey.MaxUploadSize].IntValue = 25;
        settings[WinAgentSettingsKey.ScreenSaverIsSecure].BoolValue = true;

        Assert.Equal(2, settings.Settings.Count);
        Assert.Equal("25", settings.GetValue("MaxUploadSize").Value);
        Assert.True(settings[WinAgentSettingsKey.ScreenSaverIsSecure].BoolValue);
    }

    [Fact]
    public void A_key_with_no_stored_value_reads_its_default()
    {
        var settings = new WinAgentSettings();

        Assert.Equal(string.Empty, settings.GetValue(WinAgentSettingsKey.AgentPackage.Name).Value);
        Assert.Null(settings[WinAgentSettingsKey.WsusServerUrl].Value);
        Assert.Null(settings.GetValue("NoSuchKey").Value);
    }

    [Fact]
    public void An_object_set_on_a_key_is_read_back_from_its_json()
    {
        var settings = new WinAgentSettings();

        settings[WinAgentSettingsKey.CloudUpdateSettings].Set(new CloudUpdateSettings { QualityUpdatesDeferralPeriodInDays = 7 });

        Assert.StartsWith("{", settings[WinAgentSettingsKey.CloudUpdateSettings].Value);
        Assert.Equal(7, settings[WinAgentSettingsKey.CloudUpdateSettings].Get<CloudUpdateSettings>().QualityUpdatesDeferralPeriodInDays);
    }

    [Fact]
    public void Text_that_is_not_a_switch_or_number_gives_null_views()
    {
        var value = new WinAgentSettingsValue { Value = "abc" };

        Assert.Null(value.BoolValue);
        Assert.Null(value.IntValue);
        Assert.Null(new WinAgentSettingsValue().Get<CloudUpdateSettings>());
    }

    [Fact]
    public void Keys_lists_every_key_field_and_switches_are_inheritable()
    {
        Assert.Equal(146, WinAgentSettingsKey.Keys.Count);
        Assert.Contains(WinAgentSettingsKey.Keys, o => o.Name == nameof(WinAgentSettingsKey.WufbDevicesGroupId));
        Assert.True(WinAgentSettingsKey.TelemetryEnabled.IsInheritable);
        Assert.Equal(WinAgentSettingsKeyType.Software, WinAgentSettingsKey.GoogleChromeUrl.Type);
        Assert.False(WinAgentSettingsKey.GoogleChromeUrl.IsInheritable);
    }
}
