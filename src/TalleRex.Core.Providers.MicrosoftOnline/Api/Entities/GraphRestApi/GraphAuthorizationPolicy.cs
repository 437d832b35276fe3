/*
 * Defines the JSON shape of one tenant authorization policy as returned by the Graph REST API, so
 * Newtonsoft can read a single policy object into GraphAuthorizationPolicy with its nested default
 * user role permissions. Every property pins its wire name with JsonProperty, so renaming a C#
 * property leaves the JSON name unchanged.
 */
using Newtonsoft.Json;
using System;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{
    public class GraphAuthorizationPolicy
    {
        [JsonProperty(PropertyName = "@odata.context")]
        public string OdataContext { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// Kept as the raw text from the response; nothing here checks it against a fixed set of
        /// values.
        /// </summary>
        [JsonProperty(PropertyName = "allowInvitesFrom")]
        public string AllowInvitesFrom { get; set; }

        /// <summary>
        /// Non-nullable bool: an absent field leaves false, while an explicit JSON null makes
        /// deserialization fail.
        /// </summary>
        [JsonProperty(PropertyName = "allowedToSignUpEmailBasedSubscriptions")]
        public bool AllowedToSignUpEmailBasedSubscriptions { get; set; }

        [JsonProperty(PropertyName = "allowedToUseSSPR")]
        public bool AllowedToUseSspr { get; set; }

        [JsonProperty(PropertyName = "allowEmailVerifiedUsersToJoinOrganization")]
        public bool AllowEmailVerifiedUsersToJoinOrganization { get; set; }

        /// <summary>
        /// Nullable, so an absent field or a JSON null stays null and can be told apart from an
        /// explicit false.
        /// </summary>
        [JsonProperty(PropertyName = "blockMsolPowerShell")]
        public bool? BlockMsolPowerShell { get; set; }

        [JsonProperty(PropertyName = "displayName")]
        public string DisplayName { get; set; }

        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }

        /// <summary>
        /// Parsed from a JSON string into a Guid; a string that is not a valid GUID makes
        /// deserialization fail.
        /// </summary>
        [JsonProperty(PropertyName = "guestUserRoleId")]
        public Guid GuestUserRoleId { get; set; }

        [JsonProperty(PropertyName = "defaultUserRolePermissions")]
        public GraphAuthorizationPolicyDefaultUserRolePermissions DefaultUserRolePermissions { get; set; }
    }

    public class GraphAuthorizationPolicyDefaultUserRolePermissions
    {
        [JsonProperty(PropertyName = "allowedToCreateApps")]
        public bool AllowedToCreateApps { get; set; }

        [JsonProperty(PropertyName = "allowedToCreateSecurityGroups")]
        public bool AllowedToCreateSecurityGroups { get; set; }

        [JsonProperty(PropertyName = "allowedToReadBitlockerKeysForOwnedDevice")]
        public bool AllowedToReadBitlockerKeysForOwnedDevice { get; set; }

        [JsonProperty(PropertyName = "allowedToReadOtherUsers")]
        public bool AllowedToReadOtherUsers { get; set; }

        [JsonProperty(PropertyName = "allowedToCreateTenants")]
        public bool AllowedToCreateTenants { get; set; }

        /// <summary>
        /// Null when the field is absent and an empty array when the response sends [].
        /// </summary>
        [JsonProperty(PropertyName = "permissionGrantPoliciesAssigned")]
        public string[] PermissionGrantPoliciesAssigned { get; set; }
    }
}
