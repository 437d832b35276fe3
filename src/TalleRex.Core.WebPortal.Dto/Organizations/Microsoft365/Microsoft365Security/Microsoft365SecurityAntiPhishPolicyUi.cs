namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;

/// <summary>
/// Anti-phishing policy of Exchange Online. The global policy stores the actions and the threshold
/// by number and the quarantine tags by name; the services hold the tags as strings. The recipient
/// and protection lists are given only at the organization level.
/// </summary>
public class Microsoft365SecurityAntiPhishPolicyUi
{
    public string? Name { get; set; }
    public string? Identity { get; set; }
    public string? ExchangeObjectId { get; set; }

    public Microsoft365SecurityAntiPhishThresholdLevelUi PhishThresholdLevel { get; set; } = Microsoft365SecurityAntiPhishThresholdLevelUi.Aggressive;
    public Microsoft365SecurityAntiPhishAuthenticationFailActionUi AuthenticationFailAction { get; set; } = Microsoft365SecurityAntiPhishAuthenticationFailActionUi.MoveToJmf;
    public Microsoft365SecurityAntiPhishDmarcQuarantineActionUi DmarcQuarantineAction { get; set; } = Microsoft365SecurityAntiPhishDmarcQuarantineActionUi.Quarantine;
    public Microsoft365SecurityAntiPhishDmarcRejectActionUi DmarcRejectAction { get; set; } = Microsoft365SecurityAntiPhishDmarcRejectActionUi.Quarantine;
    public Microsoft365SecurityAntiPhishImpersonationProtectionStateUi ImpersonationProtectionState { get; set; } = Microsoft365SecurityAntiPhishImpersonationProtectionStateUi.Automatic;
    public Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi MailboxIntelligenceProtectionAction { get; set; } = Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi.Quarantine;
    public Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi TargetedDomainProtectionAction { get; set; } = Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi.Quarantine;
    public Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi TargetedUserProtectionAction { get; set; } = Microsoft365SecurityAntiPhishTargetedUserProtectionActionUi.MoveToJmf;

    public Microsoft365SecurityQuarantineTagUi MailboxIntelligenceQuarantineTag { get; set; }
    public Microsoft365SecurityQuarantineTagUi SpoofQuarantineTag { get; set; }
    public Microsoft365SecurityQuarantineTagUi TargetedDomainQuarantineTag { get; set; }
    public Microsoft365SecurityQuarantineTagUi TargetedUserQuarantineTag { get; set; }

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

    public string[]? ExcludedDomains { get; set; }
    public string[]? ExcludedSenders { get; set; }
    public string[]? TargetedDomainsToProtect { get; set; }
    public string[]? TargetedUsersToProtect { get; set; }
    public string[]? MailboxIntelligenceProtectionActionRecipients { get; set; }
    public string[]? TargetedDomainActionRecipients { get; set; }
    public string[]? TargetedUserActionRecipients { get; set; }

    public string? MailboxIntelligenceProtectionActionTargetRecipientOperator { get; set; }
    public string? SpoofQuarantineTargetRecipientOperator { get; set; }
    public string? TargetedDomainActionTargetRecipientOperator { get; set; }
    public string? TargetedDomainActionTargetRecipients { get; set; }
    public string? TargetedUserActionTargetRecipientOperator { get; set; }
    public string? TargetedUserActionTargetRecipients { get; set; }
}
