/*
 * Converts provider-side collections (Exchange Online transport rule parameters, UM mailbox
 * policies, retention policy tags, Exchange accounts, dynamic distribution group addresses, mail
 * forwarding entries, on-premises transport rule parameters and ACL test issues) into the web
 * portal's UI and DTO collection types. Every method has one shape. A null source yields an empty
 * result; otherwise each element goes through a per-item converter on this partial class, and the
 * results are collected in source order. The methods hold no state and read only their argument,
 * so they can be called in any order.
 */
using System.Collections.Generic;
using System.Linq;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicyTag;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.DeleteUser;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.Retentions;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.HostedSolution.ACL;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    /// <summary>
    /// Each property parameter goes through its single-item converter. ToArray forces the lazy
    /// Select to run at once, so a list of three items becomes a three-element array in the same
    /// order.
    /// </summary>
    private static ExchangeOnlineTransportRulePropertyParameterUi[] AsAutoMapper613(List<ExchangeOnlineTransportRulePropertyParameter> source)
    {
        // A null list becomes Array.Empty, a cached zero-length instance, so callers need no null
        // check and nothing is allocated for missing input.
        return source != null ? source.Select((ExchangeOnlineTransportRulePropertyParameter x) => ToExchangeOnlineTransportRulePropertyParameterUi(x)).ToArray() : System.Array.Empty<ExchangeOnlineTransportRulePropertyParameterUi>();
    }

    /// <summary>
    /// The same null-to-empty rule applies to sensitive-information parameters, and an empty but
    /// non-null list also yields a zero-length array.
    /// </summary>
    private static ExchangeOnlineTransportSensitiveInfoParameterUi[] AsAutoMapper614(List<ExchangeOnlineTransportSensitiveInfoParameter> source)
    {
        return source != null ? source.Select((ExchangeOnlineTransportSensitiveInfoParameter x) => ToExchangeOnlineTransportSensitiveInfoParameterUi(x)).ToArray() : System.Array.Empty<ExchangeOnlineTransportSensitiveInfoParameterUi>();
    }

    /// <summary>
    /// Gives the same output as the method above for the same input. Each call builds a fresh array
    /// when the source is non-null.
    /// </summary>
    private static ExchangeOnlineTransportSensitiveInfoParameterUi[] AsAutoMapper615(List<ExchangeOnlineTransportSensitiveInfoParameter> source)
    {
        return source != null ? source.Select((ExchangeOnlineTransportSensitiveInfoParameter x) => ToExchangeOnlineTransportSensitiveInfoParameterUi(x)).ToArray() : System.Array.Empty<ExchangeOnlineTransportSensitiveInfoParameterUi>();
    }

    /// <summary>
    /// Converts UM mailbox policies element by element, keeping their order.
    /// </summary>
    private static ExchangeOnlineUmMailboxPolicyUi[] AsAutoMapper616(List<ExchangeOnlineUmMailboxPolicy> source)
    {
        return source != null ? source.Select((ExchangeOnlineUmMailboxPolicy x) => ToExchangeOnlineUmMailboxPolicyUi(x)).ToArray() : System.Array.Empty<ExchangeOnlineUmMailboxPolicyUi>();
    }

    /// <summary>
    /// Null gives an empty array; otherwise there is one UI policy per source entry.
    /// </summary>
    private static ExchangeOnlineUmMailboxPolicyUi[] AsAutoMapper617(List<ExchangeOnlineUmMailboxPolicy> source)
    {
        return source != null ? source.Select((ExchangeOnlineUmMailboxPolicy x) => ToExchangeOnlineUmMailboxPolicyUi(x)).ToArray() : System.Array.Empty<ExchangeOnlineUmMailboxPolicyUi>();
    }

    /// <summary>
    /// Retention policy tags are mapped one to one, so the result length equals the source count.
    /// </summary>
    private static ExchangeOnlineRetentionPolicyTagUi[] AsAutoMapper618(List<ExchangeOnlineRetentionPolicyTag> source)
    {
        return source != null ? source.Select((ExchangeOnlineRetentionPolicyTag x) => ToExchangeOnlineRetentionPolicyTagUi(x)).ToArray() : System.Array.Empty<ExchangeOnlineRetentionPolicyTagUi>();
    }

    /// <summary>
    /// A null source gives a zero-length array rather than null.
    /// </summary>
    private static ExchangeOnlineRetentionPolicyTagUi[] AsAutoMapper619(List<ExchangeOnlineRetentionPolicyTag> source)
    {
        return source != null ? source.Select((ExchangeOnlineRetentionPolicyTag x) => ToExchangeOnlineRetentionPolicyTagUi(x)).ToArray() : System.Array.Empty<ExchangeOnlineRetentionPolicyTagUi>();
    }

    /// <summary>
    /// Unlike the array mappers, this returns a List and allocates a new empty list on each null
    /// call, so the caller may add to it without touching other results. Each value is converted
    /// through MapEnum into the DTO AclTestIssues type.
    /// </summary>
    private static List<TalleRex.Core.WebPortal.Dto.Settings.Servers.AclTestIssues> AsAutoMapper620(List<AclTestIssues> source)
    {
        return source != null ? source.Select((AclTestIssues x) => MapEnum<TalleRex.Core.WebPortal.Dto.Settings.Servers.AclTestIssues>(x)).ToList() : new List<TalleRex.Core.WebPortal.Dto.Settings.Servers.AclTestIssues>();
    }

    /// <summary>
    /// Each Exchange account becomes one UI account, in source order.
    /// </summary>
    private static ExchangeAccountUi[] AsAutoMapper621(List<ExchangeAccount> source)
    {
        return source != null ? source.Select((ExchangeAccount x) => ToExchangeAccountUi(x)).ToArray() : System.Array.Empty<ExchangeAccountUi>();
    }

    /// <summary>
    /// Two calls return separate arrays unless the source is null, in which case both return the
    /// shared cached empty array.
    /// </summary>
    private static ExchangeAccountUi[] AsAutoMapper622(List<ExchangeAccount> source)
    {
        return source != null ? source.Select((ExchangeAccount x) => ToExchangeAccountUi(x)).ToArray() : System.Array.Empty<ExchangeAccountUi>();
    }

    /// <summary>
    /// Dynamic distribution group email entries become the general email address UI type, one per
    /// entry.
    /// </summary>
    private static ExchangeEmailAddressUi[] AsAutoMapper623(List<ExchangeDynamicDistributionGroupEmail> source)
    {
        return source != null ? source.Select((ExchangeDynamicDistributionGroupEmail x) => ToExchangeEmailAddressUi(x)).ToArray() : System.Array.Empty<ExchangeEmailAddressUi>();
    }

    private static ExchangeEmailAddressUi[] AsAutoMapper624(List<ExchangeDynamicDistributionGroupEmail> source)
    {
        return source != null ? source.Select((ExchangeDynamicDistributionGroupEmail x) => ToExchangeEmailAddressUi(x)).ToArray() : System.Array.Empty<ExchangeEmailAddressUi>();
    }

    /// <summary>
    /// Returns a writable List of forwarding models, and a null source still yields a new empty
    /// list.
    /// </summary>
    private static List<ExchangeMailForwardingModel> AsAutoMapper625(List<ExchangeMailForwarding> source)
    {
        return source != null ? source.Select((ExchangeMailForwarding x) => ToExchangeMailForwardingModel(x)).ToList() : new List<ExchangeMailForwardingModel>();
    }

    private static List<ExchangeMailForwardingModel> AsAutoMapper626(List<ExchangeMailForwarding> source)
    {
        return source != null ? source.Select((ExchangeMailForwarding x) => ToExchangeMailForwardingModel(x)).ToList() : new List<ExchangeMailForwardingModel>();
    }

    /// <summary>
    /// Exchange Online forwarding entries map to their own model type, separate from the forwarding
    /// model above.
    /// </summary>
    private static List<ExchangeOnlineMailForwardingModel> AsAutoMapper627(List<ExchangeOnlineMailForwarding> source)
    {
        return source != null ? source.Select((ExchangeOnlineMailForwarding x) => ToExchangeOnlineMailForwardingModel(x)).ToList() : new List<ExchangeOnlineMailForwardingModel>();
    }

    /// <summary>
    /// Two entries in the source give a two-item list, and null gives a new empty one.
    /// </summary>
    private static List<ExchangeOnlineMailForwardingModel> AsAutoMapper628(List<ExchangeOnlineMailForwarding> source)
    {
        return source != null ? source.Select((ExchangeOnlineMailForwarding x) => ToExchangeOnlineMailForwardingModel(x)).ToList() : new List<ExchangeOnlineMailForwardingModel>();
    }

    /// <summary>
    /// On-premises transport rule property parameters map to the ExchangeServer TransportRules DTO,
    /// not to the Exchange Online UI type used at the top.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.TransportRulePropertyParameter[] AsAutoMapper629(List<ExchangeTransportRulePropertyParameter> source)
    {
        return source != null ? source.Select((ExchangeTransportRulePropertyParameter x) => ToTransportRulePropertyParameter(x)).ToArray() : System.Array.Empty<TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.TransportRulePropertyParameter>();
    }

    private static TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.TransportRulePropertyParameter[] AsAutoMapper630(List<ExchangeTransportRulePropertyParameter> source)
    {
        return source != null ? source.Select((ExchangeTransportRulePropertyParameter x) => ToTransportRulePropertyParameter(x)).ToArray() : System.Array.Empty<TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.TransportRulePropertyParameter>();
    }

    /// <summary>
    /// On-premises sensitive-information parameters map element by element to the ExchangeServer
    /// DTO type.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.TransportSensitiveInfoParameter[] AsAutoMapper631(List<ExchangeTransportSensitiveInfoParameter> source)
    {
        return source != null ? source.Select((ExchangeTransportSensitiveInfoParameter x) => ToTransportSensitiveInfoParameter(x)).ToArray() : System.Array.Empty<TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.TransportSensitiveInfoParameter>();
    }

    /// <summary>
    /// Null maps to a zero-length array, as in the other array-returning mappers.
    /// </summary>
    private static TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.TransportSensitiveInfoParameter[] AsAutoMapper632(List<ExchangeTransportSensitiveInfoParameter> source)
    {
        return source != null ? source.Select((ExchangeTransportSensitiveInfoParameter x) => ToTransportSensitiveInfoParameter(x)).ToArray() : System.Array.Empty<TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.TransportSensitiveInfoParameter>();
    }
}
