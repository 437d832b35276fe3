using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    /// <summary>
    /// One settings catalog definition as Graph returns it (deviceManagementConfigurationSettingDefinition
    /// and its choice / simple / collection kinds, told apart by OdataType).
    /// </summary>
    public class GraphDeviceConfigurationSettingDefinition
    {
        [JsonProperty("@odata.type")]
        public string OdataType { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("applicability")]
        public SettingApplicability Applicability { get; set; }

        [JsonProperty("baseUri")]
        public string BaseUri { get; set; }

        [JsonProperty("offsetUri")]
        public string OffsetUri { get; set; }

        [JsonProperty("categoryId")]
        public string CategoryId { get; set; }

        [JsonProperty("rootDefinitionId")]
        public string RootDefinitionId { get; set; }

        [JsonProperty("uxBehavior")]
        public string UxBehavior { get; set; }

        [JsonProperty("visibility")]
        public string Visibility { get; set; }

        [JsonProperty("defaultValue")]
        public SettingValue DefaultValue { get; set; }

        [JsonProperty("valueDefinition")]
        public ValueDefinitionType ValueDefinition { get; set; }

        [JsonProperty("dependedOnBy")]
        public DependedOnByItem[] DependedOnBy { get; set; }

        [JsonProperty("dependentOn")]
        public DependentOnItem[] DependentOn { get; set; }

        [JsonProperty("options")]
        public Option[] Options { get; set; }

        public class SettingApplicability
        {
            [JsonProperty("description")]
            public string Description { get; set; }

            [JsonProperty("deviceMode")]
            public string DeviceMode { get; set; }

            [JsonProperty("platform")]
            public string Platform { get; set; }

            [JsonProperty("technologies")]
            public string Technologies { get; set; }
        }

        public class SettingValue
        {
            [JsonProperty("@odata.type")]
            public string OdataType { get; set; }

            [JsonProperty("value")]
            public string Value { get; set; }
        }

        public class ValueDefinitionType
        {
            [JsonProperty("@odata.type")]
            public string OdataType { get; set; }
        }

        public class DependedOnByItem
        {
            [JsonProperty("dependedOnBy")]
            public string DependedOnBy { get; set; }

            [JsonProperty("required")]
            public bool Required { get; set; }
        }

        public class DependentOnItem
        {
            [JsonProperty("dependentOn")]
            public string DependentOn { get; set; }

            [JsonProperty("parentSettingId")]
            public string ParentSettingId { get; set; }
        }

        public class Option
        {
            [JsonProperty("itemId")]
            public string ItemId { get; set; }

            [JsonProperty("name")]
            public string Name { get; set; }

            [JsonProperty("displayName")]
            public string DisplayName { get; set; }

            [JsonProperty("description")]
            public string Description { get; set; }

            [JsonProperty("optionValue")]
            public SettingValue OptionValue { get; set; }

            [JsonProperty("dependedOnBy")]
            public DependedOnByItem[] DependedOnBy { get; set; }

            [JsonProperty("dependentOn")]
            public DependentOnItem[] DependentOn { get; set; }
        }
    }
}
