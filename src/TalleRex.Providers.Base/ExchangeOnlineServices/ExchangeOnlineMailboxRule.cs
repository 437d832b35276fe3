using System;

namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// An Outlook inbox rule (New-/Set-InboxRule) as the portal defines it: conditions, ExceptIf exceptions and actions; text lists are
/// split on line breaks or commas when sent. MailboxRuleID, ItemId and AddToNewMailboxesAutomatically tie a stored rule to its organization.
/// </summary>
public class ExchangeOnlineMailboxRule
{
    public int MailboxRuleID { get; set; }
    public string MailboxRuleName { get; set; }
    public int? ItemId { get; set; }
    public bool AddToNewMailboxesAutomatically { get; set; }
    public bool ValidateOnly { get; set; }
    public bool AlwaysDeleteOutlookRulesBlob { get; set; }
    public string ApplyCategory { get; set; }
    public string ApplySystemCategory { get; set; }
    public string BodyContainsWords { get; set; }
    public bool Confirm { get; set; }
    public string CopyToFolder { get; set; }
    public bool DeleteMessage { get; set; }
    public string DeleteSystemCategory { get; set; }
    public string DomainController { get; set; }
    public string ExceptIfBodyContainsWords { get; set; }
    public ExchangeOnlineMailboxRuleFlaggedForAction? ExceptIfFlaggedForAction { get; set; }
    public string ExceptIfFrom { get; set; }
    public string ExceptIfFromAddressContainsWords { get; set; }
    public string ExceptIfFromSubscription { get; set; }
    public bool ExceptIfHasAttachment { get; set; }
    public string ExceptIfHasClassification { get; set; }
    public string ExceptIfHeaderContainsWords { get; set; }
    public ExchangeOnlineMailboxRuleMessageType? ExceptIfMessageTypeMatches { get; set; }
    public bool ExceptIfMyNameInCcBox { get; set; }
    public bool ExceptIfMyNameInToBox { get; set; }
    public bool ExceptIfMyNameInToOrCcBox { get; set; }
    public bool ExceptIfMyNameNotInToBox { get; set; }
    public DateTime? ExceptIfReceivedAfterDate { get; set; }
    public DateTime? ExceptIfReceivedBeforeDate { get; set; }
    public string ExceptIfRecipientAddressContainsWords { get; set; }
    public bool ExceptIfSentOnlyToMe { get; set; }
    public string ExceptIfSentTo { get; set; }
    public string ExceptIfSubjectContainsWords { get; set; }
    public string ExceptIfSubjectOrBodyContainsWords { get; set; }
    public ExchangeOnlineMailboxRuleImportance? ExceptIfWithImportance { get; set; }
    public int? ExceptIfWithinSizeRangeMaximum { get; set; }
    public int? ExceptIfWithinSizeRangeMinimum { get; set; }
    public ExchangeOnlineMailboxRuleSensitivity? ExceptIfWithSensitivity { get; set; }
    public ExchangeOnlineMailboxRuleFlaggedForAction? FlaggedForAction { get; set; }
    public bool Force { get; set; }
    public string ForwardAsAttachmentTo { get; set; }
    public string ForwardTo { get; set; }
    public string From { get; set; }
    public string FromAddressContainsWords { get; set; }
    public string FromSubscription { get; set; }
    public bool HasAttachment { get; set; }
    public string HasClassification { get; set; }
    public string HeaderContainsWords { get; set; }
    public bool MarkAsRead { get; set; }
    public ExchangeOnlineMailboxRuleImportance? MarkImportance { get; set; }
    public ExchangeOnlineMailboxRuleMessageType? MessageTypeMatches { get; set; }
    public string MoveToFolder { get; set; }
    public bool MyNameInCcBox { get; set; }
    public bool MyNameInToBox { get; set; }
    public bool MyNameInToOrCcBox { get; set; }
    public bool MyNameNotInToBox { get; set; }
    public bool PinMessage { get; set; }
    public DateTime? ReceivedAfterDate { get; set; }
    public DateTime? ReceivedBeforeDate { get; set; }
    public string RecipientAddressContainsWords { get; set; }
    public string RedirectTo { get; set; }
    public string SendTextMessageNotificationTo { get; set; }
    public bool SentOnlyToMe { get; set; }
    public string SentTo { get; set; }
    public bool StopProcessingRules { get; set; }
    public string SubjectContainsWords { get; set; }
    public string SubjectOrBodyContainsWords { get; set; }
    public bool WhatIf { get; set; }
    public ExchangeOnlineMailboxRuleImportance? WithImportance { get; set; }
    public int? WithinSizeRangeMaximum { get; set; }
    public int? WithinSizeRangeMinimum { get; set; }
    public ExchangeOnlineMailboxRuleSensitivity? WithSensitivity { get; set; }
    public string Comments { get; set; }
    public bool Enabled { get; set; }
    public string Name { get; set; }
    public string Ruleid { get; set; }
    public int Priority { get; set; }
    public string MailboxPrincipalName { get; set; }
    public string SetStateAction { get; set; }
    public string CustomerOrganizationDomainName { get; set; }
    public string ExchangeOnlineConnextion { get; set; }
}
