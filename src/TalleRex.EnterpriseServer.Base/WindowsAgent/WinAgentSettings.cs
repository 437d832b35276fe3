using System.Collections.Generic;
using System.Linq;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: win agent settings. One settings profile with the values it holds, one per key,
/// read and written through the indexer by <see cref="WinAgentSettingsKey"/>.
/// </summary>
public class WinAgentSettings
{
    public int Id { get; set; }
    public List<WinAgentSettingsValue> Settings { get; set; } = new();

    /// <summary>
    /// The profile's value for <paramref name="key"/>; a key the profile holds no value for is added
    /// with the key's default value, so that writes through the result are kept.
    /// </summary>
    public WinAgentSettingsValue this[WinAgentSettingsKey key] => GetValue(key.Name, key.DefaultValue);

    /// <summary>
    /// The profile's value for the key named <paramref name="name"/> (names match exactly), added
    /// as for the indexer when missing.
    /// </summary>
    public WinAgentSettingsValue GetValue(string name) =>
        GetValue(name, WinAgentSettingsKey.Keys.FirstOrDefault(o => o.Name == name).DefaultValue);

    private WinAgentSettingsValue GetValue(string name, string defaultValue)
    {
        var value = Settings.FirstOrDefault(o => o.Key == name);
        if (value is null)
        {
            value = new WinAgentSettingsValue { Key = name, Value = defaultValue };
            Settings.Add(value);
        }
        return value;
    }
    public WinAgentSettingsType? Type { get; set; }
    public string Name { get; set; }
    public int? ParentId { get; set; }
    public bool ParentIsNotNull { get; set; }
    public int? ItemId { get; set; }
    public IntuneAutoEnrollDeviceLocations IntuneAutoEnrollDeviceLocationsSelected { get; set; }
    public bool UseExistingScreenConnectPassword { get; set; }
    public bool UseExistingWarrantyInfoHpApiKey { get; set; }
    public bool UseExistingWarrantyInfoHpApiSecret { get; set; }
    public bool UseExistingGeolocationApiKey { get; set; }
    public bool UseExistingMicrosoftDefenderDeployKey { get; set; }
    public bool UseExistingPhishAlertOutlookPluginLicenseKey { get; set; }
    public string AutopatchDevicesGroupName { get; set; }
}
