namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// An anti-spam (hosted content filter) policy (Get-/New-/Set-HostedContentFilterPolicy); Id is the Guid and Description the AdminDisplayName.
/// </summary>
public class ExchangeOnlineHostedContentFilterPolicy
{
    public string Id { get; set; }
    public string Identity { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string AddXHeaderValue { get; set; }
    public string[] AllowedSenderDomains { get; set; }
    public string[] AllowedSenders { get; set; }
    public string[] BlockedSenderDomains { get; set; }
    public string[] BlockedSenders { get; set; }
    public string BulkQuarantineTag { get; set; }
    public ExchangeOnlineHostedContentFilterPolicyBulkSpamActionEnum? BulkSpamAction { get; set; }
    public int BulkThreshold { get; set; }
    public bool DownloadLink { get; set; }
    public bool EnableLanguageBlockList { get; set; }
    public bool EnableRegionBlockList { get; set; }
    public ExchangeOnlineHostedContentFilterPolicyHighConfidencePhishActionEnum? HighConfidencePhishAction { get; set; }
    public string HighConfidencePhishQuarantineTag { get; set; }
    public ExchangeOnlineHostedContentFilterPolicyHighConfidenceSpamActionEnum? HighConfidenceSpamAction { get; set; }
    public string HighConfidenceSpamQuarantineTag { get; set; }
    public ExchangeOnlineHostedContentFilterPolicySpamFilteringOptionEnum? IncreaseScoreWithBizOrInfoUrls { get; set; }
    public ExchangeOnlineHostedContentFilterPolicySpamFilteringOptionEnum? IncreaseScoreWithImageLinks { get; set; }
    public ExchangeOnlineHostedContentFilterPolicySpamFilteringOptionEnum? IncreaseScoreWithNumericIps { get; set; }
    public ExchangeOnlineHostedContentFilterPolicySpamFilteringOptionEnum? IncreaseScoreWithRedirectToOtherPort { get; set; }
    public bool InlineSafetyTipsEnabled { get; set; }
    public string[] LanguageBlockList { get; set; }
    public ExchangeOnlineHostedContentFilterPolicySpamFilteringOptionEnum? MarkAsSpamBulkMail { get; set; }
    public ExchangeOnlineHostedContentFilterPolicySpamFilteringOptionEnum? MarkAsSpamEmbedTagsInHtml { get; set; }
    public ExchangeOnlineHostedContentFilterPolicySpamFilteringOptionEnum? MarkAsSpamEmptyMessages { get; set; }
    public ExchangeOnlineHostedContentFilterPolicySpamFilteringOptionEnum? MarkAsSpamFormTagsInHtml { get; set; }
    public ExchangeOnlineHostedContentFilterPolicySpamFilteringOptionEnum? MarkAsSpamFramesInHtml { get; set; }
    public ExchangeOnlineHostedContentFilterPolicySpamFilteringOptionEnum? MarkAsSpamFromAddressAuthFail { get; set; }
    public ExchangeOnlineHostedContentFilterPolicySpamFilteringOptionEnum? MarkAsSpamJavaScriptInHtml { get; set; }
    public ExchangeOnlineHostedContentFilterPolicySpamFilteringOptionEnum? MarkAsSpamNdrBackscatter { get; set; }
    public ExchangeOnlineHostedContentFilterPolicySpamFilteringOptionEnum? MarkAsSpamObjectTagsInHtml { get; set; }
    public ExchangeOnlineHostedContentFilterPolicySpamFilteringOptionEnum? MarkAsSpamSensitiveWordList { get; set; }
    public ExchangeOnlineHostedContentFilterPolicySpamFilteringOptionEnum? MarkAsSpamSpfRecordHardFail { get; set; }
    public ExchangeOnlineHostedContentFilterPolicySpamFilteringOptionEnum? MarkAsSpamWebBugsInHtml { get; set; }
    public string ModifySubjectValue { get; set; }
    public string PhishQuarantineTag { get; set; }
    public ExchangeOnlineHostedContentFilterPolicyPhishSpamActionEnum? PhishSpamAction { get; set; }
    public bool PhishZapEnabled { get; set; }
    public int QuarantineRetentionPeriod { get; set; }
    public string[] RedirectToRecipients { get; set; }
    public string[] RegionBlockList { get; set; }
    public ExchangeOnlineHostedContentFilterPolicySpamActionEnum? SpamAction { get; set; }
    public string SpamQuarantineTag { get; set; }
    public bool SpamZapEnabled { get; set; }
    public ExchangeOnlineHostedContentFilterTestModeActionEnum? TestModeAction { get; set; }
    public string[] TestModeBccToRecipients { get; set; }
    public bool IsDefault { get; set; }
}
