using System.Collections.Generic;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The tenant's user settings: app registration, admin portal access, LinkedIn integration and
/// the external collaboration (B2B) policy and invitation rights.
/// </summary>
public class UserSettingsModel
{
    public bool UsersCanRegisterApps { get; set; }
    public bool RestrictNonAdminUsers { get; set; }
    public UserSettingsEnableLinkedInAppFamilyEnum EnableLinkedInAppFamily { get; set; }
    public UserAdInfoModel LinkedInSelectedGroup { get; set; }
    public bool B2BPolicyIsAllowList { get; set; }
    public bool B2BPolicyHasListEntries { get; set; }
    public List<string> B2BPolicyTargetedDomains { get; set; } = new();
    public bool B2BPolicyOtpEnabled { get; set; }
    public bool B2BPropertiesAdminsAndUsersCanInvite { get; set; }
    public bool B2BPropertiesMembersCanInvite { get; set; }
    public bool B2BPropertiesGuestsCanInvite { get; set; }
}
