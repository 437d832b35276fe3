/*
 * Declares an extension method whose body Mapperly generates, mapping an Exchange Online mailbox
 * rule from the provider layer to its web UI type.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using Riok.Mapperly.Abstractions;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    /// <summary>
    /// The property names differ, so this attribute tells Mapperly to copy SetStateAction into
    /// SetState; other properties are mapped by matching names.
    /// </summary>
    [MapProperty(nameof(TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxRule.SetStateAction), nameof(TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineMailboxRuleUi.SetState))]
    public static partial ExchangeOnlineMailboxRuleUi? ToExchangeOnlineMailboxRuleUi(this TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxRule? source);
}
