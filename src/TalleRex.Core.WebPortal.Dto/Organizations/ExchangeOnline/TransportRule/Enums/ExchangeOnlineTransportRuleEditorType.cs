/*
 * Editor kinds numbered 0 to 18: plain Number (the default), Bool and Text come first, then the
 * dedicated kinds up to AdComparison 16, HtmlDisclaimer 17 and IncidentReport 18.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;

public enum ExchangeOnlineTransportRuleEditorType
{
    Number = 0,
    Bool = 1,
    Text = 2,
    TextArea = 3,
    IpRange = 4,
    Enum = 5,
    EOAccount = 6,
    MessageClassification = 7,
    RmsTemplate = 8,
    OutboundConnector = 9,
    OmeConfiguration = 10,
    UserEvaluate = 11,
    BetweenEOAccounts = 12,
    Property = 13,
    SensitiveProperty = 14,
    Header = 15,
    AdComparison = 16,
    HtmlDisclaimer = 17,
    IncidentReport = 18
}
