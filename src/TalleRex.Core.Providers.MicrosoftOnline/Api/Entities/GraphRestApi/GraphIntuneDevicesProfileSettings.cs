using Newtonsoft.Json;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    /// <summary>
    /// The settings of one settings catalog policy (Graph beta configurationPolicies/{id}/settings).
    /// </summary>
    public class GraphIntuneDevicesProfileSettings : RestApiErrorModel
    {
        [JsonProperty("value")]
        public List<Setting> Value { get; set; }

        /// <summary>
        /// One entry of the list: the setting's id and its instance. It converts to its instance, which
        /// is what the profile keeps.
        /// </summary>
        public class Setting
        {
            [JsonProperty("id")]
            public string Id { get; set; }

            [JsonProperty("settingInstance")]
            public IntuneSettingInstance SettingInstance { get; set; }

            public static implicit operator IntuneSettingInstance(Setting setting) => setting?.SettingInstance;
        }
    }
}
