/*
 * Converts lists of Exchange Online provider records (accounts, distribution groups, email
 * addresses, mailbox items and transport rule parameters) into the portal's display collections.
 * Each helper applies the same pattern: a null input yields an empty collection, otherwise each
 * element is passed through a per-item converter such as ToEOAccount or ToExchangeOnlineAccountUi.
 * Several helpers have identical bodies, so editing one leaves the others unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Providers.Base.ExchangeOnlineServices;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    /// <summary>
    /// A null list returns an empty array rather than null, so callers can enumerate the result
    /// without checking. A list of three accounts yields a three-element array in the same order,
    /// because Select keeps the source order.
    /// </summary>
    private static EOAccount[] AsAutoMapper592(List<ExchangeOnlineAccount> source)
    {
        return source == null ? [] : source.Select(x => ToEOAccount(x)).ToArray();
    }

    private static EOAccount[] AsAutoMapper593(List<ExchangeOnlineAccount> source)
    {
        return source == null ? [] : source.Select(x => ToEOAccount(x)).ToArray();
    }

    private static ExchangeOnlineAccountUi[] AsAutoMapper594(List<ExchangeOnlineAccount> source)
    {
        return source == null ? [] : source.Select(x => ToExchangeOnlineAccountUi(x)).ToArray();
    }

    /// <summary>
    /// Both branches return a new List, so an empty result is a real list that callers can add to.
    /// ToList runs the conversion immediately, so later changes to the source list do not change
    /// the result.
    /// </summary>
    private static List<EOAccount> AsAutoMapper595(List<ExchangeOnlineAccount> source)
    {
        return source == null ? [] : source.Select(x => ToEOAccount(x)).ToList();
    }

    private static EOAccount[] AsAutoMapper596(List<ExchangeOnlineAccount> source)
    {
        return source == null ? [] : source.Select(x => ToEOAccount(x)).ToArray();
    }

    private static EOAccount[] AsAutoMapper597(List<ExchangeOnlineAccount> source)
    {
        return source == null ? [] : source.Select(x => ToEOAccount(x)).ToArray();
    }

    private static ExchangeOnlineAccountUi[] AsAutoMapper598(List<ExchangeOnlineAccount> source)
    {
        return source == null ? [] : source.Select(x => ToExchangeOnlineAccountUi(x)).ToArray();
    }

    private static List<EOAccount> AsAutoMapper599(List<ExchangeOnlineAccount> source)
    {
        return source == null ? [] : source.Select(x => ToEOAccount(x)).ToList();
    }

    /// <summary>
    /// Distribution groups become the same EOAccount type as accounts. The compiler picks the
    /// ToEOAccount call that matches ExchangeOnlineDistributionGroup, so groups and accounts can
    /// share one output type.
    /// </summary>
    private static List<EOAccount> AsAutoMapper600(List<ExchangeOnlineDistributionGroup> source)
    {
        return source == null ? [] : source.Select(x => ToEOAccount(x)).ToList();
    }

    private static List<EOAccount> AsAutoMapper601(List<ExchangeOnlineDistributionGroup> source)
    {
        return source == null ? [] : source.Select(x => ToEOAccount(x)).ToList();
    }

    /// <summary>
    /// The array and List variants run the same per-item conversion and differ only in the
    /// collection type they return.
    /// </summary>
    private static ExchangeOnlineEmailAddressUi[] AsAutoMapper602(List<ExchangeOnlineEmailAddress> source)
    {
        return source == null ? [] : source.Select(x => ToExchangeOnlineEmailAddressUi(x)).ToArray();
    }

    private static List<ExchangeOnlineEmailAddressUi> AsAutoMapper603(List<ExchangeOnlineEmailAddress> source)
    {
        return source == null ? [] : source.Select(x => ToExchangeOnlineEmailAddressUi(x)).ToList();
    }

    private static ExchangeOnlineEmailAddressUi[] AsAutoMapper604(List<ExchangeOnlineEmailAddress> source)
    {
        return source == null ? [] : source.Select(x => ToExchangeOnlineEmailAddressUi(x)).ToArray();
    }

    private static List<ExchangeOnlineEmailAddressUi> AsAutoMapper605(List<ExchangeOnlineEmailAddress> source)
    {
        return source == null ? [] : source.Select(x => ToExchangeOnlineEmailAddressUi(x)).ToList();
    }

    /// <summary>
    /// Send-on-behalf items become account display rows, the same type the account helpers above
    /// produce.
    /// </summary>
    private static ExchangeOnlineAccountUi[] AsAutoMapper606(List<ExchangeOnlineMailboxSendOnBehalfItem> source)
    {
        return source == null ? [] : source.Select(x => ToExchangeOnlineAccountUi(x)).ToArray();
    }

    private static ExchangeOnlineAccountUi[] AsAutoMapper607(List<ExchangeOnlineMailboxSendOnBehalfItem> source)
    {
        return source == null ? [] : source.Select(x => ToExchangeOnlineAccountUi(x)).ToArray();
    }

    private static ExchangeOnlineAccountUi[] AsAutoMapper608(List<ExchangeOnlineMailboxTableItem> source)
    {
        return source == null ? [] : source.Select(x => ToExchangeOnlineAccountUi(x)).ToArray();
    }

    /// <summary>
    /// Mailbox table items become either plain account rows or table-item rows, depending on which
    /// helper is called. Using the wrong one changes which target type the caller receives.
    /// </summary>
    private static ExchangeOnlineMailboxTableItemUi[] AsAutoMapper609(List<ExchangeOnlineMailboxTableItem> source)
    {
        return source == null ? [] : source.Select(x => ToExchangeOnlineMailboxTableItemUi(x)).ToArray();
    }

    private static ExchangeOnlineAccountUi[] AsAutoMapper610(List<ExchangeOnlineMailboxTableItem> source)
    {
        return source == null ? [] : source.Select(x => ToExchangeOnlineAccountUi(x)).ToArray();
    }

    private static ExchangeOnlineMailboxTableItemUi[] AsAutoMapper611(List<ExchangeOnlineMailboxTableItem> source)
    {
        return source == null ? [] : source.Select(x => ToExchangeOnlineMailboxTableItemUi(x)).ToArray();
    }

    /// <summary>
    /// ToArray converts every transport rule parameter at call time rather than lazily, so the
    /// array holds finished display objects.
    /// </summary>
    private static ExchangeOnlineTransportRulePropertyParameterUi[] AsAutoMapper612(List<ExchangeOnlineTransportRulePropertyParameter> source)
    {
        return source == null ? [] : source.Select(x => ToExchangeOnlineTransportRulePropertyParameterUi(x)).ToArray();
    }
}
