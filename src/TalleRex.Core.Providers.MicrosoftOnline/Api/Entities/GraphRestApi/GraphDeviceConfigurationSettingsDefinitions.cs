using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    /// <summary>
    /// One page of settings catalog definitions (Graph beta deviceManagement/configurationSettings).
    /// </summary>
    public class GraphDeviceConfigurationSettingsDefinitions : RestApiErrorModel
    {
        [JsonProperty("value")]
        public List<GraphDeviceConfigurationSettingDefinition> Value { get; set; }
    }
}
