namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.TransportRules;

/// <summary>
/// Written from its callers: the actions a transport rule can take, as the rule editor's actions section names them.
/// </summary>
public enum TransportRulesActions
{
    ForwardForApprovalToManager,
    DeleteWithoutNotification,
    RequireTls,
    RemoveHeader,
    SetMessageHeader,
    ApplyClassification,
    SetSpamLevel,
    ApplyRightsProtection,
    PrependSubjectPrefix,
    ApplyDisclaimer,
    NotifySenderWithTip,
    GenerateIncidentReport,
    NotifyRecipient,
    ForwardForApprovalToPeople,
    RedirectToRecipients,
    RejectWithExplanation,
    RejectWithStatusCode,
    AddRecipientsToBcc,
    AddRecipientsToTo,
    AddRecipientsToCC,
    AddManagerAsRecipient,
}
