/*
 * Holds the option lists and per-instance state of a generic Blazor mailbox-rule editor, where
 * TData is any ExchangeMailboxRuleUi type that has a parameterless constructor. Three arrays of
 * dropdown items pair a fixed key string with the text LocalizationHelper.Localize returns for
 * that same key, looked up against ExchangeMailboxRuleUi: 13 actions, 23 conditions and 23 except
 * conditions. These arrays are instance field initializers, so every lookup runs once when an
 * instance is constructed. That is before Blazor assigns parameters such as Model, so no label can
 * depend on the rule being edited.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.GlobalMailboxRules.Components;

public partial class MailboxRuleEditor<TData> : ComponentBase
    where TData : ExchangeMailboxRuleUi, new()
{
    #region Actions

    /// <summary>
    /// Action options, one per key. Each entry passes the key twice, once raw and once to Localize,
    /// so renaming a key means changing both strings in that entry. The array is not readonly, so
    /// it could be replaced later. If it is only read, the labels stay as they were computed at
    /// construction for the whole life of the instance.
    /// </summary>
    private DropdownItem<string>[] _actions =
    [
        new("ApplyCategory", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "ApplyCategory")),
        new("ApplySystemCategory", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "ApplySystemCategory")),
        new("CopyToFolder", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "CopyToFolder")),
        new("DeleteMessage", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "DeleteMessage")),
        new("DeleteSystemCategory", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "DeleteSystemCategory")),
        new("ForwardTo", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "ForwardTo")),
        new("ForwardAsAttachmentTo", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "ForwardAsAttachmentTo")),
        new("MarkAsRead", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "MarkAsRead")),
        new("MarkImportance", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "MarkImportance")),
        new("MoveToFolder", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "MoveToFolder")),
        new("PinMessage", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "PinMessage")),
        new("RedirectTo", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "RedirectTo")),
        new("StopProcessingRules", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "StopProcessingRules")),
    ];

    #endregion

    #region Conditions

    /// <summary>
    /// Condition options, built the same way as _actions from the same resource type. The order
    /// written here is the order of the items in the array. Every key here has a partner in
    /// _exceptConditions that is the same key with "ExceptIf" in front, at the same index. For
    /// example, "HasAttachment" is item 5 here, and "ExceptIfHasAttachment" is item 5 there.
    /// </summary>
    private DropdownItem<string>[] _conditions =
    [
        new("BodyContainsWords", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "BodyContainsWords")),
        new("FlaggedForAction", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "FlaggedForAction")),
        new("From", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "From")),
        new("FromAddressContainsWords", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "FromAddressContainsWords")),
        new("HasAttachment", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "HasAttachment")),
        new("HasClassification", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "HasClassification")),
        new("HeaderContainsWords", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "HeaderContainsWords")),
        new("MessageTypeMatches", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "MessageTypeMatches")),
        new("MyNameInCcBox", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "MyNameInCcBox")),
        new("MyNameInToBox", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "MyNameInToBox")),
        new("MyNameInToOrCcBox", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "MyNameInToOrCcBox")),
        new("MyNameNotInToBox", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "MyNameNotInToBox")),
        new("ReceivedAfterDate", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "ReceivedAfterDate")),
        new("ReceivedBeforeDate", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "ReceivedBeforeDate")),
        new("RecipientAddressContainsWords", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "RecipientAddressContainsWords")),
        new("SentOnlyToMe", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "SentOnlyToMe")),
        new("SentTo", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "SentTo")),
        new("SubjectContainsWords", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "SubjectContainsWords")),
        new("SubjectOrBodyContainsWords", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "SubjectOrBodyContainsWords")),
        new("WithImportance", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "WithImportance")),
        new("WithinSizeRangeMaximum", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "WithinSizeRangeMaximum")),
        new("WithinSizeRangeMinimum", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "WithinSizeRangeMinimum")),
        new("WithSensitivity", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "WithSensitivity")),
    ];

    #endregion

    /// <summary>
    /// Blazor sets this from the parent's Model attribute on each parameter update. The = new()
    /// default lasts only while the parent passes no Model, and then the editor works on a blank
    /// TData. The new() constraint on TData is what lets this default compile. A parent that passes
    /// null explicitly replaces the default with null.
    /// </summary>
    [Parameter]
    public TData Model { get; set; } = new();
    
    /// <summary>
    /// Starts as true for every new instance. It is ordinary component state, not a parameter, so a
    /// parent cannot set it, and it resets when the component is recreated.
    /// </summary>
    private bool _exceptConditionsCollapsed = true;

    #region ExceptConditions

    /// <summary>
    /// Except-condition options. Keep these 23 entries in step with _conditions: when you add,
    /// remove or rename a condition, make the matching "ExceptIf" change here in the same position.
    /// Otherwise the two lists offer different choices.
    /// </summary>
    private DropdownItem<string>[] _exceptConditions =
    [
        new("ExceptIfBodyContainsWords", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "ExceptIfBodyContainsWords")),
        new("ExceptIfFlaggedForAction", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "ExceptIfFlaggedForAction")),
        new("ExceptIfFrom", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "ExceptIfFrom")),
        new("ExceptIfFromAddressContainsWords", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "ExceptIfFromAddressContainsWords")),
        new("ExceptIfHasAttachment", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "ExceptIfHasAttachment")),
        new("ExceptIfHasClassification", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "ExceptIfHasClassification")),
        new("ExceptIfHeaderContainsWords", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "ExceptIfHeaderContainsWords")),
        new("ExceptIfMessageTypeMatches", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "ExceptIfMessageTypeMatches")),
        new("ExceptIfMyNameInCcBox", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "ExceptIfMyNameInCcBox")),
        new("ExceptIfMyNameInToBox", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "ExceptIfMyNameInToBox")),
        new("ExceptIfMyNameInToOrCcBox", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "ExceptIfMyNameInToOrCcBox")),
        new("ExceptIfMyNameNotInToBox", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "ExceptIfMyNameNotInToBox")),
        new("ExceptIfReceivedAfterDate", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "ExceptIfReceivedAfterDate")),
        new("ExceptIfReceivedBeforeDate", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "ExceptIfReceivedBeforeDate")),
        new("ExceptIfRecipientAddressContainsWords", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "ExceptIfRecipientAddressContainsWords")),
        new("ExceptIfSentOnlyToMe", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "ExceptIfSentOnlyToMe")),
        new("ExceptIfSentTo", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "ExceptIfSentTo")),
        new("ExceptIfSubjectContainsWords", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "ExceptIfSubjectContainsWords")),
        new("ExceptIfSubjectOrBodyContainsWords", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "ExceptIfSubjectOrBodyContainsWords")),
        new("ExceptIfWithImportance", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "ExceptIfWithImportance")),
        new("ExceptIfWithinSizeRangeMaximum", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "ExceptIfWithinSizeRangeMaximum")),
        new("ExceptIfWithinSizeRangeMinimum", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "ExceptIfWithinSizeRangeMinimum")),
        new("ExceptIfWithSensitivity", LocalizationHelper.Localize(typeof(ExchangeMailboxRuleUi), "ExceptIfWithSensitivity")),
    ];

    /// <summary>
    /// A set of keys that starts empty. Adding a key that is already present leaves the set
    /// unchanged. The default comparer is ordinal and case-sensitive, so "From" and "from" are
    /// treated as different keys.
    /// </summary>
    private HashSet<string> _shownFlags = new();
    /// <summary>
    /// Starts as string.Empty rather than null, so code that reads it before any assignment gets a
    /// non-null string.
    /// </summary>
    private string _initialRuleName = string.Empty;
    
    #endregion
}
