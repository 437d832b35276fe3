/*
 * Models a Graph conditional access policy list response, in which the top-level object wraps the
 * policies in the OData "value" array. Each policy nests its conditions (applications, users,
 * guests or external tenants) and its grant controls as typed classes. Several members are typed
 * object or object[], so they accept any JSON shape: nested objects and arrays come back as
 * Newtonsoft JToken instances, and scalars come back as plain values.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    public class GraphConditionalAccessPolicy
    {
        [JsonProperty(PropertyName = "@odata.context")]
        public string OdataContext { get; set; }

        /// <summary>
        /// The collection arrives under the OData "value" key; Items is null if that key is missing
        /// and empty for [].
        /// </summary>
        [JsonProperty("value")]
        public GraphConditionalAccessPolicyItem[] Items { get; set; }
    }

    public class GraphConditionalAccessPolicyItem
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }
        /// <summary>
        /// Both timestamps stay as the strings sent, so no date parsing happens here and their
        /// format is whatever the response uses.
        /// </summary>
        [JsonProperty(PropertyName = "createdDateTime")]
        public string CreatedDateTime { get; set; }
        [JsonProperty(PropertyName = "modifiedDateTime")]
        public string ModifiedDateTime { get; set; }
        /// <summary>
        /// Raw state text, not mapped to an enum, so a new state value never breaks
        /// deserialization.
        /// </summary>
        [JsonProperty(PropertyName = "state")]
        public string State { get; set; }
        /// <summary>
        /// Typed object, so any JSON value (object, null or scalar) is accepted and kept untyped.
        /// </summary>
        [JsonProperty(PropertyName = "sessionControls")]
        public object SessionControls { get; set; }
        [JsonProperty(PropertyName = "conditions")]
        public GraphConditionalAccessPolicyConditions Conditions { get; set; }
        [JsonProperty(PropertyName = "grantControls")]
        public GraphConditionalAccessPolicyGrantControls GrantControls { get; set; }
    }

    public class GraphConditionalAccessPolicyConditions
    {
        [JsonProperty(PropertyName = "userRiskLevels")]
        public string[] UserRiskLevels { get; set; }
        [JsonProperty(PropertyName = "signInRiskLevels")]
        public string[] SignInRiskLevels { get; set; }
        [JsonProperty(PropertyName = "clientAppTypes")]
        public string[] ClientAppTypes { get; set; }
        /// <summary>
        /// Platforms and Locations are left untyped; code reading them must inspect the JToken
        /// itself.
        /// </summary>
        [JsonProperty(PropertyName = "platforms")]
        public object Platforms { get; set; }
        [JsonProperty(PropertyName = "locations")]
        public object Locations { get; set; }
        [JsonProperty(PropertyName = "applications")]
        public GraphConditionalAccessPolicyApplications Applications { get; set; }
        [JsonProperty(PropertyName = "users")]
        public GraphConditionalAccessPolicyUsers Users { get; set; }
    }

    public class GraphConditionalAccessPolicyApplications
    {
        [JsonProperty(PropertyName = "includeApplications")]
        public string[] IncludeApplications { get; set; }
        /// <summary>
        /// IncludeApplications is string[] while the exclude list and user actions are object[], so
        /// their elements need casting before use as text.
        /// </summary>
        [JsonProperty(PropertyName = "excludeApplications")]
        public object[] ExcludeApplications { get; set; }
        [JsonProperty(PropertyName = "includeUserActions")]
        public object[] IncludeUserActions { get; set; }
    }

    public class GraphConditionalAccessPolicyUsers
    {
        /// <summary>
        /// The include and exclude lists for users and groups are string[]; the group exclusions
        /// and both role lists are object[].
        /// </summary>
        [JsonProperty(PropertyName = "includeUsers")]
        public string[] IncludeUsers { get; set; }
        [JsonProperty(PropertyName = "excludeUsers")]
        public string[] ExcludeUsers { get; set; }
        [JsonProperty(PropertyName = "includeGroups")]
        public string[] IncludeGroups { get; set; }
        [JsonProperty(PropertyName = "excludeGroups")]
        public object[] ExcludeGroups { get; set; }
        [JsonProperty(PropertyName = "includeRoles")]
        public object[] IncludeRoles { get; set; }
        [JsonProperty(PropertyName = "excludeRoles")]
        public object[] ExcludeRoles { get; set; }
        /// <summary>
        /// A nested typed object, null when the policy sends no guest or external user condition.
        /// </summary>
        [JsonProperty(PropertyName = "excludeGuestsOrExternalUsers")]
        public GraphConditionalAccessPolicyGuestsOrExternalUsers ExcludeGuestsOrExternalUsers { get; set; }
    }

    public class GraphConditionalAccessPolicyGrantControls
    {
        /// <summary>
        /// Kept as raw text; this code does not interpret how it combines BuiltInControls.
        /// </summary>
        [JsonProperty(PropertyName = "operator")]
        public string Operator { get; set; }
        [JsonProperty(PropertyName = "builtInControls")]
        public string[] BuiltInControls { get; set; }
        [JsonProperty(PropertyName = "customAuthenticationFactors")]
        public object[] CustomAuthenticationFactors { get; set; }
        [JsonProperty(PropertyName = "termsOfUse")]
        public object[] TermsOfUse { get; set; }
    }

    public class GraphConditionalAccessPolicyGuestsOrExternalUsers
    {
        /// <summary>
        /// A single string, not an array, so any multiple values arrive together in one text value
        /// as sent.
        /// </summary>
        [JsonProperty(PropertyName = "guestOrExternalUserTypes")]
        public string GuestOrExternalUserTypes { get; set; }
        [JsonProperty(PropertyName = "externalTenants")]
        public GraphConditionalAccessPolicyExternalTenants ExternalTenants { get; set; }
    }

    public class GraphConditionalAccessPolicyExternalTenants
    {
        /// <summary>
        /// The OData type name is read as a plain string, so it does not pick a derived class
        /// during deserialization.
        /// </summary>
        [JsonProperty(PropertyName = "@odata.type")]
        public string OdataType { get; set; }
        [JsonProperty(PropertyName = "membershipKind")]
        public string MembershipKind { get; set; }
    }
}
