namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;

/// <summary>
/// Anti-spam (hosted content filter) policy of Exchange Online. The global policy stores actions
/// and filter options by number and quarantine tags by name. BulkThreshold and
/// QuarantineRetentionPeriod start at the values the mapper falls back to (7 and 15).
/// </summary>
public class Microsoft365SecurityAntiSpamPolicyUi
{
    public string? FilterId { get; set; }
    public string? Identity { get; set; }
    public string? ExchangeObjectId { get; set; }

    public int BulkThreshold { get; set; } = 7;
    public int QuarantineRetentionPeriod { get; set; } = 15;
    public bool SpamZapEnabled { get; set; }
    public bool PhishZapEnabled { get; set; }
    public bool InlineSafetyTipsEnabled { get; set; }

    public Microsoft365SecurityAntiSpamSpamActionUi SpamAction { get; set; }
    public Microsoft365SecurityAntiSpamHighConfidenceSpamActionUi HighConfidenceSpamAction { get; set; }
    public Microsoft365SecurityAntiSpamPhishSpamActionUi PhishSpamAction { get; set; }
    public Microsoft365SecurityAntiSpamBulkSpamActionUi BulkSpamAction { get; set; }
    public Microsoft365SecurityAntiSpamHighConfidencePhishActionUi HighConfidencePhishAction { get; set; } = Microsoft365SecurityAntiSpamHighConfidencePhishActionUi.Quarantine;
    public Microsoft365SecurityAntiSpamTestModeActionUi TestModeAction { get; set; }

    public string? AddXHeaderValue { get; set; }
    public string? ModifySubjectValue { get; set; }
    public string? RedirectToRecipients { get; set; }
    public string? TestModeBccToRecipients { get; set; }

    public bool EnableLanguageBlockList { get; set; }
    public bool EnableRegionBlockList { get; set; }
    public string[] LanguageBlockList { get; set; } = [];
    public string[] RegionBlockList { get; set; } = [];

    public Microsoft365SecurityQuarantineTagUi SpamQuarantineTag { get; set; } = Microsoft365SecurityQuarantineTagUi.DefaultQuarantineTag;
    public Microsoft365SecurityQuarantineTagUi HighConfidenceSpamQuarantineTag { get; set; } = Microsoft365SecurityQuarantineTagUi.DefaultQuarantineTag;
    public Microsoft365SecurityQuarantineTagUi PhishQuarantineTag { get; set; } = Microsoft365SecurityQuarantineTagUi.DefaultQuarantineTag;
    public Microsoft365SecurityQuarantineTagUi HighConfidencePhishQuarantineTag { get; set; } = Microsoft365SecurityQuarantineTagUi.AdminOnlyAccessPolicy;
    public Microsoft365SecurityQuarantineTagUi BulkQuarantineTag { get; set; } = Microsoft365SecurityQuarantineTagUi.DefaultQuarantineTag;

    public Microsoft365SecurityAntiSpamFilteringOptionUi IncreaseScoreWithBizOrInfoUrls { get; set; } = Microsoft365SecurityAntiSpamFilteringOptionUi.On;
    public Microsoft365SecurityAntiSpamFilteringOptionUi IncreaseScoreWithImageLinks { get; set; } = Microsoft365SecurityAntiSpamFilteringOptionUi.Off;
    public Microsoft365SecurityAntiSpamFilteringOptionUi IncreaseScoreWithNumericIps { get; set; } = Microsoft365SecurityAntiSpamFilteringOptionUi.On;
    public Microsoft365SecurityAntiSpamFilteringOptionUi IncreaseScoreWithRedirectToOtherPort { get; set; } = Microsoft365SecurityAntiSpamFilteringOptionUi.On;
    public Microsoft365SecurityAntiSpamFilteringOptionUi MarkAsSpamBulkMail { get; set; } = Microsoft365SecurityAntiSpamFilteringOptionUi.On;
    public Microsoft365SecurityAntiSpamFilteringOptionUi MarkAsSpamEmbedTagsInHtml { get; set; } = Microsoft365SecurityAntiSpamFilteringOptionUi.Off;
    public Microsoft365SecurityAntiSpamFilteringOptionUi MarkAsSpamEmptyMessages { get; set; } = Microsoft365SecurityAntiSpamFilteringOptionUi.On;
    public Microsoft365SecurityAntiSpamFilteringOptionUi MarkAsSpamFormTagsInHtml { get; set; } = Microsoft365SecurityAntiSpamFilteringOptionUi.Off;
    public Microsoft365SecurityAntiSpamFilteringOptionUi MarkAsSpamFramesInHtml { get; set; } = Microsoft365SecurityAntiSpamFilteringOptionUi.Off;
    public Microsoft365SecurityAntiSpamFilteringOptionUi MarkAsSpamFromAddressAuthFail { get; set; } = Microsoft365SecurityAntiSpamFilteringOptionUi.On;
    public Microsoft365SecurityAntiSpamFilteringOptionUi MarkAsSpamJavaScriptInHtml { get; set; } = Microsoft365SecurityAntiSpamFilteringOptionUi.On;
    public Microsoft365SecurityAntiSpamFilteringOptionUi MarkAsSpamNdrBackscatter { get; set; } = Microsoft365SecurityAntiSpamFilteringOptionUi.On;
    public Microsoft365SecurityAntiSpamFilteringOptionUi MarkAsSpamObjectTagsInHtml { get; set; } = Microsoft365SecurityAntiSpamFilteringOptionUi.On;
    public Microsoft365SecurityAntiSpamFilteringOptionUi MarkAsSpamSensitiveWordList { get; set; } = Microsoft365SecurityAntiSpamFilteringOptionUi.Off;
    public Microsoft365SecurityAntiSpamFilteringOptionUi MarkAsSpamSpfRecordHardFail { get; set; } = Microsoft365SecurityAntiSpamFilteringOptionUi.Off;
    public Microsoft365SecurityAntiSpamFilteringOptionUi MarkAsSpamWebBugsInHtml { get; set; } = Microsoft365SecurityAntiSpamFilteringOptionUi.On;
}
