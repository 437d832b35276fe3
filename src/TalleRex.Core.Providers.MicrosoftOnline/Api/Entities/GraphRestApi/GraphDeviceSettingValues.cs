using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    /// <summary>
    /// The value of a choice setting: the chosen option's id, and the settings nested under it.
    /// </summary>
    public class GraphDeviceChoiceSettingValue
    {
        [JsonProperty("@odata.type")]
        public string ODataType => "#microsoft.graph.deviceManagementConfigurationChoiceSettingValue";

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonProperty("children")]
        public List<GraphDeviceSettingInstance> Children { get; set; }
    }

    public class GraphDeviceSimpleStringSettingValue
    {
        [JsonProperty("@odata.type")]
        public string ODataType => "#microsoft.graph.deviceManagementConfigurationStringSettingValue";

        [JsonProperty("value")]
        public string Value { get; set; }
    }

    /// <summary>
    /// An integer setting; the number is held as the text the portal stores.
    /// </summary>
    public class GraphDeviceSimpleIntegerSettingValue
    {
        [JsonProperty("@odata.type")]
        public string ODataType => "#microsoft.graph.deviceManagementConfigurationIntegerSettingValue";

        [JsonProperty("value")]
        public string Value { get; set; }
    }

    /// <summary>
    /// One item of a simple setting collection.
    /// </summary>
    public class GraphDeviceSimpleSettingValue
    {
        [JsonProperty("@odata.type")]
        public string ODataType => "#microsoft.graph.deviceManagementConfigurationStringSettingValue";

        [JsonProperty("value")]
        public string Value { get; set; }
    }

    /// <summary>
    /// One group of a group setting collection, holding its child settings.
    /// </summary>
    public class GraphDeviceGroupSettingValue
    {
        [JsonProperty("children")]
        public List<GraphDeviceSettingInstance> Children { get; set; }
    }
}
