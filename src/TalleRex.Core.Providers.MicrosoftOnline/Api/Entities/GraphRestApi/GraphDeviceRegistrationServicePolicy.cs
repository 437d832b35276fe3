using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    /// <summary>
    /// policies/deviceRegistrationPolicy: who may join devices to Entra ID or register them, the device
    /// quota per user and whether MFA is needed ("notRequired", "required").
    /// </summary>
    public class GraphDeviceRegistrationServicePolicy
    {
        [JsonProperty("id")]
        public string? Id { get; set; }
        [JsonProperty("displayName")]
        public string? DisplayName { get; set; }
        [JsonProperty("description")]
        public string? Description { get; set; }
        [JsonProperty("userDeviceQuota")]
        public int UserDeviceQuota { get; set; }
        [JsonProperty("multiFactorAuthConfiguration")]
        public string? MultiFactorAuthConfiguration { get; set; }
        [JsonProperty("azureADJoin")]
        public GraphAzureAdJoinPolicy? AzureAdJoin { get; set; }
        [JsonProperty("azureADRegistration")]
        public GraphAzureAdRegistrationPolicy? AzureAdRegistration { get; set; }
    }

    public class GraphAzureAdJoinPolicy
    {
        [JsonProperty("isAdminConfigurable")]
        public bool? IsAdminConfigurable { get; set; }
        [JsonProperty("allowedToJoin")]
        public GraphDeviceRegistrationMembership? AllowedToJoin { get; set; }
    }

    public class GraphAzureAdRegistrationPolicy
    {
        [JsonProperty("isAdminConfigurable")]
        public bool? IsAdminConfigurable { get; set; }
        [JsonProperty("allowedToRegister")]
        public GraphDeviceRegistrationMembership? AllowedToRegister { get; set; }
    }

    /// <summary>
    /// Its @odata.type is one of <see cref="Constants.DeviceRegistrationServicePolicyConstants.DeviceRegistrationMembershipOdataType"/>;
    /// users and groups are set for the enumerated (selected) kind only.
    /// </summary>
    public class GraphDeviceRegistrationMembership
    {
        [JsonProperty("@odata.type")]
        public string? OdataType { get; set; }
        [JsonProperty("users")]
        public Guid[]? Users { get; set; }
        [JsonProperty("groups")]
        public Guid[]? Groups { get; set; }
    }
}
