/*
 * Handles secret entries of a name/value settings map across a display-and-save round trip. Blank
 * empties secret values and adds a companion "<name>.useexisting" flag telling whether a stored
 * value exists. When settings come back, a flag reading True marks that secret as kept. ForSave
 * then empties kept secrets, Restore drops flag keys and puts back the stored value of each kept
 * secret, and KeepsStoredSecret reports whether any secret is kept. Lookups ignore case, and any
 * name containing "password" counts as secret except "oldpassword".
 */
namespace TalleRex.Core.WebPortal.Shared.Helpers;

public static class ServiceSettingSecrets
{
    private static readonly HashSet<string> SecretNames = new(StringComparer.OrdinalIgnoreCase)
    {
        "clientsecret",
        "apitoken",
        "apikey",
        "tokenauth",
        "viewertokenauth",
        "loganalyticsclientsecret"
    };

    private static readonly HashSet<string> NotSecretNames = new(StringComparer.OrdinalIgnoreCase)
    {
        "oldpassword"
    };

    private const string UseExistingSuffix = ".useexisting";

    public static bool IsSecret(string name)
    {
        // Flag keys are never secret, even "password.useexisting", so a flag is never blanked
        // itself.
        if (string.IsNullOrEmpty(name) || IsUseExistingKey(name) || NotSecretNames.Contains(name))
            return false;

        return name.Contains("password", StringComparison.OrdinalIgnoreCase)
               || SecretNames.Contains(name);
    }

    /// <summary>
    /// "ApiKey" gives "apikey.useexisting".
    /// </summary>
    public static string UseExistingKey(string name) => name.ToLowerInvariant() + UseExistingSuffix;

    public static bool IsUseExistingKey(string name) =>
        name is not null && name.EndsWith(UseExistingSuffix, StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Only "True" in any letter case counts; null, "1" or "yes" give false.
    /// </summary>
    public static bool IsTrue(string? value) => string.Equals(value, bool.TrueString, StringComparison.OrdinalIgnoreCase);

    public static Dictionary<string, string> Blank(IReadOnlyDictionary<string, string> stored)
    {
        var result = new Dictionary<string, string>(stored.Count, StringComparer.OrdinalIgnoreCase);

        foreach (var (name, storedValue) in stored)
        {
            if (IsSecret(name))
            {
                var useExistingKey = UseExistingKey(name);
                var keep = stored.Any(s => string.Equals(s.Key, useExistingKey, StringComparison.OrdinalIgnoreCase) && IsTrue(s.Value));

                result[name] = string.Empty;
                // The flag is True when a value is stored or an existing flag already says keep;
                // ApiKey="abc" becomes ApiKey="" and apikey.useexisting="True".
                result[useExistingKey] = (keep || !string.IsNullOrEmpty(storedValue)).ToString();
            }
            else if (!IsUseExistingKey(name))
            {
                // Incoming flag keys are dropped; each secret gets a freshly computed flag above.
                result[name] = storedValue;
            }
        }

        return result;
    }

    public static Dictionary<string, string> ForSave(IReadOnlyDictionary<string, string> settings)
    {
        var kept = KeptSecretNames(settings);
        // Unlike Blank's result, this dictionary compares keys case-sensitively; flag keys pass
        // through unchanged.
        var result = new Dictionary<string, string>(settings.Count);

        foreach (var (name, value) in settings)
            result[name] = IsSecret(name) && kept.Contains(name) ? string.Empty : value;

        return result;
    }

    public static bool KeepsStoredSecret(IReadOnlyDictionary<string, string> settings) => KeptSecretNames(settings).Count > 0;

    public static Dictionary<string, string> Restore(
        IReadOnlyDictionary<string, string> settings,
        IReadOnlyDictionary<string, string> stored)
    {
        var kept = KeptSecretNames(settings);
        var result = new Dictionary<string, string>(settings.Count);

        foreach (var (name, value) in settings)
        {
            if (IsUseExistingKey(name))
                continue;

            // A kept secret with no stored entry becomes an empty string rather than the submitted
            // value.
            result[name] = IsSecret(name) && kept.Contains(name)
                ? stored.GetValueOrDefault(name) ?? string.Empty
                : value;
        }

        return result;
    }

    private static HashSet<string> KeptSecretNames(IReadOnlyDictionary<string, string> settings)
    {
        var kept = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        foreach (var (key, value) in settings)
        {
            if (!IsUseExistingKey(key) || !IsTrue(value))
                continue;

            // "ClientSecret.UseExisting" gives "ClientSecret"; a flag whose name is not secret is
            // ignored.
            var name = key[..^UseExistingSuffix.Length];

            if (IsSecret(name))
                kept.Add(name);
        }

        return kept;
    }
}
