using TalleRex.EnterpriseServer.Base.Azure;

namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// The Microsoft 365 (Defender for Office 365) security settings of an organization: the audit-log and quarantine
/// reports, Safe Links, spam filtering (the organization's own policies, used when it overrides the global one) and
/// the standard preset protection's targets and exclusions, each with the switch that the settings page saves.
/// </summary>
public class EsOrganizationMicrosoft365SecuritySettingsModel
{
    public bool SendUnifiedAuditLogReportEnabled { get; set; }
    public string SendUnifiedAuditLogReportEmailAddressToNotify { get; set; }
    public bool SendGlobalQuarantineReportEnabled { get; set; }
    public string SendGlobalQuarantineReportEmailAddressToNotify { get; set; }
    public bool SafeLinksEnabled { get; set; }
    public bool SpamFilteringEnabled { get; set; }
    public bool StandardProtectionEnabled { get; set; }
    public List<string> SafeLinksDomains { get; set; }
    public List<EsSafeLinksDoNotRewriteUrlsModel> SafeLinksDoNotRewriteUrls { get; set; }
    public bool SpamFilteringOverrideGlobalPolicy { get; set; }
    public Microsoft365SecurityAntiMalwarePolicy SpamFilteringAntiMalwarePolicy { get; set; }
    public Microsoft365SecurityAntiPhishPolicy SpamFilteringAntiPhishPolicy { get; set; }
    public Microsoft365SecurityAntiSpamPolicy SpamFilteringAntiSpamPolicy { get; set; }
    public List<string> StandardProtectionTargetedUsersToProtect { get; set; }
    public List<string> StandardProtectionTargetedDomainsToProtect { get; set; }
    public List<string> StandardProtectionExcludedSenders { get; set; }
    public List<string> StandardProtectionExcludedDomains { get; set; }
}
