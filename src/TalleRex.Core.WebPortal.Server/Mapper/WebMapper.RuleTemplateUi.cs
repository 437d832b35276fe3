/*
 * Maps an Exchange Online transport rule to a global template UI model, returning null for null
 * input and reducing the rule's error action to a flag.
 */
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    public static GlobalExchangeOnlineTransportRuleTemplateUi? ToGlobalExchangeOnlineTransportRuleTemplateUi(ExchangeOnlineTransportRule? source)
    {
        if (source == null) return null;

        var ruleTemplate = ToGlobalExchangeOnlineTransportRuleTemplateUiCore(source);
        // The flag is true for every error action mode except Normal, so Normal maps to false.
        ruleTemplate.RuleErrorAction = Safe(() => source.RuleErrorAction != ExchangeOnlineTransportRuleErrorActionModeEnum.Normal);
        return ruleTemplate;
    }
}
