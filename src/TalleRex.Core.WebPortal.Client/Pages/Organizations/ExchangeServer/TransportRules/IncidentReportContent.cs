namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.TransportRules;

/// <summary>
/// What an incident report of a transport rule carries. The names are the IncidentReportContent values the Exchange providers read back (ActionIncidentReportContent), which the editor matches case-sensitively.
/// </summary>
public enum IncidentReportContent
{
    Sender,
    Recipients,
    Subject,
    Cc,
    Bcc,
    Severity,
    Override,
    RuleDetections,
    FalsePositive,
    DataClassifications,
    IdMatch,
    AttachOriginalMail,
}
