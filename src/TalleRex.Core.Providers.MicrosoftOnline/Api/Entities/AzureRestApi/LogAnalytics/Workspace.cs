/*
 * Newtonsoft.Json models for a Log Analytics workspace resource, its nested properties and SKU,
 * and its pair of shared keys. Provisioning state and SKU name are read and written as enum member
 * names via StringEnumConverter, so an unrecognised string makes deserialization fail.
 */
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.LogAnalytics
{
    public class Workspace
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("location")]
        public string LocationName { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }


        [JsonProperty("properties")]
        public WorkspaceProperties Properties { get; set; }

        /// <summary>
        /// Derived from Id and not serialized. Splitting an id such as
        /// /subscriptions/s1/resourceGroups/rg1/providers/Microsoft.OperationalInsights/workspaces/w1
        /// on '/' gives an empty first element, so index 4 is rg1. A null Id returns null, but an
        /// Id with fewer than five segments throws IndexOutOfRangeException.
        /// </summary>
        [JsonIgnore]
        public string ResourceGroup
        {
            get
            {
                return Id?.Split('/')[4];
            }
        }
    }

    public class WorkspaceProperties
    {
        [JsonProperty("source")]
        public string Source { get; set; }

        [JsonProperty("customerId")]
        public string CustomerId { get; set; }

        [JsonProperty("portalUrl")]
        public string PortalUrl { get; set; }

        [JsonProperty("provisioningState")]
        [JsonConverter(typeof(StringEnumConverter))]
        public EntityStatus ProvisioningState { get; set; }

        [JsonProperty("sku")]
        public WorkspaceSku Sku { get; set; }

        [JsonProperty("retentionInDays")]
        public int RetentionInDays { get; set; }
    }

    public class WorkspaceSku
    {
        [JsonProperty("name")]
        [JsonConverter(typeof(StringEnumConverter))]
        public SkuNameEnum Name { get; set; }
    }

    public class WorkspaceSharedKeys
    {
        [JsonProperty("primarySharedKey")]
        public string PrimarySharedKey { get; set; }

        [JsonProperty("secondarySharedKey")]
        public string SecondarySharedKey { get; set; }
    }
}
