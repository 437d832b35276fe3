namespace TalleRex.Core.WebPortal.Server.Mapper
{
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;
    using Riok.Mapperly.Abstractions;
    using TalleRex.Base;
    using TalleRex.Providers.Base.ExchangeOnlineServices;

    public static partial class WebMapper
    {
        // ---------------------------------------------------------
        // EXCHANGE ONLINE - MAILBOX
        // ---------------------------------------------------------
        public static partial Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineMailboxRuleInstanceUi? ToExchangeOnlineMailboxRuleInstanceUi(ExchangeOnlineMailboxRuleInstance? source);
    }

}
