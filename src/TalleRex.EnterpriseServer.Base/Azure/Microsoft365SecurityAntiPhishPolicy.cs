namespace TalleRex.EnterpriseServer.Base.Azure;

/// <summary>
/// Anti-phishing policy of Exchange Online as the services hold it: the threshold and actions by
/// number, quarantine tags by name, and the protected and excluded lists.
/// </summary>
public class Microsoft365SecurityAntiPhishPolicy
{
    public int PhishThresholdLevel { get; set; }
    public int AuthenticationFailAction { get; set; }
    public int DmarcQuarantineAction { get; set; }
    public int DmarcRejectAction { get; set; }
    public int ImpersonationProtectionState { get; set; }
    public int MailboxIntelligenceProtectionAction { get; set; }
    public int TargetedDomainProtectionAction { get; set; }
    public int TargetedUserProtectionAction { get; set; }
    public string MailboxIntelligenceQuarantineTag { get; set; }
    public string SpoofQuarantineTag { get; set; }
    public string TargetedDomainQuarantineTag { get; set; }
    public string TargetedUserQuarantineTag { get; set; }
    public bool EnableFirstContactSafetyTips { get; set; }
    public bool EnableMailboxIntelligence { get; set; }
    public bool EnableMailboxIntelligenceProtection { get; set; }
    public bool EnableOrganizationDomainsProtection { get; set; }
    public bool EnableSimilarDomainsSafetyTips { get; set; }
    public bool EnableSimilarUsersSafetyTips { get; set; }
    public bool EnableSpoofIntelligence { get; set; }
    public bool EnableTargetedDomainsProtection { get; set; }
    public bool EnableTargetedUserProtection { get; set; }
    public bool EnableUnauthenticatedSender { get; set; }
    public bool EnableUnusualCharactersSafetyTips { get; set; }
    public bool EnableViaTag { get; set; }
    public bool HonorDmarcPolicy { get; set; }
    public string[] ExcludedDomains { get; set; }
    public string[] ExcludedSenders { get; set; }
    public string[] TargetedDomainsToProtect { get; set; }
    public string[] TargetedUsersToProtect { get; set; }
    public string[] MailboxIntelligenceProtectionActionRecipients { get; set; }
    public string[] TargetedDomainActionRecipients { get; set; }
    public string[] TargetedUserActionRecipients { get; set; }
    public string MailboxIntelligenceProtectionActionTargetRecipientOperator { get; set; }
    public string SpoofQuarantineTargetRecipientOperator { get; set; }
    public string TargetedDomainActionTargetRecipientOperator { get; set; }
    public string TargetedDomainActionTargetRecipients { get; set; }
    public string TargetedUserActionTargetRecipientOperator { get; set; }
    public string TargetedUserActionTargetRecipients { get; set; }
}
