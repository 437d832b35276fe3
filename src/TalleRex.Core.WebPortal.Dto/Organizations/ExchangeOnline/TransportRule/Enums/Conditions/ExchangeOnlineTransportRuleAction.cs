/*
 * Transport rule actions: None is 0 and the default, and each real action, prefixed Action, takes
 * a value from 1 to 26.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums.Conditions;

public enum ExchangeOnlineTransportRuleAction
{
    None = 0,
    ActionModerateMessageByUser = 1,
    ActionModerateMessageByManager = 2,
    ActionRedirectMessageTo = 3,
    ActionQuarantine = 4,
    ActionRouteMessageOutboundConnector = 5,
    /// <summary>
    /// The two reject actions sit side by side: 6 gives a reason text and 7 gives an enhanced
    /// status code.
    /// </summary>
    ActionRejectMessageReasonText = 6,
    ActionRejectMessageEnhancedStatusCode = 7,
    ActionDeleteMessage = 8,
    ActionBlindCopyTo = 9,
    ActionAddToRecipients = 10,
    ActionCopyTo = 11,
    ActionAddManagerAsRecipientType = 12,
    ActionRemoveHeader = 13,
    ActionSetHeader = 14,
    ActionApplyClassification = 15,
    ActionSetSCL = 16,
    ActionApplyRightsProtectionTemplate = 17,
    ActionApplyRightsProtectionCustomizationTemplate = 18,
    ActionRouteMessageOutboundRequireTls = 19,
    ActionApplyOME = 20,
    /// <summary>
    /// The OME actions are one to apply (20) and two to remove, 21 and 22 (OMEv2).
    /// </summary>
    ActionRemoveOME = 21,
    ActionRemoveOMEv2 = 22,
    ActionPrependSubjectPrefix = 23,
    ActionHtmlDisclaimer = 24,
    ActionGenerateIncidentReport = 25,
    ActionGenerateNotification = 26
}
