using Riok.Mapperly.Abstractions;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;
using TalleRex.Providers.Base.ExchangeOnlineServices;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    /// <summary>
    /// Konvertiert ein UI-Template in einen Provider-Datensatz.
    /// </summary>
    [MapperIgnoreTarget(nameof(ExchangeOnlineTransportRule.RuleErrorAction))]
    private static partial ExchangeOnlineTransportRule? ToExchangeOnlineTransportRuleCore(
        GlobalExchangeOnlineTransportRuleTemplateUi? source);
}
