using System.Collections.Generic;

namespace TalleRex.EnterpriseServer.Base.Packages;

/// <summary>
/// One named group of a space's settings: name/value pairs read and written by name (names compare
/// case-insensitively; a missing name reads as null).
/// </summary>
public class PackageSettings
{
    public int PackageId { get; set; }
    public string SettingsName { get; set; }
    public Dictionary<string, string> KeyValuePairs { get; set; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    public string this[string settingName]
    {
        get => KeyValuePairs.TryGetValue(settingName, out var value) ? value : null;
        set => KeyValuePairs[settingName] = value;
    }

    public bool ContainsKey(string settingName) => KeyValuePairs.ContainsKey(settingName);

    /// <summary>A setting read as a bool, as UserSettings.GetBool reads it: a missing or unreadable value is false.</summary>
    public bool GetBool(string settingName) => bool.TryParse(this[settingName], out var value) && value;
}
