/*
 * Incident report content items numbered 0 to 11, from Sender as the default to AttachOriginalMail
 * at 11; the type is not [Flags], so each value is one item.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;

public enum ExchangeOnlineTransportRuleIncidentReportContent
{
    Sender = 0,
    Recipients = 1,
    Subject = 2,
    Cc = 3,
    Bcc = 4,
    Severity = 5,
    Override = 6,
    RuleDetections = 7,
    FalsePositive = 8,
    DataClassifications = 9,
    IdMatch = 10,
    AttachOriginalMail = 11
}
