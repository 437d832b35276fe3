namespace TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;

/// <summary>
/// The tenant-wide SharePoint settings as Microsoft Graph returns them
/// (GET /admin/sharepoint/settings): how content may be shared outside the organization and with
/// which domains, and the defaults of new sites.
/// </summary>
public class SharePointTenantSettingsModel
{
    /// <summary>"disabled", "externalUserSharingOnly", "externalUserAndGuestSharing" or "existingExternalUserSharingOnly".</summary>
    public string SharingCapability { get; set; }
    /// <summary>"none", "allowList" or "blockList".</summary>
    public string SharingDomainRestrictionMode { get; set; }
    public string[] SharingAllowedDomainList { get; set; }
    public string[] SharingBlockedDomainList { get; set; }
    public bool? IsResharingByExternalUsersEnabled { get; set; }
    public bool? IsSiteCreationEnabled { get; set; }
    public string TenantDefaultTimezone { get; set; }
    public long? PersonalSiteDefaultStorageLimitInMB { get; set; }
}
