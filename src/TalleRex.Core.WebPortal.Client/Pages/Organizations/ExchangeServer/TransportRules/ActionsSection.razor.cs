/*
 * Edits the actions part of a transport rule held in Rule and shows one editor per action that is
 * in use. Initialization copies Rule's account arrays into local lists, loads message
 * classifications and RMS templates through Controller, and works out from Rule's populated
 * properties which actions start shown. BuildRenderTree renders a dropdown of the actions not yet
 * shown, plus a container for each shown action whose delete callback clears that action's value
 * and hides it. Text, dropdown and checkbox editors write straight into Rule, but the account
 * lists, spam level, notify-sender choice and incident report stay in fields until PopulateModel
 * copies them into Rule, so the owner must call it before reading those properties.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.TransportRules;

public class ActionsSection : ComponentBase
{

    #region Parameters

    /// <summary>
    /// Edited in place by most editors; when null, every action helper returns an empty list and
    /// the component shows only a spinner.
    /// </summary>
    [Parameter, EditorRequired]
    public TransportRuleUi Rule { get; set; } = null!;

    /// <summary>
    /// Passed to both Controller lookups and to the AccountsList and IncidentReport children.
    /// </summary>
    [Parameter, EditorRequired]
    public int OrgItemId { get; set; }

    #endregion

    #region Dependency Injection

    /// <summary>
    /// Used only to show error toasts when initialization throws.
    /// </summary>
    [Inject]
    protected IJSRuntime Js { get; set; } = null!;

    /// <summary>
    /// Supplies the message classification and RMS template lists for this organization item.
    /// </summary>
    [Inject]
    protected ITransportRulesController Controller { get; set; } = null!;

    #endregion

    #region Fields

    //Actions Section
    private List<ExchangeAccountUi> _actionAddToRecipients = [];
    /// <summary>
    /// These account lists, like _moderateMessageByUser and _redirectToRecipients, are working
    /// copies of Rule's arrays; pickers and delete buttons change only the lists, and Rule sees the
    /// change only in PopulateModel.
    /// </summary>
    private List<ExchangeAccountUi> _actionBlindCopyTo = [];
    private List<ExchangeAccountUi> _actionCopyTo = [];

    /// <summary>
    /// Holds Rule.ActionSetSCL as an enum for the dropdown; it is cast back to int? in
    /// PopulateModel.
    /// </summary>
    private SclLevels? _applyIfSCLOver;

    /// <summary>
    /// Keyed by classification Identity; a missing DisplayName shows as an empty label.
    /// </summary>
    private DropdownItem<string>[] _messageClassifications = [];
    private List<ExchangeAccountUi> _moderateMessageByUser = [];

    /// <summary>
    /// Includes distribution lists; used for the redirect and add-to-To/Cc/Bcc pickers.
    /// </summary>
    protected ExchangeAccountOptions _options = new()
    {
        Mailboxes = true,
        Contacts = true,
        SharedMailboxs = true,
        Equipments = true,
        Rooms = true,
        DistributionLists = true
    };

    /// <summary>
    /// Same account types as _options but without distribution lists; used only for the
    /// forward-for-approval-to-people picker.
    /// </summary>
    protected ExchangeAccountOptions _mailboxesOptions = new()
    {
        Mailboxes = true,
        Contacts = true,
        SharedMailboxs = true,
        Equipments = true,
        Rooms = true
    };

    private List<ExchangeAccountUi> _redirectToRecipients = [];

    /// <summary>
    /// Working copy of Rule.ActionNotifySender; seeded in OnInitialized and written back in
    /// PopulateModel.
    /// </summary>
    private ExchangeTransportRuleNotifySenderEnumUi? _actionNotifySender;

    /// <summary>
    /// Reference to the rendered IncidentReport child, captured during rendering; it stays null
    /// until that section has been shown, and PopulateModel then leaves the incident report
    /// properties alone.
    /// </summary>
    private IncidentReport? _incidentReport;
    /// <summary>
    /// While true, BuildRenderTree renders only the spinner.
    /// </summary>
    private bool _isLoading;

    /// <summary>
    /// The first entry has a null key and the localized default label, followed by the templates
    /// returned by Controller.
    /// </summary>
    private DropdownItem<string>[] _rmsTemplates = [];

    /// <summary>
    /// Actions whose editors are currently rendered; GetActions leaves these out of the add
    /// dropdown.
    /// </summary>
    private HashSet<TransportRulesActions> _selectedActions = [];

    /// <summary>
    /// Maps each checkbox-only action to the bool property on TransportRuleUi that stands for it.
    /// Show sets that property to true, because the Get*Actions helpers count these actions as
    /// present only while the bool is true.
    /// </summary>
    protected Dictionary<TransportRulesActions, string> BooleanProperties = new()
    {
        { TransportRulesActions.ForwardForApprovalToManager, nameof(TransportRuleUi.ActionModerateMessageByManager) },
        { TransportRulesActions.DeleteWithoutNotification, nameof(TransportRuleUi.ActionDeleteMessage) },
        {
            TransportRulesActions.RequireTls,
            nameof(TransportRuleUi.ActionRouteMessageOutboundRequireTls)
        }
    };

    #endregion


    #region Life cycle methods

    #region OnInitializedAsync

    /// <summary>
    /// Blazor runs this after OnInitialized, so the SCL and notify-sender fields are already seeded
    /// when this runs.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // With no rule, nothing is loaded, _isLoading stays false, and the spinner comes from the
        // null check in BuildRenderTree.
        if (Rule is null) return;

        try
        {
            // Set before the first await, so the render Blazor does while the controller calls are
            // pending shows the spinner.
            _isLoading = true;

            // The null-forgiving operator assumes ConvertToList returns a list for these
            // properties; the result replaces the empty initial lists.
            _moderateMessageByUser = TransportRulesHelper.ConvertToList(Rule.ActionModerateMessageByUser)!;
            _redirectToRecipients = TransportRulesHelper.ConvertToList(Rule.ActionRedirectMessageTo)!;
            _actionBlindCopyTo = TransportRulesHelper.ConvertToList(Rule.ActionBlindCopyTo)!;
            _actionAddToRecipients = TransportRulesHelper.ConvertToList(Rule.ActionAddToRecipients)!;
            _actionCopyTo = TransportRulesHelper.ConvertToList(Rule.ActionCopyTo)!;

            // Classifications and templates load one after the other; if either call throws, the
            // code after it in the try block does not run.
            var messageClassificationsResponse = await Controller.GetMessageClassifications(OrgItemId);

            _messageClassifications = messageClassificationsResponse.Select(x =>
                new DropdownItem<string>(x.Identity, x.DisplayName ?? string.Empty)).ToArray();

            // The default entry goes first so it heads the RMS template dropdown.
            var rmsTemplates = new List<DropdownItem<string>>
            {
                new(null, LocalizationHelper.Localize(this, "Item.Default"))
            };

            var rmsTemplatesResponse = await Controller.GetRmsTemplates(OrgItemId);

            rmsTemplates.AddRange(rmsTemplatesResponse.Select(x => new DropdownItem<string>(x.Identity, x.Name ?? string.Empty)).ToList());

            _rmsTemplates = rmsTemplates.ToArray();

            // Runs last in the try block, so an exception from either lookup leaves
            // _selectedActions empty and no action editors show, even if Rule has actions.
            InitializeActions();
        }
        catch (Exception ex)
        {
            // The exception is reported to the user and not rethrown, so the component still
            // finishes loading.
            await ErrorHelper.ToastError(Js, ex);
        }


        // Cleared on both the success and the error path, so the page never stays on the spinner.
        _isLoading = false;

        await base.OnInitializedAsync();
    }

    #endregion

    #region OnInitialized

    /// <summary>
    /// Seeds the fields whose values the SCL and notify-sender editors bind to instead of Rule.
    /// </summary>
    protected override void OnInitialized()
    {
        if (Rule is not null)
        {
            // The int is cast straight to SclLevels with no range check. A stored 0 is still
            // copied here even though GetMessageActions does not show the spam level action for
            // it.
            if (Rule.ActionSetSCL is not null)
                _applyIfSCLOver = (SclLevels)Rule.ActionSetSCL;
            _actionNotifySender = Rule.ActionNotifySender;
        }

        base.OnInitialized();
    }

    #endregion

    #endregion

    #region Methods

    /// <summary>
    /// Replaces the whole set, discarding any actions that were shown before.
    /// </summary>
    private void InitializeActions()
    {
        _selectedActions = GetRulesActions().ToHashSet();
    }

    /// <summary>
    /// Gathers the actions implied by Rule's current values from all four helpers; each helper
    /// returns an empty list for a null Rule, so the result is empty then.
    /// </summary>
    private List<TransportRulesActions> GetRulesActions()
    {
        var result = GetMainActions();
        result.AddRange(GetMainExtraActions());
        result.AddRange(GetMessageExtraActions());
        result.AddRange(GetMessageActions());

        return result;
    }

    /// <summary>
    /// Header, classification, spam level and rights protection actions; each counts as present
    /// when its Rule value is set.
    /// </summary>
    private List<TransportRulesActions> GetMessageActions()
    {
        var result = new List<TransportRulesActions>();

        if (Rule is null) return result;

        //Actions
        if (!string.IsNullOrEmpty(Rule.ActionRemoveHeader))
            result.Add(TransportRulesActions.RemoveHeader);

        // Detection uses only the header name, so a header value without a name does not show the
        // action.
        if (!string.IsNullOrEmpty(Rule.ActionSetHeaderName))
            result.Add(TransportRulesActions.SetMessageHeader);

        if (Rule.ActionApplyClassification != null)
            result.Add(TransportRulesActions.ApplyClassification);

        // Only positive values count: a null, 0 or negative SCL leaves the spam level action
        // hidden.
        if (Rule.ActionSetSCL is > 0)
            result.Add(TransportRulesActions.SetSpamLevel);

        if (Rule.ActionApplyRightsProtectionTemplate != null)
            result.Add(TransportRulesActions.ApplyRightsProtection);

        return result;
    }

    /// <summary>
    /// TLS, subject prefix, disclaimer, notify-sender, incident report and notification actions.
    /// </summary>
    private List<TransportRulesActions> GetMessageExtraActions()
    {
        var result = new List<TransportRulesActions>();

        if (Rule is null) return result;

        //Actions
        if (Rule.ActionRouteMessageOutboundRequireTls) result.Add(TransportRulesActions.RequireTls);

        if (!string.IsNullOrEmpty(Rule.ActionPrependSubjectPrefix)) result.Add(TransportRulesActions.PrependSubjectPrefix);

        // The disclaimer counts as present only when its text is non-empty; location and fallback
        // action alone do not show it.
        if (!string.IsNullOrEmpty(Rule.ActionHtmlDisclaimerText))
            result.Add(TransportRulesActions.ApplyDisclaimer);

        if (Rule.ActionNotifySender != null)
            result.Add(TransportRulesActions.NotifySenderWithTip);

        if (Rule.ActionGenerateIncidentReport != null) result.Add(TransportRulesActions.GenerateIncidentReport);

        if (!string.IsNullOrEmpty(Rule.ActionGenerateNotification))
            result.Add(TransportRulesActions.NotifyRecipient);

        return result;
    }

    /// <summary>
    /// Approval, redirect and reject actions; for the account arrays, both a null and an empty
    /// array mean the action is absent.
    /// </summary>
    private List<TransportRulesActions> GetMainActions()
    {
        var result = new List<TransportRulesActions>();

        if (Rule is null) return result;

        //Actions
        if (Rule.ActionModerateMessageByUser != null && Rule.ActionModerateMessageByUser.Any())
            result.Add(TransportRulesActions.ForwardForApprovalToPeople);

        if (Rule.ActionModerateMessageByManager)
            result.Add(TransportRulesActions.ForwardForApprovalToManager);

        if (Rule.ActionRedirectMessageTo != null && Rule.ActionRedirectMessageTo.Any())
            result.Add(TransportRulesActions.RedirectToRecipients);

        if (!string.IsNullOrEmpty(Rule.ActionRejectMessageReasonText))
            result.Add(TransportRulesActions.RejectWithExplanation);

        // Reason text and enhanced status code are detected separately, so a rule can show both
        // reject editors.
        if (!string.IsNullOrEmpty(Rule.ActionRejectMessageEnhancedStatusCode))
            result.Add(TransportRulesActions.RejectWithStatusCode);

        return result;
    }

    /// <summary>
    /// Delete, To/Cc/Bcc recipient and add-manager actions.
    /// </summary>
    private List<TransportRulesActions> GetMainExtraActions()
    {
        var result = new List<TransportRulesActions>();

        if (Rule is null) return result;

        if (Rule.ActionDeleteMessage)
            result.Add(TransportRulesActions.DeleteWithoutNotification);

        if (Rule.ActionBlindCopyTo is not null && Rule.ActionBlindCopyTo.Any())
            result.Add(TransportRulesActions.AddRecipientsToBcc);

        if (Rule.ActionAddToRecipients is not null && Rule.ActionAddToRecipients.Any())
            result.Add(TransportRulesActions.AddRecipientsToTo);

        if (Rule.ActionCopyTo is not null && Rule.ActionCopyTo.Any())
            result.Add(TransportRulesActions.AddRecipientsToCC);

        if (Rule.ActionAddManagerAsRecipientType is not null)
            result.Add(TransportRulesActions.AddManagerAsRecipient);

        return result;
    }

    /// <summary>
    /// Lists every enum value not already shown, in Enum.GetValues order, each labelled with its
    /// localized name; it is rebuilt on every render, so a shown action drops out and a hidden one
    /// comes back.
    /// </summary>
    protected DropdownItem<TransportRulesActions>[] GetActions()
    {
        return Enum.GetValues<TransportRulesActions>()
            .Where(item => !_selectedActions.Contains(item))
            .Select(item => new DropdownItem<TransportRulesActions>(item, LocalizationHelper.Localize(item))).ToArray();
    }

    /// <summary>
    /// Adding an action already in the set changes nothing.
    /// </summary>
    protected void Show(TransportRulesActions? action)
    {
        if (action is null) return;
        _selectedActions.Add(action.Value);


        // For checkbox-only actions, the mapped bool is set through reflection so that Rule
        // records the action at once; if the property is missing or not a bool, nothing is set.
        if (BooleanProperties.TryGetValue(action.Value, out var propertyName))
        {
            var property = typeof(TransportRuleUi).GetProperty(propertyName);
            if (property != null && property.PropertyType == typeof(bool))
                property.SetValue(Rule, true);
        }
    }

    /// <summary>
    /// A null action always counts as not shown.
    /// </summary>
    protected bool IsShown(TransportRulesActions? action)
    {
        return action is not null && _selectedActions.Contains(action.Value);
    }

    /// <summary>
    /// Only removes the editor from the set; each delete callback clears the related value before
    /// calling this.
    /// </summary>
    protected void Hide(TransportRulesActions? action)
    {
        if (action is not null)
            _selectedActions.Remove(action.Value);
    }

    /// <summary>
    /// Copies the working fields into Rule; values edited directly on Rule are already there and
    /// are left alone.
    /// </summary>
    public void PopulateModel()
    {
        if (Rule is null) return;

        Rule.ActionModerateMessageByUser = TransportRulesHelper.ConvertToArray(_moderateMessageByUser);
        Rule.ActionRedirectMessageTo = TransportRulesHelper.ConvertToArray(_redirectToRecipients);
        Rule.ActionBlindCopyTo = TransportRulesHelper.ConvertToArray(_actionBlindCopyTo);
        Rule.ActionAddToRecipients = TransportRulesHelper.ConvertToArray(_actionAddToRecipients);
        Rule.ActionCopyTo = TransportRulesHelper.ConvertToArray(_actionCopyTo);
        // A null field writes null; otherwise the enum's numeric value is stored.
        Rule.ActionSetSCL = (int?)_applyIfSCLOver;
        // Incident report properties are written only if the child component has been rendered and
        // captured.
        if (_incidentReport is not null)
        {
            Rule.ActionIncidentReportContent = _incidentReport.GetContentTypes();
            Rule.ActionGenerateIncidentReport = _incidentReport.GetAccount();
        }

        // Always overwrites Rule, so clearing the field also clears Rule's value.
        Rule.ActionNotifySender = _actionNotifySender;
    }

    /// <summary>
    /// Reads Rule, not _selectedActions, so an action that has been shown but has no value yet does
    /// not count. Account lists edited since the last PopulateModel also do not count: adding Bcc
    /// recipients without calling PopulateModel leaves Rule.ActionBlindCopyTo unchanged.
    /// </summary>
    public bool ActionExists()
    {
        return GetRulesActions().Any();
    }

    #endregion

    #region Rendering

    /// <summary>
    /// Each action block opens its own region with a fixed, spaced sequence number, so the diff
    /// matches editors across renders even when other blocks are added or removed.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Covers both the wait for the controller lookups and a null Rule.
        if (Rule is null || _isLoading)
        {
            builder.OpenComponent<Spinner>(0);
            builder.CloseComponent();
            return;
        }

        // Choosing an item calls Show; the EventCallback re-renders this component, which drops
        // the item from the list and shows its editor.
        builder.OpenComponent<TransportRuleDropdownButton<TransportRulesActions>>(1);
        builder.AddComponentParameter(2, "Items", GetActions());
        builder.AddComponentParameter(3, "Show",
            EventCallback.Factory.Create<TransportRulesActions>(this, action => Show(action)));
        builder.CloseComponent();

        // The For expression points at Rule's array, but the picker edits _moderateMessageByUser,
        // which only reaches Rule through PopulateModel.
        if (IsShown(TransportRulesActions.ForwardForApprovalToPeople))
            RenderRuleContainer(builder, 4, () => Rule.ActionModerateMessageByUser, () =>
                {
                    // Deleting empties the working list, so the next PopulateModel writes the
                    // converted empty list into Rule.
                    _moderateMessageByUser = [];
                    Hide(TransportRulesActions.ForwardForApprovalToPeople);
                },
                AccountsListContent(_mailboxesOptions, () => _moderateMessageByUser,
                    value => _moderateMessageByUser = value));

        // Checkbox rules bind the bool directly on Rule; deleting sets it false so GetMainActions
        // no longer counts it.
        if (IsShown(TransportRulesActions.ForwardForApprovalToManager))
            RenderCheckBoxRule(builder, 14, () => Rule.ActionModerateMessageByManager,
                () => Rule.ActionModerateMessageByManager,
                value => Rule.ActionModerateMessageByManager = value, () =>
                {
                    Rule.ActionModerateMessageByManager = false;
                    Hide(TransportRulesActions.ForwardForApprovalToManager);
                });

        // The redirect and To/Cc/Bcc pickers use _options, which also allows distribution lists.
        if (IsShown(TransportRulesActions.RedirectToRecipients))
            RenderRuleContainer(builder, 21, () => Rule.ActionRedirectMessageTo, () =>
                {
                    _redirectToRecipients = [];
                    Hide(TransportRulesActions.RedirectToRecipients);
                },
                AccountsListContent(_options, () => _redirectToRecipients,
                    value => _redirectToRecipients = value));

        // Text editors such as this one write to Rule on each change, and deleting sets the value
        // to null.
        if (IsShown(TransportRulesActions.RejectWithExplanation))
            RenderRuleContainer(builder, 31, () => Rule.ActionRejectMessageReasonText, () =>
                {
                    Rule.ActionRejectMessageReasonText = null;
                    Hide(TransportRulesActions.RejectWithExplanation);
                },
                TextInputContent(() => Rule.ActionRejectMessageReasonText,
                    value => Rule.ActionRejectMessageReasonText = value));

        if (IsShown(TransportRulesActions.RejectWithStatusCode))
            RenderRuleContainer(builder, 38, () => Rule.ActionRejectMessageEnhancedStatusCode, () =>
                {
                    Rule.ActionRejectMessageEnhancedStatusCode = null;
                    Hide(TransportRulesActions.RejectWithStatusCode);
                },
                TextInputContent(() => Rule.ActionRejectMessageEnhancedStatusCode,
                    value => Rule.ActionRejectMessageEnhancedStatusCode = value));

        if (IsShown(TransportRulesActions.DeleteWithoutNotification))
            RenderCheckBoxRule(builder, 45, () => Rule.ActionDeleteMessage,
                () => Rule.ActionDeleteMessage,
                value => Rule.ActionDeleteMessage = value, () =>
                {
                    Rule.ActionDeleteMessage = false;
                    Hide(TransportRulesActions.DeleteWithoutNotification);
                });

        if (IsShown(TransportRulesActions.AddRecipientsToBcc))
            RenderRuleContainer(builder, 52, () => Rule.ActionBlindCopyTo, () =>
                {
                    _actionBlindCopyTo = [];
                    Hide(TransportRulesActions.AddRecipientsToBcc);
                },
                AccountsListContent(_options, () => _actionBlindCopyTo,
                    value => _actionBlindCopyTo = value));

        if (IsShown(TransportRulesActions.AddRecipientsToTo))
            RenderRuleContainer(builder, 62, () => Rule.ActionAddToRecipients, () =>
                {
                    _actionAddToRecipients = [];
                    Hide(TransportRulesActions.AddRecipientsToTo);
                },
                AccountsListContent(_options, () => _actionAddToRecipients,
                    value => _actionAddToRecipients = value));

        if (IsShown(TransportRulesActions.AddRecipientsToCC))
            RenderRuleContainer(builder, 72, () => Rule.ActionCopyTo, () =>
                {
                    _actionCopyTo = [];
                    Hide(TransportRulesActions.AddRecipientsToCC);
                },
                AccountsListContent(_options, () => _actionCopyTo,
                    value => _actionCopyTo = value));

        // The dropdown offers the values of ExchangeTransportRuleAddManagerAsRecipientTypeEnumUi;
        // deleting sets the value to null, which GetMainExtraActions reads as absent.
        if (IsShown(TransportRulesActions.AddManagerAsRecipient))
            RenderRuleContainer(builder, 82, () => Rule.ActionAddManagerAsRecipientType, () =>
                {
                    Rule.ActionAddManagerAsRecipientType = null;
                    Hide(TransportRulesActions.AddManagerAsRecipient);
                },
                DropdownEnumContent<ExchangeTransportRuleAddManagerAsRecipientTypeEnumUi>(
                    () => Rule.ActionAddManagerAsRecipientType,
                    value => Rule.ActionAddManagerAsRecipientType = value));

        if (IsShown(TransportRulesActions.RemoveHeader))
            RenderRuleContainer(builder, 89, () => Rule.ActionRemoveHeader, () =>
                {
                    Rule.ActionRemoveHeader = null;
                    Hide(TransportRulesActions.RemoveHeader);
                },
                TextInputContent(() => Rule.ActionRemoveHeader,
                    value => Rule.ActionRemoveHeader = value));

        // A custom fragment edits the header name and value together; the container's For targets
        // only the name.
        if (IsShown(TransportRulesActions.SetMessageHeader))
        {
            RenderFragment headerContent = content =>
            {
                content.OpenComponent<SetMessageHeader>(0);
                content.AddComponentParameter(1, "HeaderName", Rule.ActionSetHeaderName);
                content.AddComponentParameter(2, "HeaderNameChanged",
                    EventCallback.Factory.Create<string>(this, value => Rule.ActionSetHeaderName = value));
                content.AddComponentParameter(3, "HeaderValue", Rule.ActionSetHeaderValue);
                content.AddComponentParameter(4, "HeaderValueChanged",
                    EventCallback.Factory.Create<string>(this, value => Rule.ActionSetHeaderValue = value));
                content.CloseComponent();
            };

            RenderRuleContainer(builder, 96, () => Rule.ActionSetHeaderName, () =>
            {
                // Both parts are cleared so that no header value is left behind without a name.
                Rule.ActionSetHeaderName = null;
                Rule.ActionSetHeaderValue = null;
                Hide(TransportRulesActions.SetMessageHeader);
            }, headerContent);
        }

        if (IsShown(TransportRulesActions.ApplyClassification))
            RenderRuleContainer(builder, 105, () => Rule.ActionApplyClassification, () =>
                {
                    Rule.ActionApplyClassification = null;
                    Hide(TransportRulesActions.ApplyClassification);
                },
                DropdownContent(_messageClassifications, () => Rule.ActionApplyClassification,
                    value => Rule.ActionApplyClassification = value));

        // The For expression targets Rule.ActionSetSCL, while the dropdown edits _applyIfSCLOver,
        // which reaches Rule only in PopulateModel.
        if (IsShown(TransportRulesActions.SetSpamLevel))
            RenderRuleContainer(builder, 113, () => Rule.ActionSetSCL, () =>
                {
                    // Clearing the field means the next PopulateModel writes null to
                    // Rule.ActionSetSCL.
                    _applyIfSCLOver = null;
                    Hide(TransportRulesActions.SetSpamLevel);
                },
                DropdownEnumContent<SclLevels>(() => _applyIfSCLOver, value => _applyIfSCLOver = value));

        // Uses the loaded template list, whose first entry has a null key.
        if (IsShown(TransportRulesActions.ApplyRightsProtection))
            RenderRuleContainer(builder, 120, () => Rule.ActionApplyRightsProtectionTemplate, () =>
                {
                    Rule.ActionApplyRightsProtectionTemplate = null;
                    Hide(TransportRulesActions.ApplyRightsProtection);
                },
                DropdownContent(_rmsTemplates, () => Rule.ActionApplyRightsProtectionTemplate,
                    value => Rule.ActionApplyRightsProtectionTemplate = value));

        // Also listed in BooleanProperties, so adding it from the dropdown already sets the flag
        // to true.
        if (IsShown(TransportRulesActions.RequireTls))
            RenderCheckBoxRule(builder, 128, () => Rule.ActionRouteMessageOutboundRequireTls,
                () => Rule.ActionRouteMessageOutboundRequireTls,
                value => Rule.ActionRouteMessageOutboundRequireTls = value, () =>
                {
                    Rule.ActionRouteMessageOutboundRequireTls = false;
                    Hide(TransportRulesActions.RequireTls);
                });

        if (IsShown(TransportRulesActions.PrependSubjectPrefix))
            RenderRuleContainer(builder, 135, () => Rule.ActionPrependSubjectPrefix, () =>
                {
                    Rule.ActionPrependSubjectPrefix = null;
                    Hide(TransportRulesActions.PrependSubjectPrefix);
                },
                TextInputContent(() => Rule.ActionPrependSubjectPrefix,
                    value => Rule.ActionPrependSubjectPrefix = value));

        // The disclaimer has three linked settings, location, text and fallback action, each bound
        // two-way to Rule.
        if (IsShown(TransportRulesActions.ApplyDisclaimer))
        {
            RenderFragment disclaimerContent = content =>
            {
                content.OpenComponent<SetDisclaimer>(0);
                content.AddComponentParameter(1, "DisclaimerLocation", Rule.ActionHtmlDisclaimerLocation);
                content.AddComponentParameter(2, "DisclaimerLocationChanged",
                    EventCallback.Factory.Create<ExchangeTransportRuleDisclaimerLocationEnumUi?>(this,
                        value => Rule.ActionHtmlDisclaimerLocation = value));
                content.AddComponentParameter(3, "DisclaimerText", Rule.ActionHtmlDisclaimerText);
                content.AddComponentParameter(4, "DisclaimerTextChanged",
                    EventCallback.Factory.Create<string>(this, value => Rule.ActionHtmlDisclaimerText = value));
                content.AddComponentParameter(5, "FallbackAction", Rule.ActionHtmlDisclaimerFallbackAction);
                content.AddComponentParameter(6, "FallbackActionChanged",
                    EventCallback.Factory.Create<ExchangeTransportRuleDisclaimerFallbackActionEnumUi?>(this,
                        value => Rule.ActionHtmlDisclaimerFallbackAction = value));
                content.CloseComponent();
            };

            RenderRuleContainer(builder, 142, () => Rule.ActionHtmlDisclaimerText, () =>
            {
                // All three are cleared because only the text decides whether the action is
                // detected again.
                Rule.ActionHtmlDisclaimerText = null;
                Rule.ActionHtmlDisclaimerFallbackAction = null;
                Rule.ActionHtmlDisclaimerLocation = null;
                Hide(TransportRulesActions.ApplyDisclaimer);
            }, disclaimerContent);
        }

        // The dropdown edits _actionNotifySender; Rule takes its value in PopulateModel.
        if (IsShown(TransportRulesActions.NotifySenderWithTip))
            RenderRuleContainer(builder, 153, () => Rule.ActionNotifySender, () =>
                {
                    // Both are cleared: clearing only Rule would be undone when PopulateModel
                    // copies the field back.
                    Rule.ActionNotifySender = null;
                    _actionNotifySender = null;
                    Hide(TransportRulesActions.NotifySenderWithTip);
                },
                DropdownEnumContent<ExchangeTransportRuleNotifySenderEnumUi>(() => _actionNotifySender,
                    value => _actionNotifySender = value));

        // The child gets the Rule values as its starting state; its edits are read back later
        // through GetContentTypes and GetAccount in PopulateModel.
        if (IsShown(TransportRulesActions.GenerateIncidentReport))
        {
            RenderFragment incidentReportContent = content =>
            {
                content.OpenComponent<IncidentReport>(0);
                content.AddComponentParameter(1, "OrgItemId", OrgItemId);
                content.AddComponentParameter(2, "ReportTypes", Rule.ActionIncidentReportContent);
                content.AddComponentParameter(3, "SelectedAccount", Rule.ActionGenerateIncidentReport);
                // Captures the child instance so that PopulateModel and the delete callback can
                // reach it.
                content.AddComponentReferenceCapture(4, value => _incidentReport = (IncidentReport)value);
                content.CloseComponent();
            };

            RenderRuleContainer(builder, 160, () => Rule.ActionGenerateIncidentReport, () =>
            {
                Rule.ActionGenerateIncidentReport = null;
                Rule.ActionIncidentReportContent = null;
                // The null-forgiving operator relies on the reference having been captured when
                // this section rendered.
                _incidentReport!.Reset();
                Hide(TransportRulesActions.GenerateIncidentReport);
            }, incidentReportContent);
        }

        // The notification text is edited in a multi-line text area bound straight to Rule.
        if (IsShown(TransportRulesActions.NotifyRecipient))
        {
            RenderFragment notificationContent = content =>
            {
                content.OpenComponent<TextAreaInput>(0);
                content.AddComponentParameter(1, "Value", Rule.ActionGenerateNotification);
                content.AddComponentParameter(2, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, value => Rule.ActionGenerateNotification = value));
                content.CloseComponent();
            };

            RenderRuleContainer(builder, 169, () => Rule.ActionGenerateNotification, () =>
            {
                Rule.ActionGenerateNotification = null;
                Hide(TransportRulesActions.NotifyRecipient);
            }, notificationContent);
        }
    }

    /// <summary>
    /// The region scopes the fixed child sequence numbers 0 to 3 under the caller's sequence, so
    /// several containers can share them; deleteClicked becomes an EventCallback, which re-renders
    /// this component after it runs.
    /// </summary>
    private void RenderRuleContainer<TValue>(RenderTreeBuilder builder, int sequence,
        Expression<Func<TValue>> forExpression, Action deleteClicked, RenderFragment childContent)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<RuleContainerFor<TValue>>(0);
        builder.AddComponentParameter(1, "For", forExpression);
        builder.AddComponentParameter(2, "DeleteClicked", EventCallback.Factory.Create(this, deleteClicked));
        builder.AddComponentParameter(3, "ChildContent", childContent);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Unlike RenderRuleContainer, this wraps the checkbox in a RuleContainer with no For
    /// expression and passes the content through AddAttribute.
    /// </summary>
    private void RenderCheckBoxRule(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> forExpression,
        Func<bool> getValue, Action<bool> setValue, Action deleteClicked)
    {
        // getValue runs each time the fragment renders, so the checkbox shows the current value
        // rather than the value when the fragment was built.
        RenderFragment childContent = content =>
        {
            content.OpenComponent<CheckBoxFor<bool>>(0);
            content.AddComponentParameter(1, "For", forExpression);
            content.AddComponentParameter(2, "Value", getValue());
            content.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create(this, setValue));
            content.CloseComponent();
        };

        builder.OpenRegion(sequence);
        builder.OpenComponent<RuleContainer>(0);
        builder.AddComponentParameter(1, "DeleteClicked", EventCallback.Factory.Create(this, deleteClicked));
        builder.AddAttribute(2, "ChildContent", childContent);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// getAccounts is called when the fragment renders, not when it is built, so the picker
    /// receives the list that replaced the old one after a change.
    /// </summary>
    private RenderFragment AccountsListContent(ExchangeAccountOptions options, Func<List<ExchangeAccountUi>> getAccounts,
        Action<List<ExchangeAccountUi>> setAccounts) => content =>
    {
        content.OpenComponent<AccountsList>(0);
        content.AddComponentParameter(1, "Options", options);
        content.AddComponentParameter(2, "HideIfGridEmpty", true);
        content.AddComponentParameter(3, "OrgItemId", OrgItemId);
        content.AddComponentParameter(4, "Accounts", getAccounts());
        content.AddComponentParameter(5, "AccountsChanged",
            EventCallback.Factory.Create<List<ExchangeAccountUi>>(this, setAccounts));
        content.CloseComponent();
    };

    /// <summary>
    /// Backs each plain-text action; the setter goes through an EventCallback, so each change also
    /// re-renders this component.
    /// </summary>
    private RenderFragment TextInputContent(Func<string?> getValue, Action<string?> setValue) => content =>
    {
        content.OpenComponent<TextInput<string>>(0);
        content.AddComponentParameter(1, "Value", getValue());
        content.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create(this, setValue));
        content.CloseComponent();
    };

    /// <summary>
    /// Shared by the classification and RMS template editors; the selected key is the item's
    /// Identity string.
    /// </summary>
    private RenderFragment DropdownContent(DropdownItem<string>[] items, Func<string?> getValue,
        Action<string?> setValue) => content =>
    {
        content.OpenComponent<Dropdown<string>>(0);
        content.AddComponentParameter(1, "Items", items);
        content.AddComponentParameter(2, "SelectedKey", getValue());
        content.AddComponentParameter(3, "SelectedKeyChanged", EventCallback.Factory.Create(this, setValue));
        content.CloseComponent();
    };

    /// <summary>
    /// The struct, Enum constraint lets the fragment bind a nullable enum, with null meaning no
    /// value chosen.
    /// </summary>
    private RenderFragment DropdownEnumContent<TEnum>(Func<TEnum?> getValue, Action<TEnum?> setValue)
        where TEnum : struct, Enum => content =>
    {
        content.OpenComponent<DropdownEnum<TEnum>>(0);
        content.AddComponentParameter(1, "Value", getValue());
        content.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create(this, setValue));
        content.CloseComponent();
    };

    #endregion
}
