using System.Collections.Specialized;
using System.Globalization;

namespace TalleRex.Providers.Base.Common;

/// <summary>
/// The settings of one service as the Enterprise Server sends them: "Name=Value" strings. The
/// well-known names fill the typed properties; every pair stays readable through the indexer.
/// </summary>
public class ServiceProviderSettings
{
    private readonly Dictionary<string, string> hash = new(StringComparer.OrdinalIgnoreCase);

    public ServiceProviderSettings()
    {
    }

    public ServiceProviderSettings(string[] settings)
    {
        if (settings == null)
            return;

        foreach (var setting in settings)
        {
            if (string.IsNullOrEmpty(setting))
                continue;

            // Only the first '=' splits, so values may hold '=' themselves.
            int idx = setting.IndexOf('=');
            if (idx < 0)
                continue;

            hash[setting.Substring(0, idx).Trim()] = setting.Substring(idx + 1);
        }
    }

    /// <summary>
    /// The value of a setting, or null when it was not sent.
    /// </summary>
    public string this[string name]
    {
        get => hash.TryGetValue(name, out var value) ? value : null;
        set => hash[name] = value;
    }

    public string[] Keys => hash.Keys.ToArray();

    public int ServiceID => GetInt(nameof(ServiceID));

    public string ProviderName => this[nameof(ProviderName)];

    public string ProviderType => this[nameof(ProviderType)];

    /// <summary>
    /// The provider type loaded from ProviderType, or null when it is not loaded in this process.
    /// </summary>
    public Type ProviderTypeInstance =>
        string.IsNullOrEmpty(ProviderType) ? null : Type.GetType(ProviderType, false);

    /// <summary>
    /// False when the setting is missing or not a boolean.
    /// </summary>
    public bool GetBool(string name) =>
        bool.TryParse(this[name], out var value) && value;

    /// <summary>
    /// 0 when the setting is missing or not an integer.
    /// </summary>
    public int GetInt(string name) =>
        int.TryParse(this[name], NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : 0;

    /// <summary>
    /// The pairs as a StringDictionary (keys ignore case there too), for providers that read their
    /// settings through one.
    /// </summary>
    public static explicit operator StringDictionary(ServiceProviderSettings settings)
    {
        var dictionary = new StringDictionary();
        foreach (var pair in settings.hash)
            dictionary[pair.Key] = pair.Value;
        return dictionary;
    }
}
