using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;

/// <summary>
/// The editable user interface for an Exchange mailbox rule (inbox rule).
/// </summary>
public class ExchangeMailboxRuleUi
{
    /// <summary>
    /// Gets or sets the mailbox rule identifier.
    /// </summary>
    /// <value>The mailbox rule identifier.</value>
    public int MailboxRuleId { get; set; }

    /// <summary>
    /// Gets or sets the name of the mailbox rule.
    /// </summary>
    /// <value>The name of the mailbox rule.</value>
    [LocRequired]
    public string MailboxRuleName { get; set; }

    /// <summary>
    /// Gets or sets the item identifier.
    /// </summary>
    /// <value>The item identifier.</value>
    public int? ItemId { get; set; }

    /// <summary>
    /// Mailbox rule <c>AddToNewMailboxesAutomatically</c> flag.
    /// </summary>
    public bool AddToNewMailboxesAutomatically { get; set; }

    /// <summary>
    /// Mailbox rule <c>ValidateOnly</c> flag.
    /// </summary>
    public bool ValidateOnly { get; set; }

    /// <summary>
    /// Mailbox rule <c>AlwaysDeleteOutlookRulesBlob</c> flag.
    /// </summary>
    public bool AlwaysDeleteOutlookRulesBlob { get; set; }

    /// <summary>
    /// Mailbox rule <c>ApplyCategory</c>.
    /// </summary>
    public string? ApplyCategory { get; set; }

    /// <summary>
    /// Mailbox rule <c>ApplySystemCategory</c>.
    /// </summary>
    public string? ApplySystemCategory { get; set; }

    /// <summary>
    /// Mailbox rule <c>BodyContainsWords</c>.
    /// </summary>
    public string? BodyContainsWords { get; set; }

    /// <summary>
    /// Mailbox rule <c>Confirm</c> flag.
    /// </summary>
    public bool Confirm { get; set; }

    /// <summary>
    /// Mailbox rule <c>CopyToFolder</c>.
    /// </summary>
    public string CopyToFolder { get; set; }

    /// <summary>
    /// Mailbox rule <c>DeleteMessage</c> flag.
    /// </summary>
    public bool DeleteMessage { get; set; }

    /// <summary>
    /// Mailbox rule <c>DeleteSystemCategory</c>.
    /// </summary>
    public string? DeleteSystemCategory { get; set; }

    /// <summary>
    /// Mailbox rule <c>DomainController</c>.
    /// </summary>
    public string? DomainController { get; set; }

    /// <summary>
    /// Mailbox rule <c>ExceptIfBodyContainsWords</c>.
    /// </summary>
    public string? ExceptIfBodyContainsWords { get; set; }

    /// <summary>
    /// Mailbox rule <c>ExceptIfFlaggedForAction</c>.
    /// </summary>
    public MailboxrRuleFlaggedForActionUi? ExceptIfFlaggedForAction { get; set; }

    /// <summary>
    /// Mailbox rule <c>ExceptIfFrom</c>.
    /// </summary>
    [LocEmail]
    public string? ExceptIfFrom { get; set; }

    /// <summary>
    /// Mailbox rule <c>ExceptIfFromAddressContainsWords</c>.
    /// </summary>
    public string? ExceptIfFromAddressContainsWords { get; set; }

    /// <summary>
    /// Mailbox rule <c>ExceptIfFromSubscription</c>.
    /// </summary>
    public string? ExceptIfFromSubscription { get; set; }

    /// <summary>
    /// Mailbox rule <c>ExceptIfHasAttachment</c> flag.
    /// </summary>
    public bool ExceptIfHasAttachment { get; set; }

    /// <summary>
    /// Mailbox rule <c>ExceptIfHasClassification</c>.
    /// </summary>
    public string? ExceptIfHasClassification { get; set; }

    /// <summary>
    /// Mailbox rule <c>ExceptIfHeaderContainsWords</c>.
    /// </summary>
    public string? ExceptIfHeaderContainsWords { get; set; }

    /// <summary>
    /// Mailbox rule <c>ExceptIfMessageTypeMatches</c>.
    /// </summary>
    public MailboxrRuleMessageTypeUi? ExceptIfMessageTypeMatches { get; set; }

    /// <summary>
    /// Mailbox rule <c>ExceptIfMyNameInCcBox</c> flag.
    /// </summary>
    public bool ExceptIfMyNameInCcBox { get; set; }

