namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums.Conditions;

/// <summary>
/// Written from its callers: the conditions, exceptions and actions that the transport rule editor's pickers offer on a
/// global rule (a template that ImportGlobalTransportRuleTemplates copies into other tenants, edited on pages that have no
/// organization). A choice made here, since no part names them: every member whose value is neither a tenant's account
/// nor a tenant object (message classification, outbound connector, rights protection template, data classification),
/// as neither can be picked without an organization nor carried to another tenant; the zero member aside.
/// </summary>
public static class GlobalTransportRuleAllowedOptions
{
    public static readonly ExchangeOnlineTransportRuleCondition[] Conditions = AllBut(
        ExchangeOnlineTransportRuleCondition.Unset,
        ExchangeOnlineTransportRuleCondition.ApplyIfFrom,
        ExchangeOnlineTransportRuleCondition.ApplyIfFromMemberOf,
        ExchangeOnlineTransportRuleCondition.ApplyIfSentTo,
        ExchangeOnlineTransportRuleCondition.ApplyIfSentToMemberOf,
        ExchangeOnlineTransportRuleCondition.ApplyIfAnyOfToHeader,
        ExchangeOnlineTransportRuleCondition.ApplyIfAnyOfToHeaderMemberOf,
        ExchangeOnlineTransportRuleCondition.ApplyIfAnyOfCcHeader,
        ExchangeOnlineTransportRuleCondition.ApplyIfAnyOfCcHeaderMemberOf,
        ExchangeOnlineTransportRuleCondition.ApplyIfAnyOfToCcHeader,
        ExchangeOnlineTransportRuleCondition.ApplyIfAnyOfToCcHeaderMemberOf,
        ExchangeOnlineTransportRuleCondition.ApplyIfBetween,
        ExchangeOnlineTransportRuleCondition.ApplyIfEvaluateUser,
        ExchangeOnlineTransportRuleCondition.ApplyIfHasClassification);

    public static readonly EOTransportRuleExceptCondition[] ExceptConditions = AllBut(
        EOTransportRuleExceptCondition.None,
        EOTransportRuleExceptCondition.ExceptIfFrom,
        EOTransportRuleExceptCondition.ExceptIfFromMemberOf,
        EOTransportRuleExceptCondition.ExceptIfSentTo,
        EOTransportRuleExceptCondition.ExceptIfSentToMemberOf,
        EOTransportRuleExceptCondition.ExceptIfMessageContainsDataClassifications,
        EOTransportRuleExceptCondition.ExceptIfAnyOfToHeader,
        EOTransportRuleExceptCondition.ExceptIfAnyOfToHeaderMemberOf,
        EOTransportRuleExceptCondition.ExceptIfAnyOfCcHeader,
        EOTransportRuleExceptCondition.ExceptIfAnyOfCcHeaderMemberOf,
        EOTransportRuleExceptCondition.ExceptIfAnyOfToCcHeader,
        EOTransportRuleExceptCondition.ExceptIfAnyOfToCcHeaderMemberOf,
        EOTransportRuleExceptCondition.ExceptIfBetweenMember,
        EOTransportRuleExceptCondition.ExceptIfManagerForEvaluatedUser,
        EOTransportRuleExceptCondition.ExceptIfHasClassification);

    public static readonly ExchangeOnlineTransportRuleAction[] Actions = AllBut(
        ExchangeOnlineTransportRuleAction.None,
        ExchangeOnlineTransportRuleAction.ActionModerateMessageByUser,
        ExchangeOnlineTransportRuleAction.ActionRedirectMessageTo,
        ExchangeOnlineTransportRuleAction.ActionRouteMessageOutboundConnector,
        ExchangeOnlineTransportRuleAction.ActionBlindCopyTo,
        ExchangeOnlineTransportRuleAction.ActionAddToRecipients,
        ExchangeOnlineTransportRuleAction.ActionCopyTo,
        ExchangeOnlineTransportRuleAction.ActionApplyClassification,
        ExchangeOnlineTransportRuleAction.ActionApplyRightsProtectionTemplate,
        ExchangeOnlineTransportRuleAction.ActionApplyRightsProtectionCustomizationTemplate,
        ExchangeOnlineTransportRuleAction.ActionGenerateIncidentReport);

    private static T[] AllBut<T>(params T[] excluded) where T : struct, Enum => Enum.GetValues<T>().Except(excluded).ToArray();
}
