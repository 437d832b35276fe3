using System.Collections.Specialized;

namespace TalleRex.Providers.Base.Common
{
    /// <summary>
    /// The settings of one service as the Enterprise Server sends them: an array of "Name=Value"
    /// strings. Keys ignore case; a missing key reads as null. ProviderType, ProviderName and
    /// ServiceID are read from the entries of those names.
    /// </summary>
    public class ServiceProviderSettings : StringDictionary
    {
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

                // Only the first '=' separates, so values may contain '='. An entry without one is
                // a key with an empty value.
                var idx = setting.IndexOf('=');
                if (idx < 0)
                    this[setting] = string.Empty;
                else
                    this[setting.Substring(0, idx)] = setting.Substring(idx + 1);
            }
        }

        public string ProviderType => this["ProviderType"];

        public string ProviderName => this["ProviderName"];

        public int ServiceID => int.TryParse(this["ServiceID"], out var id) ? id : 0;

        /// <summary>The provider type resolved by its assembly-qualified name; null when not loadable here.</summary>
        public Type ProviderTypeInstance =>
            string.IsNullOrEmpty(ProviderType) ? null : Type.GetType(ProviderType, throwOnError: false);

        /// <summary>True only for a value that parses as true; missing or other text is false.</summary>
        public bool GetBool(string settingName)
        {
            return bool.TryParse(this[settingName], out var value) && value;
        }

        /// <summary>A missing or non-numeric value gives 0.</summary>
        public int GetInt(string settingName)
        {
            return int.TryParse(this[settingName], out var value) ? value : 0;
        }
    }
}