    /// <summary>
    /// Mailbox rule <c>ExceptIfMyNameInToBox</c> flag.
    /// </summary>
    public bool ExceptIfMyNameInToBox { get; set; }

    /// <summary>
    /// Mailbox rule <c>ExceptIfMyNameInToOrCcBox</c> flag.
    /// </summary>
    public bool ExceptIfMyNameInToOrCcBox { get; set; }

    /// <summary>
    /// Mailbox rule <c>ExceptIfMyNameNotInToBox</c> flag.
    /// </summary>
    public bool ExceptIfMyNameNotInToBox { get; set; }

    /// <summary>
    /// Mailbox rule <c>ExceptIfReceivedAfterDate</c>.
    /// </summary>
    public DateTime? ExceptIfReceivedAfterDate { get; set; }

    /// <summary>
    /// Mailbox rule <c>ExceptIfReceivedBeforeDate</c>.
    /// </summary>
    public DateTime? ExceptIfReceivedBeforeDate { get; set; }

    /// <summary>
    /// Mailbox rule <c>ExceptIfRecipientAddressContainsWords</c>.
    /// </summary>
    public string? ExceptIfRecipientAddressContainsWords { get; set; }

    /// <summary>
    /// Mailbox rule <c>ExceptIfSentOnlyToMe</c> flag.
    /// </summary>
    public bool ExceptIfSentOnlyToMe { get; set; }

    /// <summary>
    /// Mailbox rule <c>ExceptIfSentTo</c>.
    /// </summary>
    [LocEmail]
    public string? ExceptIfSentTo { get; set; }

    /// <summary>
    /// Mailbox rule <c>ExceptIfSubjectContainsWords</c>.
    /// </summary>
    public string? ExceptIfSubjectContainsWords { get; set; }

    /// <summary>
    /// Mailbox rule <c>ExceptIfSubjectOrBodyContainsWords</c>.
    /// </summary>
    public string? ExceptIfSubjectOrBodyContainsWords { get; set; }

    /// <summary>
    /// Mailbox rule <c>ExceptIfWithImportance</c>.
    /// </summary>
    public MailboxrRuleImportanceUi? ExceptIfWithImportance { get; set; }

    /// <summary>
    /// Mailbox rule <c>ExceptIfWithinSizeRangeMaximum</c>.
    /// </summary>
    public int? ExceptIfWithinSizeRangeMaximum { get; set; }

    /// <summary>
    /// Mailbox rule <c>ExceptIfWithinSizeRangeMinimum</c>.
    /// </summary>
    public int? ExceptIfWithinSizeRangeMinimum { get; set; }

    /// <summary>
    /// Mailbox rule <c>ExceptIfWithSensitivity</c>.
    /// </summary>
    public MailboxrRuleSensitivityUi? ExceptIfWithSensitivity { get; set; }

    /// <summary>
    /// Mailbox rule <c>FlaggedForAction</c>.
    /// </summary>
    public MailboxrRuleFlaggedForActionUi? FlaggedForAction { get; set; }

    /// <summary>
    /// Mailbox rule <c>Force</c> flag.
    /// </summary>
    public bool Force { get; set; }

    /// <summary>
    /// Mailbox rule <c>ForwardAsAttachmentTo</c>.
    /// </summary>
    [LocEmail]
    public string? ForwardAsAttachmentTo { get; set; }

    /// <summary>
    /// Mailbox rule <c>ForwardTo</c>.
    /// </summary>
    [LocEmail]
    public string? ForwardTo { get; set; }

    /// <summary>
    /// Mailbox rule <c>From</c>.
    /// </summary>
    [LocEmail]
    public string? From { get; set; }

    /// <summary>
    /// Mailbox rule <c>FromAddressContainsWords</c>.
    /// </summary>
    public string? FromAddressContainsWords { get; set; }

    /// <summary>
    /// Mailbox rule <c>FromSubscription</c>.
    /// </summary>
    public string? FromSubscription { get; set; }

    /// <summary>
    /// Mailbox rule <c>HasAttachment</c> flag.
    /// </summary>
    public bool HasAttachment { get; set; }

    /// <summary>
    /// Mailbox rule <c>HasClassification</c>.
    /// </summary>
    public string? HasClassification { get; set; }

    /// <summary>
    /// Mailbox rule <c>HeaderContainsWords</c>.
    /// </summary>
    public string? HeaderContainsWords { get; set; }

