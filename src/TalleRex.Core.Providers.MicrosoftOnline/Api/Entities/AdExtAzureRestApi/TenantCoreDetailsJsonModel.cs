/*
 * Holds Newtonsoft.Json models for tenant-level settings exchanged as JSON: external-collaboration
 * and policy settings, general directory properties, enterprise state roaming, sign-in branding
 * and MDM application entries. Each class is a plain property bag. Its members are bound to JSON
 * keys only by their JsonProperty attributes, so C# names can change freely, but the attribute
 * strings must match the service's keys exactly. No class here holds logic, and the classes
 * connect only through typed properties and arrays. When a key is absent from the payload,
 * deserialization leaves the property at its type default: false, 0, null or the default Guid.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AdExtAzureRestApi
{
    /// <summary>
    /// Carries four external-collaboration flags whose JSON keys reappear unchanged in
    /// DirectoriesPropertiesJsonModel, so the same payload can populate either class. Renaming a
    /// key in one attribute and not the other makes the two diverge silently.
    /// </summary>
    public class B2BDirectoryPropertiesJsonModel
    {
        [JsonProperty("usersCanAddExternalUsers")]
        public bool UsersCanAddExternalUsers { get; set; }

        [JsonProperty("limitedAccessCanAddExternalUsers")]
        public bool LimitedAccessCanAddExternalUsers { get; set; }

        [JsonProperty("restrictDirectoryAccess")]
        public bool RestrictDirectoryAccess { get; set; }

        [JsonProperty("allowInvitations")]
        public bool AllowInvitations { get; set; }
    }

    /// <summary>
    /// Array members stay null, not empty, when the payload omits them, so readers must null-check
    /// TargetedDomains and both tenant-id lists before iterating.
    /// </summary>
    public class B2BPolicyJsonModel
    {
        [JsonProperty("targetedDomains")]
        public string[] TargetedDomains { get; set; }

        [JsonProperty("hasListEntries")]
        public bool HasListEntries { get; set; }

        [JsonProperty("isAllowlist")]
        public bool IsAllowlist { get; set; }

        [JsonProperty("otpEnabled")]
        public bool OtpEnabled { get; set; }

        [JsonProperty("adminConsentedForUsersIntoTenantIds")]
        public string[] AdminConsentedForUsersIntoTenantIds { get; set; }

        /// <summary>
        /// The C# spelling differs from the JSON key's casing. Only the attribute string binds the
        /// value, so this property name can change without affecting the wire format.
        /// </summary>
        [JsonProperty("noAADConsentForUsersFromTenantsIds")]
        public string[] NoAadConsentForUsersFromTenantsIds { get; set; }
    }

    /// <summary>
    /// Flat model of general directory properties. Four portal features each use the same set of
    /// four members: a show flag, a feature value string, a group id and a group name. A new
    /// feature of this shape needs all four keys added.
    /// </summary>
    public class DirectoriesPropertiesJsonModel
    {
        /// <summary>
        /// Bound as a Guid, so a malformed id string makes deserialization throw instead of
        /// yielding a value.
        /// </summary>
        [JsonProperty("objectId")]
        public Guid ObjectId { get; set; }

        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        [JsonProperty("usersCanRegisterApps")]
        public bool UsersCanRegisterApps { get; set; }


        [JsonProperty("isAnyAccessPanelPreviewFeaturesAvailable")]
        public bool IsAnyAccessPanelPreviewFeaturesAvailable { get; set; }

        [JsonProperty("showMyGroupsFeature")]
        public bool ShowMyGroupsFeature { get; set; }

        [JsonProperty("myGroupsFeatureValue")]
        public string MyGroupsFeatureValue { get; set; }

        [JsonProperty("myGroupsGroupId")]
        public string MyGroupsGroupId { get; set; }

        [JsonProperty("myGroupsGroupName")]
        public string MyGroupsGroupName { get; set; }

        [JsonProperty("showMyAppsFeature")]
        public bool ShowMyAppsFeature { get; set; }

        [JsonProperty("myAppsFeatureValue")]
        public string MyAppsFeatureValue { get; set; }

        [JsonProperty("myAppsGroupId")]
        public string MyAppsGroupId { get; set; }

        [JsonProperty("myAppsGroupName")]
        public string MyAppsGroupName { get; set; }

        [JsonProperty("showUserActivityReportsFeature")]
        public bool ShowUserActivityReportsFeature { get; set; }

        [JsonProperty("userActivityReportsFeatureValue")]
        public string UserActivityReportsFeatureValue { get; set; }

        [JsonProperty("userActivityReportsGroupId")]
        public string UserActivityReportsGroupId { get; set; }

        [JsonProperty("userActivityReportsGroupName")]
        public string UserActivityReportsGroupName { get; set; }

        [JsonProperty("showRegisteredAuthMethodFeature")]
        public bool ShowRegisteredAuthMethodFeature { get; set; }

        [JsonProperty("registeredAuthMethodFeatureValue")]
        public string RegisteredAuthMethodFeatureValue { get; set; }

        [JsonProperty("registeredAuthMethodGroupId")]
        public string RegisteredAuthMethodGroupId { get; set; }

        [JsonProperty("registeredAuthMethodGroupName")]
        public string RegisteredAuthMethodGroupName { get; set; }

        /// <summary>
        /// This flag and the next two, together with AllowInvitations, duplicate
        /// B2BDirectoryPropertiesJsonModel key for key.
        /// </summary>
        [JsonProperty("usersCanAddExternalUsers")]
        public bool UsersCanAddExternalUsers { get; set; }


        [JsonProperty("limitedAccessCanAddExternalUsers")]
        public bool LimitedAccessCanAddExternalUsers { get; set; }

        [JsonProperty("restrictDirectoryAccess")]
        public bool RestrictDirectoryAccess { get; set; }

        [JsonProperty("groupsInAccessPanelEnabled")]
        public bool GroupsInAccessPanelEnabled { get; set; }

        [JsonProperty("selfServiceGroupManagementEnabled")]
        public bool SelfServiceGroupManagementEnabled { get; set; }

        [JsonProperty("securityGroupsEnabled")]
        public bool SecurityGroupsEnabled { get; set; }

        /// <summary>
        /// Typed as string while the neighbouring Enabled flags are bool, so this setting is kept
        /// as text and is not interpreted here; the same holds for UsersCanManageOfficeGroups.
        /// </summary>
        [JsonProperty("usersCanManageSecurityGroups")]
        public string UsersCanManageSecurityGroups { get; set; }

        [JsonProperty("office365GroupsEnabled")]
        public bool Office365GroupsEnabled { get; set; }

        [JsonProperty("usersCanManageOfficeGroups")]
        public string UsersCanManageOfficeGroups { get; set; }

        [JsonProperty("allUsersGroupEnabled")]
        public bool AllUsersGroupEnabled { get; set; }

        [JsonProperty("scopingGroupIdForManagingSecurityGroups")]
        public string ScopingGroupIdForManagingSecurityGroups { get; set; }

        [JsonProperty("scopingGroupIdForManagingOfficeGroups")]
        public string ScopingGroupIdForManagingOfficeGroups { get; set; }

        [JsonProperty("scopingGroupNameForManagingSecurityGroups")]
        public string ScopingGroupNameForManagingSecurityGroups { get; set; }

        [JsonProperty("scopingGroupNameForManagingOfficeGroups")]
        public string ScopingGroupNameForManagingOfficeGroups { get; set; }

        [JsonProperty("objectIdForAllUserGroup")]
        public string ObjectIdForAllUserGroup { get; set; }

        [JsonProperty("allowInvitations")]
        public bool AllowInvitations { get; set; }

        [JsonProperty("isB2CTenant")]
        public bool IsB2CTenant { get; set; }

        [JsonProperty("restrictNonAdminUsers")]
        public bool RestrictNonAdminUsers { get; set; }

        /// <summary>
        /// An int rather than a bool, so the raw numeric setting passes through without being
        /// mapped to names.
        /// </summary>
        [JsonProperty("enableLinkedInAppFamily")]
        public int EnableLinkedInAppFamily { get; set; }

        [JsonProperty("linkedInSelectedGroupObjectId")]
        public string LinkedInSelectedGroupObjectId { get; set; }

        [JsonProperty("linkedInSelectedGroupDisplayName")]
        public string LinkedInSelectedGroupDisplayName { get; set; }
    }

    /// <summary>
    /// Roaming configuration with the sync setting kept as a raw int and an array of selected
    /// users, which is null when the payload has none.
    /// </summary>
    public class EnterpriseStateRoamingJsonModel
    {
        [JsonProperty("syncSetting")]
        public int SyncSetting { get; set; }

        [JsonProperty("isAdminConfigurable")]
        public bool IsAdminConfigurable { get; set; }

        [JsonProperty("isRoamingSettingChanged")]
        public bool IsRoamingSettingChanged { get; set; }

        [JsonProperty("syncSelectedUsers")]
        public EnterpriseStateRoamingModelSyncSelectedUser[] SyncSelectedUsers { get; set; }
    }
    public class EnterpriseStateRoamingModelSyncSelectedUser
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        /// <summary>
        /// Raw numeric kind of the entry; no enum maps it here.
        /// </summary>
        [JsonProperty("type")]
        public int Type { get; set; }

        [JsonProperty("hasThumbnail")]
        public bool HasThumbnail { get; set; }

        [JsonProperty("imageUrl")]
        public string ImageUrl { get; set; }
    }


    /// <summary>
    /// Locale is the only nullable scalar in this file, so a JSON null or missing locale yields
    /// null. A JSON null sent for any of the plain bool members below would instead make Newtonsoft
    /// throw during deserialization.
    /// </summary>
    public class LoginTenantBrandingsJsonModel
    {
        [JsonProperty("locale")]
        public int? Locale { get; set; }

        [JsonProperty("signInUserIdLabel")]
        public string SignInUserIdLabel { get; set; }

        [JsonProperty("signInPageText")]
        public string SignInPageText { get; set; }

        [JsonProperty("signInPageTextHeading")]
        public string SignInPageTextHeading { get; set; }

        [JsonProperty("signInBackColor")]
        public string SignInBackColor { get; set; }

        [JsonProperty("bannerLogoUrl")]
        public string BannerLogoUrl { get; set; }

        [JsonProperty("squareLogoDarkUrl")]
        public string SquareLogoDarkUrl { get; set; }

        [JsonProperty("tileLogoUrl")]
        public string TileLogoUrl { get; set; }

        [JsonProperty("illustrationUrl")]
        public string IllustrationUrl { get; set; }

        [JsonProperty("hideKeepMeSignedIn")]
        public bool HideKeepMeSignedIn { get; set; }

        [JsonProperty("postSignoutUrl")]
        public string PostSignoutUrl { get; set; }

        [JsonProperty("postSignoutUrlText")]
        public string PostSignoutUrlText { get; set; }

        [JsonProperty("localeDisplayName")]
        public string LocaleDisplayName { get; set; }

        [JsonProperty("isIllustrationImageUpdated")]
        public bool IsIllustrationImageUpdated { get; set; }

        [JsonProperty("isBannerLogoUpdated")]
        public bool IsBannerLogoUpdated { get; set; }

        [JsonProperty("isTileLogoUpdated")]
        public bool IsTileLogoUpdated { get; set; }

        [JsonProperty("isSquareDarkLogoUpdated")]
        public bool IsSquareDarkLogoUpdated { get; set; }

        [JsonProperty("isConfigured")]
        public bool IsConfigured { get; set; }
    }


    /// <summary>
    /// Minimal application entry holding only identifiers and the display name.
    /// </summary>
    public class MdmApplicationJsonModel
    {
        [JsonProperty("objectId")]
        public string ObjectId { get; set; }

        [JsonProperty("appId")]
        public string AppId { get; set; }

        [JsonProperty("appDisplayName")]
        public string AppDisplayName { get; set; }
    }


    /// <summary>
    /// Repeats the three keys of MdmApplicationJsonModel without inheriting from it, so a key
    /// change in one must be mirrored by hand. It adds category, location, two app data members and
    /// the MDM and MAM targeting values.
    /// </summary>
    public class MdmApplicationJsonModelExtended
    {
        [JsonProperty("objectId")]
        public string ObjectId { get; set; }

        [JsonProperty("appId")]
        public string AppId { get; set; }

        [JsonProperty("appDisplayName")]
        public string AppDisplayName { get; set; }

        [JsonProperty("appCategory")]
        public string AppCategory { get; set; }

        /// <summary>
        /// Typed as object, so it receives whatever JSON shape the payload holds, and callers must
        /// check its runtime type before use.
        /// </summary>
        [JsonProperty("logoUrl")]
        public object LogoUrl { get; set; }

        [JsonProperty("isOnPrem")]
        public bool IsOnPrem { get; set; }

        [JsonProperty("appData")]
        public MdmApplicationJsonModelAppData AppData { get; set; }

        [JsonProperty("originalAppData")]
        public MdmApplicationJsonModelAppData OriginalAppData { get; set; }

        /// <summary>
        /// MdmAppliesTo and MamAppliesTo are raw ints, each paired with a group array below that is
        /// null when absent.
        /// </summary>
        [JsonProperty("mdmAppliesTo")]
        public int MdmAppliesTo { get; set; }

        [JsonProperty("mamAppliesTo")]
        public int MamAppliesTo { get; set; }

        [JsonProperty("mdmAppliesToGroups")]
        public MdmApplicationJsonModelGroups[] MdmAppliesToGroups { get; set; }

        [JsonProperty("mamAppliesToGroups")]
        public MdmApplicationJsonModelGroups[] MamAppliesToGroups { get; set; }
    }
}
