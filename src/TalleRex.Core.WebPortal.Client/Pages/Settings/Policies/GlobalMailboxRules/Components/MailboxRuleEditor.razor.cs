/*
 * Edits a mailbox rule model of type TData and hands it to OnSave only after submit-time checks
 * pass. On initialization the component records the rule's starting name and whether existing
 * except-conditions are present. Show, Hide and IsShown keep a set of flag names that controls
 * which optional inputs are visible, and Show also switches on a matching bool property of the
 * model. On submit, HandleSubmit asks for confirmation if the name was renamed, then requires at
 * least one action and one condition before invoking OnSave, showing an error in the matching
 * message box otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.GlobalMailboxRules.Components;

public partial class MailboxRuleEditor<TData> : ComponentBase where TData : ExchangeMailboxRuleUi, new()
{
    /// <summary>
    /// Receives the edited Model once it has an action and a condition and any rename has been
    /// confirmed.
    /// </summary>
    [Parameter]
    public EventCallback<TData> OnSave { get; set; }

    [Parameter]
    [EditorRequired]
    public EventCallback OnCancel { get; set; }

    [Parameter]
    public Select2Item[] Classifications { get; set; }

    [Parameter]
    [EditorRequired]
    public bool IsCreation { get; set; }

    [Parameter]
    public bool IsInstance { get; set; }

    [Parameter]
    public bool IsExchangeOnline { get; set; }

    [Parameter]
    public bool IsGlobal { get; set; }

    [Parameter]
    public RenderFragment ChildContent { get; set; }

    /// <summary>
    /// True only while HandleSubmit runs its checks and awaits OnSave, and reset in a finally block
    /// even when a check fails or OnSave throws.
    /// </summary>
    private bool _isLoading;

    private EditForm _form;

    [Inject]
    private IJSRuntime Js { get; set; }

    private MessageBox _actionsMessageBox;
    private MessageBox _conditionsMessageBox;

    protected override void OnInitialized()
    {
        // A null name becomes empty, so a new rule never triggers the rename confirmation in
        // HandleSubmit.
        _initialRuleName = Model.MailboxRuleName ?? string.Empty;
        // Set only when editing an existing rule that already has at least one except-condition,
        // so a new rule always starts with this false.
        _exceptConditionsCollapsed = !IsCreation && AnyExceptCondition();
        base.OnInitialized();
    }

    /// <summary>
    /// Rebuilt on every access, mapping each Select2Item's Value and Text into a dropdown item, and
    /// a null Classifications yields an empty list.
    /// </summary>
    private IReadOnlyList<DropdownSelectorItem<string>> ClassificationItems =>
        (Classifications ?? []).Select(x => new DropdownSelectorItem<string>(x.Value, x.Text)).ToArray();

    /// <summary>
    /// Empty or null flags are ignored. When TData has a public bool property with exactly the
    /// flag's name, it is set to true; any other name only becomes visible.
    /// </summary>
    private void Show(string flag)
    {
        if (string.IsNullOrEmpty(flag)) return;

        _shownFlags.Add(flag);

        var propertyInfo = typeof(TData).GetProperty(flag);
        if (propertyInfo != null && propertyInfo.PropertyType == typeof(bool))
            propertyInfo.SetValue(Model, true);
    }

    /// <summary>
    /// Removes visibility only and leaves any model property that Show set to true unchanged.
    /// </summary>
    private void Hide(string flag)
    {
        _shownFlags.Remove(flag);
    }

    private bool IsShown(string flag)
    {
        return _shownFlags.Contains(flag);
    }

    private async Task HandleSubmit()
    {
        // The comparison ignores case, so renaming "Archive" to "archive" counts as unchanged and
        // asks nothing.
        var nameChanged = !string.IsNullOrEmpty(_initialRuleName)
                          && !_initialRuleName.Equals(Model.MailboxRuleName, StringComparison.InvariantCultureIgnoreCase);

        // Declining the browser confirmation returns before _isLoading is set, so nothing is
        // validated or saved.
        if (nameChanged && !await JsHelper.Confirm(Js, LocalizationHelper.Localize<MailboxRuleEditor<TData>>(this, "Message.NameChanged"))) return;

        _isLoading = true;
        try
        {
            // A true result means validation failed and a message box is showing, and the finally
            // block still clears _isLoading.
            if (CheckActionsAndConditions()) // Checks that the rule contains any actions and conditions and shows the warning messages if needed
                return;

            await OnSave.InvokeAsync(Model);
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// Returns true when the rule is not saveable. Actions are checked first, so with no actions
    /// the conditions message box is left as it was and only the actions error is shown.
    /// </summary>
    private bool CheckActionsAndConditions()
    {
        if (!AnyAction())
        {
            _actionsMessageBox?.ShowMessage(new MessageBoxMessage
            {
                Type = MessageBoxType.Error,
                Message = LocalizationHelper.Localize<MailboxRuleEditor<TData>>(this, "SaveRuleActionNeeded")
            });
            return true;
        }

        // Clears an earlier actions error once an action exists, before the conditions check can
        // still fail.
        _actionsMessageBox?.Hide();

        // Only the positive conditions count here, so a rule whose sole criteria are
        // except-conditions is rejected.
        if (!AnyCondition())
        {
            _conditionsMessageBox?.ShowMessage(new MessageBoxMessage
            {
                Type = MessageBoxType.Error,
                Message = LocalizationHelper.Localize<MailboxRuleEditor<TData>>(this, "SaveRuleConditionNeeded")
            });
            return true;
        }

        _conditionsMessageBox?.Hide();
        return false;
    }

    /// <summary>
    /// True when any except-condition is set, meaning a non-empty string, a nullable with a value,
    /// or a bool that is true.
    /// </summary>
    private bool AnyExceptCondition()
    {
        return !(string.IsNullOrEmpty(Model.ExceptIfBodyContainsWords)
                 && !Model.ExceptIfFlaggedForAction.HasValue
                 && string.IsNullOrEmpty(Model.ExceptIfFrom)
                 && string.IsNullOrEmpty(Model.ExceptIfFromAddressContainsWords)
                 && string.IsNullOrEmpty(Model.ExceptIfFromSubscription)
                 && !Model.ExceptIfHasAttachment
                 && string.IsNullOrEmpty(Model.ExceptIfHasClassification)
                 && string.IsNullOrEmpty(Model.ExceptIfHeaderContainsWords)
                 && !Model.ExceptIfMessageTypeMatches.HasValue
                 && !Model.ExceptIfMyNameInCcBox
                 && !Model.ExceptIfMyNameInToBox
                 && !Model.ExceptIfMyNameInToOrCcBox
                 && !Model.ExceptIfMyNameNotInToBox
                 && !Model.ExceptIfReceivedAfterDate.HasValue
                 && !Model.ExceptIfReceivedBeforeDate.HasValue
                 && string.IsNullOrEmpty(Model.ExceptIfRecipientAddressContainsWords)
                 && !Model.ExceptIfSentOnlyToMe
                 && string.IsNullOrEmpty(Model.ExceptIfSentTo)
                 && string.IsNullOrEmpty(Model.ExceptIfSubjectContainsWords)
                 && string.IsNullOrEmpty(Model.ExceptIfSubjectOrBodyContainsWords)
                 && !Model.ExceptIfWithImportance.HasValue
                 && !Model.ExceptIfWithinSizeRangeMaximum.HasValue
                 && !Model.ExceptIfWithinSizeRangeMinimum.HasValue
                 && !Model.ExceptIfWithSensitivity.HasValue);
    }

    /// <summary>
    /// A rule whose only action is StopProcessingRules still counts as having an action.
    /// </summary>
    private bool AnyAction()
    {
        return !(string.IsNullOrEmpty(Model.ApplyCategory)
                 && string.IsNullOrEmpty(Model.ApplySystemCategory)
                 && string.IsNullOrEmpty(Model.CopyToFolder)
                 && !Model.DeleteMessage
                 && string.IsNullOrEmpty(Model.DeleteSystemCategory)
                 && string.IsNullOrEmpty(Model.ForwardTo)
                 && string.IsNullOrEmpty(Model.ForwardAsAttachmentTo)
                 && !Model.MarkAsRead
                 && !Model.MarkImportance.HasValue
                 && string.IsNullOrEmpty(Model.MoveToFolder)
                 && !Model.PinMessage
                 && string.IsNullOrEmpty(Model.RedirectTo)
                 && string.IsNullOrEmpty(Model.SendTextMessageNotificationTo)
                 && !Model.StopProcessingRules);
    }

    /// <summary>
    /// Mirrors AnyExceptCondition field for field, but over the positive conditions, and an empty
    /// string counts the same as null.
    /// </summary>
    private bool AnyCondition()
    {
        return !(string.IsNullOrEmpty(Model.BodyContainsWords)
                 && !Model.FlaggedForAction.HasValue
                 && string.IsNullOrEmpty(Model.From)
                 && string.IsNullOrEmpty(Model.FromAddressContainsWords)
                 && string.IsNullOrEmpty(Model.FromSubscription)
                 && !Model.HasAttachment
                 && string.IsNullOrEmpty(Model.HasClassification)
                 && string.IsNullOrEmpty(Model.HeaderContainsWords)
                 && !Model.MessageTypeMatches.HasValue
                 && !Model.MyNameInCcBox
                 && !Model.MyNameInToBox
                 && !Model.MyNameInToOrCcBox
                 && !Model.MyNameNotInToBox
                 && !Model.ReceivedAfterDate.HasValue
                 && !Model.ReceivedBeforeDate.HasValue
                 && string.IsNullOrEmpty(Model.RecipientAddressContainsWords)
                 && !Model.SentOnlyToMe
                 && string.IsNullOrEmpty(Model.SentTo)
                 && string.IsNullOrEmpty(Model.SubjectContainsWords)
                 && string.IsNullOrEmpty(Model.SubjectOrBodyContainsWords)
                 && !Model.WithImportance.HasValue
                 && !Model.WithinSizeRangeMaximum.HasValue
                 && !Model.WithinSizeRangeMinimum.HasValue
                 && !Model.WithSensitivity.HasValue);
    }
}