    /// <summary>
    /// Mailbox rule <c>MarkAsRead</c> flag.
    /// </summary>
    public bool MarkAsRead { get; set; }

    /// <summary>
    /// Mailbox rule <c>MarkImportance</c>.
    /// </summary>
    public MailboxrRuleImportanceUi? MarkImportance { get; set; }

    /// <summary>
    /// Mailbox rule <c>MessageTypeMatches</c>.
    /// </summary>
    public MailboxrRuleMessageTypeUi? MessageTypeMatches { get; set; }

    /// <summary>
    /// Mailbox rule <c>MoveToFolder</c>.
    /// </summary>
    public string? MoveToFolder { get; set; }

    /// <summary>
    /// Mailbox rule <c>MyNameInCcBox</c> flag.
    /// </summary>
    public bool MyNameInCcBox { get; set; }

    /// <summary>
    /// Mailbox rule <c>MyNameInToBox</c> flag.
    /// </summary>
    public bool MyNameInToBox { get; set; }

    /// <summary>
    /// Mailbox rule <c>MyNameInToOrCcBox</c> flag.
    /// </summary>
    public bool MyNameInToOrCcBox { get; set; }

    /// <summary>
    /// Mailbox rule <c>MyNameNotInToBox</c> flag.
    /// </summary>
    public bool MyNameNotInToBox { get; set; }

    /// <summary>
    /// Mailbox rule <c>PinMessage</c> flag.
    /// </summary>
    public bool PinMessage { get; set; }

    /// <summary>
    /// Mailbox rule <c>ReceivedAfterDate</c>.
    /// </summary>
    public DateTime? ReceivedAfterDate { get; set; }

    /// <summary>
    /// Mailbox rule <c>ReceivedBeforeDate</c>.
    /// </summary>
    public DateTime? ReceivedBeforeDate { get; set; }

    /// <summary>
    /// Mailbox rule <c>RecipientAddressContainsWords</c>.
    /// </summary>
    public string? RecipientAddressContainsWords { get; set; }

    /// <summary>
    /// Mailbox rule <c>RedirectTo</c>.
    /// </summary>
    [LocEmail]
    public string? RedirectTo { get; set; }

    /// <summary>
    /// Mailbox rule <c>SendTextMessageNotificationTo</c>.
    /// </summary>
    public string? SendTextMessageNotificationTo { get; set; }

    /// <summary>
    /// Mailbox rule <c>SentOnlyToMe</c> flag.
    /// </summary>
    public bool SentOnlyToMe { get; set; }

    /// <summary>
    /// Mailbox rule <c>SentTo</c>.
    /// </summary>
    [LocEmail]
    public string? SentTo { get; set; }

    /// <summary>
    /// Mailbox rule <c>StopProcessingRules</c> flag.
    /// </summary>
    public bool StopProcessingRules { get; set; }

    /// <summary>
    /// Mailbox rule <c>SubjectContainsWords</c>.
    /// </summary>
    public string? SubjectContainsWords { get; set; }

    /// <summary>
    /// Mailbox rule <c>SubjectOrBodyContainsWords</c>.
    /// </summary>
    public string? SubjectOrBodyContainsWords { get; set; }

    /// <summary>
    /// Mailbox rule <c>WhatIf</c> flag.
    /// </summary>
    public bool WhatIf { get; set; }

    /// <summary>
    /// Mailbox rule <c>WithImportance</c>.
    /// </summary>
    public MailboxrRuleImportanceUi? WithImportance { get; set; }

    /// <summary>
    /// Mailbox rule <c>WithinSizeRangeMaximum</c>.
    /// </summary>
    public int? WithinSizeRangeMaximum { get; set; }

    /// <summary>
    /// Mailbox rule <c>WithinSizeRangeMinimum</c>.
    /// </summary>
    public int? WithinSizeRangeMinimum { get; set; }

    /// <summary>
    /// Mailbox rule <c>WithSensitivity</c>.
    /// </summary>
    public MailboxrRuleSensitivityUi? WithSensitivity { get; set; }

    /// <summary>
    /// Mailbox rule <c>Comments</c>.
    /// </summary>
    public string? Comments { get; set; }

    /// <summary>
    /// Mailbox rule <c>Enabled</c>.
    /// </summary>
    public bool Enabled { get; set; }
}
