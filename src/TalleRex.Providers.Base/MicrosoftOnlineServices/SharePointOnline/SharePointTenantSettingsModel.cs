using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;

/// <summary>
/// The tenant-wide SharePoint settings (Graph admin/sharepoint/settings).
/// </summary>
public class SharePointTenantSettingsModel
{
    [JsonProperty("sharingCapability")]
    public string SharingCapability { get; set; }

    [JsonProperty("sharingDomainRestrictionMode")]
    public string SharingDomainRestrictionMode { get; set; }

    [JsonProperty("sharingAllowedDomainList")]
    public string[] SharingAllowedDomainList { get; set; }

    [JsonProperty("sharingBlockedDomainList")]
    public string[] SharingBlockedDomainList { get; set; }

    [JsonProperty("isResharingByExternalUsersEnabled")]
    public bool? IsResharingByExternalUsersEnabled { get; set; }

    [JsonProperty("isSiteCreationEnabled")]
    public bool? IsSiteCreationEnabled { get; set; }

    [JsonProperty("isLegacyAuthProtocolsEnabled")]
    public bool? IsLegacyAuthProtocolsEnabled { get; set; }

    [JsonProperty("isUnmanagedSyncAppForTenantRestricted")]
    public bool? IsUnmanagedSyncAppForTenantRestricted { get; set; }

    [JsonProperty("deletedUserPersonalSiteRetentionPeriodInDays")]
    public int? DeletedUserPersonalSiteRetentionPeriodInDays { get; set; }

    [JsonProperty("personalSiteDefaultStorageLimitInMB")]
    public long? PersonalSiteDefaultStorageLimitInMB { get; set; }

    [JsonProperty("siteCreationDefaultStorageLimitInMB")]
    public long? SiteCreationDefaultStorageLimitInMB { get; set; }

    [JsonProperty("tenantDefaultTimezone")]
    public string TenantDefaultTimezone { get; set; }
}
