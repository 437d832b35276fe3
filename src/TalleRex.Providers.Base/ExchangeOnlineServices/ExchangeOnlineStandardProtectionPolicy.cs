namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// The Standard preset security policy: its EOP and Defender (ATP) rules with their recipient conditions, and the impersonation settings of its anti-phishing policy.
/// </summary>
public class ExchangeOnlineStandardProtectionPolicy
{
    public bool EOPRuleExists { get; set; }
    public string EOPRuleIdentity { get; set; }
    public bool EOPRuleEnabled { get; set; }
    public string[] EOPSentTo { get; set; }
    public string[] EOPSentToMemberOf { get; set; }
    public string[] EOPRecipientDomainIs { get; set; }
    public string[] EOPExceptIfSentTo { get; set; }
    public string[] EOPExceptIfSentToMemberOf { get; set; }
    public string[] EOPExceptIfRecipientDomainIs { get; set; }
    public bool ATPRuleExists { get; set; }
    public string ATPRuleIdentity { get; set; }
    public bool ATPRuleEnabled { get; set; }
    public string[] ATPSentTo { get; set; }
    public string[] ATPSentToMemberOf { get; set; }
    public string[] ATPRecipientDomainIs { get; set; }
    public string[] ATPExceptIfSentTo { get; set; }
    public string[] ATPExceptIfSentToMemberOf { get; set; }
    public string[] ATPExceptIfRecipientDomainIs { get; set; }
    public bool AntiPhishPolicyExists { get; set; }
    public string AntiPhishPolicyIdentity { get; set; }
    public string[] TargetedUsersToProtect { get; set; }
    public string[] TargetedDomainsToProtect { get; set; }
    public string[] ExcludedSenders { get; set; }
    public string[] ExcludedDomains { get; set; }
}
