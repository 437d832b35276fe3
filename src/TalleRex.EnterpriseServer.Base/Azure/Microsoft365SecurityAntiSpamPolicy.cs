namespace TalleRex.EnterpriseServer.Base.Azure;

/// <summary>
/// Anti-spam (hosted content filter) policy of Exchange Online as the services hold it: actions and
/// filter options by number, quarantine tags by name.
/// </summary>
public class Microsoft365SecurityAntiSpamPolicy
{
    public int BulkThreshold { get; set; }
    public int QuarantineRetentionPeriod { get; set; }
    public bool SpamZapEnabled { get; set; }
    public bool PhishZapEnabled { get; set; }
    public bool InlineSafetyTipsEnabled { get; set; }
    public int SpamAction { get; set; }
    public int HighConfidenceSpamAction { get; set; }
    public int PhishSpamAction { get; set; }
    public int BulkSpamAction { get; set; }
    public int HighConfidencePhishAction { get; set; }
    public int TestModeAction { get; set; }
    public string AddXHeaderValue { get; set; }
    public string ModifySubjectValue { get; set; }
    public string RedirectToRecipients { get; set; }
    public string TestModeBccToRecipients { get; set; }
    public bool EnableLanguageBlockList { get; set; }
    public bool EnableRegionBlockList { get; set; }
    public string[] LanguageBlockList { get; set; }
    public string[] RegionBlockList { get; set; }
    public string SpamQuarantineTag { get; set; }
    public string HighConfidenceSpamQuarantineTag { get; set; }
    public string PhishQuarantineTag { get; set; }
    public string HighConfidencePhishQuarantineTag { get; set; }
    public string BulkQuarantineTag { get; set; }
    public int IncreaseScoreWithBizOrInfoUrls { get; set; }
    public int IncreaseScoreWithImageLinks { get; set; }
    public int IncreaseScoreWithNumericIps { get; set; }
    public int IncreaseScoreWithRedirectToOtherPort { get; set; }
    public int MarkAsSpamBulkMail { get; set; }
    public int MarkAsSpamEmbedTagsInHtml { get; set; }
    public int MarkAsSpamEmptyMessages { get; set; }
    public int MarkAsSpamFormTagsInHtml { get; set; }
    public int MarkAsSpamFramesInHtml { get; set; }
    public int MarkAsSpamFromAddressAuthFail { get; set; }
    public int MarkAsSpamJavaScriptInHtml { get; set; }
    public int MarkAsSpamNdrBackscatter { get; set; }
    public int MarkAsSpamObjectTagsInHtml { get; set; }
    public int MarkAsSpamSensitiveWordList { get; set; }
    public int MarkAsSpamSpfRecordHardFail { get; set; }
    public int MarkAsSpamWebBugsInHtml { get; set; }
}
