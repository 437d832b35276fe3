using Riok.Mapperly.Abstractions;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;
using TalleRex.Providers.Base.ExchangeOnlineServices;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        //ExchangeOnline
        [MapperIgnoreTarget(nameof(ExchangeOnlineTransportRuleUi.RuleErrorAction))]
        private static partial ExchangeOnlineTransportRuleUi ToExchangeOnlineTransportRuleUiCore(ExchangeOnlineTransportRule source);
    }   
}
