/*
 * Describes a Graph device configuration policy and its settings, each of which wraps one setting
 * instance. The instance is declared as the base GraphDeviceSettingInstance, and each derived
 * class adds a fixed @odata.type and a typed value member. When such an object is serialized,
 * Newtonsoft writes the members of the runtime type, so an assigned derived instance sends its
 * discriminator and value along with settingDefinitionId.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    public class GraphDeviceConfigurationPolicy
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("platforms")]
        public string Platforms { get; set; }

        [JsonProperty("technologies")]
        public string Technologies { get; set; }

        /// <summary>
        /// Each element pairs a setting id with one instance; the array is null if "settings" is
        /// absent.
        /// </summary>
        [JsonProperty("settings")]
        public GraphDeviceSetting[] Settings { get; set; }
    }

    public class GraphDeviceSetting
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Declared as the base type, so any derived instance from the classes below can be
        /// assigned here.
        /// </summary>
        [JsonProperty("settingInstance")]
        public GraphDeviceSettingInstance Instance { get; set; }
    }

    public class GraphDeviceSettingInstance
    {
        /// <summary>
        /// The only member every instance kind shares; the derived classes add the value member.
        /// </summary>
        [JsonProperty("settingDefinitionId")]
        public string SettingDefinitionId { get; set; }
    }

    public class GraphDeviceChoiceSettingInstance : GraphDeviceSettingInstance
    {
        /// <summary>
        /// Get-only and computed, so it always returns this fixed name. It is written on
        /// serialization, and because it has no setter the incoming value is not stored on read.
        /// </summary>
        [JsonProperty("@odata.type")]
        public string ODataType => "#microsoft.graph.deviceManagementConfigurationChoiceSettingInstance";

        [JsonProperty("choiceSettingValue")]
        public GraphDeviceChoiceSettingValue ChoiceSettingValue { get; set; }
    }

    public class GraphDeviceSimpleStringSettingInstance : GraphDeviceSettingInstance
    {
        [JsonProperty("@odata.type")]
        public string ODataType => "#microsoft.graph.deviceManagementConfigurationSimpleSettingInstance";

        [JsonProperty("simpleSettingValue")]
        public GraphDeviceSimpleStringSettingValue SimpleSettingValue { get; set; }
    }

    public class GraphDeviceSimpleIntegerSettingInstance : GraphDeviceSettingInstance
    {
        [JsonProperty("@odata.type")]
        public string ODataType => "#microsoft.graph.deviceManagementConfigurationSimpleSettingInstance";

        [JsonProperty("simpleSettingValue")]
        public GraphDeviceSimpleIntegerSettingValue SimpleSettingValue { get; set; }
    }

    public class GraphDeviceSimpleCollectionSettingInstance : GraphDeviceSettingInstance
    {
        /// <summary>
        /// Unlike the single-value classes, this one holds an array of values under
        /// "simpleSettingCollectionValue".
        /// </summary>
        [JsonProperty("@odata.type")]
        public string ODataType => "#microsoft.graph.deviceManagementConfigurationSimpleSettingCollectionInstance";

        [JsonProperty("simpleSettingCollectionValue")]
        public GraphDeviceSimpleSettingValue[] SimpleSettingValues { get; set; }
    }

    public class GraphDeviceGroupSettingInstance : GraphDeviceSettingInstance
    {
        [JsonProperty("@odata.type")]
        public string ODataType => "#microsoft.graph.deviceManagementConfigurationGroupSettingCollectionInstance";

        /// <summary>
        /// A List rather than an array, fully qualified because this file has no using for
        /// System.Collections.Generic.
        /// </summary>
        [JsonProperty("groupSettingCollectionValue")]
        public System.Collections.Generic.List<GraphDeviceGroupSettingValue> GroupSettingValue { get; set; }
    }
}
