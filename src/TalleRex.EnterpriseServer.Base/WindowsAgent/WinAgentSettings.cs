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
    public bool UseExistingScreenConnectPassword { get; set; }
    public bool UseExistingWarrantyInfoHpApiKey { get; set; }
    public bool UseExistingWarrantyInfoHpApiSecret { get; set; }
    public bool UseExistingGeolocationApiKey { get; set; }
    public bool UseExistingMicrosoftDefenderDeployKey { get; set; }
    public bool UseExistingPhishAlertOutlookPluginLicenseKey { get; set; }
    public string AutopatchDevicesGroupName { get; set; }

    /// <summary>The profile this one was copied from (0 or null: not a copy).</summary>
    public int? CopyFromId { get; set; }

    /// <summary>Takes every value of <paramref name="defaults"/> that this profile does not hold yet.</summary>
    public void ApplyDefault(WinAgentSettings defaults)
    {
        if (defaults is null)
            return;

        foreach (var value in defaults.Settings.Where(d => Settings.All(o => o.Key != d.Key)))
        {
            Settings.Add(new WinAgentSettingsValue { Key = value.Key, Value = value.Value, AllowUserControl = value.AllowUserControl });
        }
    }

    /// <summary>
    /// The name of the Entra group of the profile's Autopatch devices, as the Enterprise Server makes it
    /// ("&lt;organization id&gt; &lt;profile name&gt; Autopatch").
    /// </summary>
    public static string GetAutopatchDevicesGroupName(string organizationId, WinAgentSettings settings) =>
        $"{organizationId} {settings?.Name} Autopatch";

    /// <summary>Whether the profile manages an Entra devices group: its own value, else its parent's.</summary>
    public static bool GetDevicesGroupEnabled(WinAgentSettings current, WinAgentSettings parent) =>
        current?[WinAgentSettingsKey.AzureDevicesGroupEnabled].BoolValue
        ?? parent?[WinAgentSettingsKey.AzureDevicesGroupEnabled].BoolValue
        ?? false;
}
