using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;

/// <summary>
/// Microsoft 365 security settings of one organization: audit-log and quarantine reports, Safe
/// Links, spam filtering (with the organization's own policies when it overrides the global one)
/// and the standard preset protection policy. AppPermissionsReadOnly comes from the
/// organization's Office 365 settings and is not saved.
/// </summary>
public class Microsoft365SecuritySettingsUi
{
    public bool AppPermissionsReadOnly { get; set; }

    public bool SendUnifiedAuditLogReportEnabled { get; set; }
    public string? SendUnifiedAuditLogReportEmailAddressToNotify { get; set; }

    public bool SendGlobalQuarantineReportEnabled { get; set; }
    public string? SendGlobalQuarantineReportEmailAddressToNotify { get; set; }

    public bool SafeLinksEnabled { get; set; }
    public List<string> SafeLinksDomains { get; set; } = new();
    public List<Microsoft365SecuritySafeLinksUrlsUi> SafeLinksDoNotRewriteUrls { get; set; } = new();

    public bool SpamFilteringEnabled { get; set; }
    public bool SpamFilteringOverrideGlobalPolicy { get; set; }
    public Microsoft365SecurityAntiMalwarePolicyUi? SpamFilteringAntiMalwarePolicy { get; set; }
    public Microsoft365SecurityAntiPhishPolicyUi? SpamFilteringAntiPhishPolicy { get; set; }
    public Microsoft365SecurityAntiSpamPolicyUi? SpamFilteringAntiSpamPolicy { get; set; }

    public bool StandardProtectionEnabled { get; set; }
    public List<string> StandardProtectionTargetedUsersToProtect { get; set; } = new();
    public List<string> StandardProtectionTargetedDomainsToProtect { get; set; } = new();
    public List<string> StandardProtectionExcludedSenders { get; set; } = new();
    public List<string> StandardProtectionExcludedDomains { get; set; } = new();
}
