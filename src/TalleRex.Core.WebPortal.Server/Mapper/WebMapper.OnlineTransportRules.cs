/*
 * Converts Exchange Online transport rules to and from their portal UI form. Generated mapping
 * copies the shared members, then RuleErrorAction is set by hand, since the model holds an
 * error-action enum and the UI holds a bool. Null maps to null in both directions.
 */
using System.Diagnostics.CodeAnalysis;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using Riok.Mapperly.Abstractions;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        public static ExchangeOnlineTransportRuleUi? ToExchangeOnlineTransportRuleUi(
            this ExchangeOnlineTransportRule? source)
        {
            if (source is null)
            {
                return null;
            }
            var result = ToExchangeOnlineTransportRuleUiCore(source);
            // The flag is true for every mode except Ignore, so a rule set to Block shows as true.
            result.RuleErrorAction = Safe(() => source.RuleErrorAction != ExchangeOnlineTransportRuleErrorActionModeEnum.Ignore);
            return result;
        }

        /// <summary>
        /// The generated mapping skips RuleErrorAction, so ToExchangeOnlineTransportRule must set
        /// it after the core call.
        /// </summary>
        [MapperIgnoreTarget(nameof(ExchangeOnlineTransportRule.RuleErrorAction))]
        [return: NotNullIfNotNull(nameof(source))]
        private static partial ExchangeOnlineTransportRule? ToExchangeOnlineTransportRuleCore(
            ExchangeOnlineTransportRuleUi? source);

        public static ExchangeOnlineTransportRule? ToExchangeOnlineTransportRule(
            this ExchangeOnlineTransportRuleUi? source)
        {
            if (source is null)
            {
                return null;
            }
            var result = ToExchangeOnlineTransportRuleCore(source);
            // Only two modes come back: true becomes Block and false becomes Ignore, so any other
            // non-Ignore mode returns as Block after a round trip.
            result!.RuleErrorAction = (ExchangeOnlineTransportRuleErrorActionModeEnum)
                Safe(() => source.RuleErrorAction ? ExchangeOnlineTransportRuleErrorActionModeEnum.Block : ExchangeOnlineTransportRuleErrorActionModeEnum.Ignore);
            return result;
        }
    }
}
