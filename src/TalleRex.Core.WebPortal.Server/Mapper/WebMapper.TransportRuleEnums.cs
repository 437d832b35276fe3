/*
 * Declares static conversions between the transport rule enums used by the web portal's DTOs (the
 * types ending in Ui) and their counterparts in the hosted-solution provider layer. Each method
 * takes one enum value and returns the matching value of the other type, with no shared state, so
 * the methods can be called in any order. Most enums get one method for each direction.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;
using ProviderBase = TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    /// <summary>
    /// Only the UI-to-provider direction is declared for the message type enum; nothing here turns
    /// a provider value of that type back into its Ui form.
    /// </summary>
    public static partial ProviderBase.ExchangeTransportRuleMessageTypeMatchesEnum ToExchangeTransportRuleMessageTypeMatchesEnum(ExchangeTransportRuleMessageTypeMatchesEnumUi source);
    public static partial ExchangeTransportRuleWithImportanceEnumUi ToExchangeTransportRuleWithImportanceEnumUi(ProviderBase.ExchangeTransportRuleWithImportanceEnum source);
    public static partial ProviderBase.ExchangeTransportRuleWithImportanceEnum ToExchangeTransportRuleWithImportanceEnum(ExchangeTransportRuleWithImportanceEnumUi source);

    /// <summary>
    /// Each of the remaining five enums gets a to-Ui method followed by its reverse, matching the
    /// importance pair above.
    /// </summary>
    public static partial ExchangeTransportRuleAddManagerAsRecipientTypeEnumUi ToExchangeTransportRuleAddManagerAsRecipientTypeEnumUi(ProviderBase.ExchangeTransportRuleAddManagerAsRecipientTypeEnum source);
    public static partial ProviderBase.ExchangeTransportRuleAddManagerAsRecipientTypeEnum ToExchangeTransportRuleAddManagerAsRecipientTypeEnum(ExchangeTransportRuleAddManagerAsRecipientTypeEnumUi source);
    public static partial ExchangeTransportRuleDisclaimerLocationEnumUi ToExchangeTransportRuleDisclaimerLocationEnumUi(ProviderBase.ExchangeTransportRuleDisclaimerLocationEnum source);
    public static partial ProviderBase.ExchangeTransportRuleDisclaimerLocationEnum ToExchangeTransportRuleDisclaimerLocationEnum(ExchangeTransportRuleDisclaimerLocationEnumUi source);
    public static partial ExchangeTransportRuleDisclaimerFallbackActionEnumUi ToExchangeTransportRuleDisclaimerFallbackActionEnumUi(ProviderBase.ExchangeTransportRuleDisclaimerFallbackActionEnum source);
    public static partial ProviderBase.ExchangeTransportRuleDisclaimerFallbackActionEnum ToExchangeTransportRuleDisclaimerFallbackActionEnum(ExchangeTransportRuleDisclaimerFallbackActionEnumUi source);
    public static partial ExchangeTransportRuleNotifySenderEnumUi ToExchangeTransportRuleNotifySenderEnumUi(ProviderBase.ExchangeTransportRuleNotifySenderEnum source);
    public static partial ProviderBase.ExchangeTransportRuleNotifySenderEnum ToExchangeTransportRuleNotifySenderEnum(ExchangeTransportRuleNotifySenderEnumUi source);
    public static partial ExchangeTransportRuleSenderRecipientSupervisionListEnumUi ToExchangeTransportRuleSenderRecipientSupervisionListEnumUi(ProviderBase.ExchangeTransportRuleSenderRecipientSupervisionListEnum source);
    public static partial ProviderBase.ExchangeTransportRuleSenderRecipientSupervisionListEnum ToExchangeTransportRuleSenderRecipientSupervisionListEnum(ExchangeTransportRuleSenderRecipientSupervisionListEnumUi source);
}
