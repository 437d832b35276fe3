/*
 * Converts arrays and nullable enum values from web-portal UI DTOs into enterprise-server and
 * provider model types, as one part of the partial static WebMapper class. Each array helper runs
 * every element through a per-element converter such as ToESPermission or ToExchangeOnlineAccount,
 * keeps the input order, and turns a null input into an empty array or a new empty list, so
 * callers never get a null collection back. Each enum helper passes a present value to MapEnum and
 * returns the target enum's default, zero, when the nullable input has no value. Many helpers
 * share the same body and differ only in their numeric suffix; none of them keeps state, so they
 * can be called in any order.
 */
using TalleRex.Providers.Base.ExchangeOnlineServices.Retentions;
using TalleRex.Providers.Base.Mail;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using ExchangeOnlineRetentionPolicyTagUi = TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.RetentionPolicyTag.ExchangeOnlineRetentionPolicyTagUi;
using ExchangeOnlineUmMailboxPolicyUi = TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineUmMailboxPolicyUi;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    /// <summary>
    /// Maps add-on domain DTOs to EcAddonDomainInfo, one output element per input element in the
    /// same order, so an input of length 3 gives an array of length 3.
    /// </summary>
    private static TalleRex.EnterpriseServer.Base.Ecommerce.EcAddonDomainInfo[] AsAutoMapper17(
        TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions.AddonDomainInfoUi[] source)
    {
        // A null array is treated as "no items" rather than an error, so Select is never called on
        // null.
        if (source != null)
        {
            // ToArray runs the lazy Select at once, so every element is converted here rather than
            // later, when the caller reads the result.
            return source.Select(x => { return ToEcAddonDomainInfo(x); })
                .ToArray();
        }

        // Array.Empty returns one shared zero-length instance for each element type, so two empty
        // results may be the same object; being zero-length, it cannot be written to.
        return Array.Empty<TalleRex.EnterpriseServer.Base.Ecommerce.EcAddonDomainInfo>();
    }

    /// <summary>
    /// Same body as AsAutoMapper17: null gives an empty array, otherwise each element goes through
    /// ToEcAddonDomainInfo.
    /// </summary>
    private static TalleRex.EnterpriseServer.Base.Ecommerce.EcAddonDomainInfo[] AsAutoMapper18(
        TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions.AddonDomainInfoUi[] source)
    {
        if (source != null)
        {
            return source.Select(x => { return ToEcAddonDomainInfo(x); })
                .ToArray();
        }

        return Array.Empty<TalleRex.EnterpriseServer.Base.Ecommerce.EcAddonDomainInfo>();
    }

    /// <summary>
    /// Maps enterprise-storage permission DTOs to ESPermission, keeping order and length; null
    /// input gives an empty array.
    /// </summary>
    private static TalleRex.EnterpriseServer.Base.HostedSolution.ESPermission[] AsAutoMapper19(
        TalleRex.Core.WebPortal.Dto.EnterpriseStorage.PermissionUi[] source)
    {
        if (source != null)
        {
            return source.Select(x => { return ToESPermission(x); })
                .ToArray();
        }

        return Array.Empty<TalleRex.EnterpriseServer.Base.HostedSolution.ESPermission>();
    }

    /// <summary>
    /// Same body as AsAutoMapper19.
    /// </summary>
    private static TalleRex.EnterpriseServer.Base.HostedSolution.ESPermission[] AsAutoMapper20(
        TalleRex.Core.WebPortal.Dto.EnterpriseStorage.PermissionUi[] source)
    {
        if (source != null)
        {
            return source.Select(x => { return ToESPermission(x); })
                .ToArray();
        }

        return Array.Empty<TalleRex.EnterpriseServer.Base.HostedSolution.ESPermission>();
    }

    /// <summary>
    /// Turns an optional UI confirm-subscription setting into the provider enum; with no value the
    /// result is the enum's zero value, not an error.
    /// </summary>
    private static TalleRex.Providers.Base.Mail.IceWarpListConfirmSubscription AsAutoMapper21(
        TalleRex.Core.WebPortal.Dto.Mail.Lists.IceWarpListConfirmSubscriptionUi? source)
    {
        // The null-forgiving operator only silences the compiler's nullability warning and adds no
        // runtime check on what MapEnum returns.
        if (source.HasValue) return MapEnum<IceWarpListConfirmSubscription>(source.Value)!;
        // For a missing value, default gives the member whose numeric value is 0, or plain 0 if no
        // member has that value.
        return default;
    }

    /// <summary>
    /// Same pattern for the From and Reply-To header setting: a present value goes through MapEnum,
    /// a missing one gives zero.
    /// </summary>
    private static TalleRex.Providers.Base.Mail.IceWarpListFromAndReplyToHeader AsAutoMapper22(
        TalleRex.Core.WebPortal.Dto.Mail.Lists.IceWarpListFromAndReplyToHeaderUi? source)
    {
        if (source.HasValue) return MapEnum<IceWarpListFromAndReplyToHeader>(source.Value)!;
        return default;
    }

    /// <summary>
    /// Same pattern for the members source; null maps to the enum's zero value.
    /// </summary>
    private static TalleRex.Providers.Base.Mail.IceWarpListMembersSource AsAutoMapper23(
        TalleRex.Core.WebPortal.Dto.Mail.Lists.IceWarpListMembersSourceUi? source)
    {
        if (source.HasValue) return MapEnum<IceWarpListMembersSource>(source.Value)!;
        return default;
    }

    /// <summary>
    /// Same pattern for the list originator setting.
    /// </summary>
    private static TalleRex.Providers.Base.Mail.IceWarpListOriginator AsAutoMapper24(
        TalleRex.Core.WebPortal.Dto.Mail.Lists.IceWarpListOriginatorUi? source)
    {
        if (source.HasValue) return MapEnum<IceWarpListOriginator>(source.Value)!;
        return default;
    }

    /// <summary>
    /// Same pattern for password protection; a missing UI value maps to zero, not to a separate
    /// "unset" state.
    /// </summary>
    private static TalleRex.Providers.Base.Mail.PasswordProtection AsAutoMapper25(
        TalleRex.Core.WebPortal.Dto.Mail.Lists.PasswordProtectionUi? source)
    {
        if (source.HasValue) return MapEnum<PasswordProtection>(source.Value)!;
        return default;
    }

    /// <summary>
    /// Same pattern for the posting mode.
    /// </summary>
    private static TalleRex.Providers.Base.Mail.PostingMode AsAutoMapper26(
        TalleRex.Core.WebPortal.Dto.Mail.Lists.PostingModeUi? source)
    {
        if (source.HasValue) return MapEnum<PostingMode>(source.Value)!;
        return default;
    }

    /// <summary>
    /// Same pattern for the subject prefix option.
    /// </summary>
    private static TalleRex.Providers.Base.Mail.PrefixOption AsAutoMapper27(
        TalleRex.Core.WebPortal.Dto.Mail.Lists.PrefixOptionUi? source)
    {
        if (source.HasValue) return MapEnum<PrefixOption>(source.Value)!;
        return default;
    }

    /// <summary>
    /// Same pattern for the reply-to setting.
    /// </summary>
    private static TalleRex.Providers.Base.Mail.ReplyTo AsAutoMapper28(
        TalleRex.Core.WebPortal.Dto.Mail.Lists.ReplyToUi? source)
    {
        if (source.HasValue) return MapEnum<ReplyTo>(source.Value)!;
        return default;
    }

    /// <summary>
    /// Maps notification-group peer DTOs to NotificationGroupUserInfo, one per input in the same
    /// order; null input gives an empty array.
    /// </summary>
    private static TalleRex.EnterpriseServer.Base.Users.NotificationGroupUserInfo[] AsAutoMapper29(
        TalleRex.Core.WebPortal.Dto.NotificationGroups.NotificationGroupPeerUi[] source)
    {
        if (source != null)
        {
            return source.Select(x => { return ToNotificationGroupUserInfo(x); })
                .ToArray();
        }

        return Array.Empty<TalleRex.EnterpriseServer.Base.Users.NotificationGroupUserInfo>();
    }

    /// <summary>
    /// Same body as AsAutoMapper29.
    /// </summary>
    private static TalleRex.EnterpriseServer.Base.Users.NotificationGroupUserInfo[] AsAutoMapper30(
        TalleRex.Core.WebPortal.Dto.NotificationGroups.NotificationGroupPeerUi[] source)
    {
        if (source != null)
        {
            return source.Select(x => { return ToNotificationGroupUserInfo(x); })
                .ToArray();
        }

        return Array.Empty<TalleRex.EnterpriseServer.Base.Users.NotificationGroupUserInfo>();
    }

    /// <summary>
    /// Maps GDAP role DTOs to UnifiedRole through ToUnifiedRole, keeping order; null gives an empty
    /// array.
    /// </summary>
    private static TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap.UnifiedRole[] AsAutoMapper31(
        TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureGdap.UnifiedRoleUi[] source)
    {
        if (source != null)
        {
            return source.Select(x => { return ToUnifiedRole(x); })
                .ToArray();
        }

        return Array.Empty<TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap.UnifiedRole>();
    }

    /// <summary>
    /// Same body as AsAutoMapper31.
    /// </summary>
    private static TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap.UnifiedRole[] AsAutoMapper32(
        TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureGdap.UnifiedRoleUi[] source)
    {
        if (source != null)
        {
            return source.Select(x => { return ToUnifiedRole(x); })
                .ToArray();
        }

        return Array.Empty<TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap.UnifiedRole>();
    }

    /// <summary>
    /// Turns the optional MFA policy state into the provider enum; with no value the result is the
    /// enum's zero value.
    /// </summary>
    private static TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.SystemPreferredMfaPolicyState AsAutoMapper33(
        TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity.SystemPreferredMfaPolicyStateUi? source)
    {
        if (source.HasValue) return MapEnum<SystemPreferredMfaPolicyState>(source.Value)!;
        return default;
    }

    /// <summary>
    /// Returns a List instead of an array; a UI array of 2 accounts gives a new list of 2
    /// ExchangeOnlineAccount items.
    /// </summary>
    private static List<TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineAccount> AsAutoMapper34(
        TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.EOAccount[] source)
    {
        // Null input leads to the empty-list branch below instead of an exception from Select.
        if (source != null)
        {
            return source.Select(x => { return ToExchangeOnlineAccount(x); })
                .ToList();
        }

        // Unlike the shared Array.Empty instances, each call here makes a new list, so a caller
        // may add to it without affecting other results.
        return new List<TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineAccount>();
    }

    /// <summary>
    /// Same body as AsAutoMapper34.
    /// </summary>
    private static List<TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineAccount> AsAutoMapper35(
        TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.EOAccount[] source)
    {
        if (source != null)
        {
            return source.Select(x => { return ToExchangeOnlineAccount(x); })
                .ToList();
        }

        return new List<TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineAccount>();
    }

    /// <summary>
    /// Same body as AsAutoMapper34.
    /// </summary>
    private static List<TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineAccount> AsAutoMapper36(
        TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.EOAccount[] source)
    {
        if (source != null)
        {
            return source.Select(x => { return ToExchangeOnlineAccount(x); })
                .ToList();
        }

        return new List<TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineAccount>();
    }

    /// <summary>
    /// Same body as AsAutoMapper34.
    /// </summary>
    private static List<TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineAccount> AsAutoMapper37(
        TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.EOAccount[] source)
    {
        if (source != null)
        {
            return source.Select(x => { return ToExchangeOnlineAccount(x); })
                .ToList();
        }

        return new List<TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineAccount>();
    }

    /// <summary>
    /// Maps mailbox account DTOs to table-row items through ToExchangeOnlineMailboxTableItem,
    /// keeping order; null gives an empty array.
    /// </summary>
    private static TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxTableItem[] AsAutoMapper38(
        TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineAccountUi[] source)
    {
        if (source != null)
        {
            return source.Select(x => { return ToExchangeOnlineMailboxTableItem(x); })
                .ToArray();
        }

        // The same shared zero-length instance is returned on each null call.
        return Array
            .Empty<TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxTableItem>();
    }

    /// <summary>
    /// Same body as AsAutoMapper38.
    /// </summary>
    private static TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxTableItem[] AsAutoMapper39(
        TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineAccountUi[] source)
    {
        if (source != null)
        {
            return source.Select(x => { return ToExchangeOnlineMailboxTableItem(x); })
                .ToArray();
        }

        return Array
            .Empty<TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxTableItem>();
    }

    /// <summary>
    /// Takes the same mailbox account DTOs as AsAutoMapper38 but builds a list of full
    /// ExchangeOnlineAccount objects instead of table rows.
    /// </summary>
    private static List<TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineAccount> AsAutoMapper40(
        TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineAccountUi[] source)
    {
        if (source != null)
        {
            return source.Select(x => { return ToExchangeOnlineAccount(x); })
                .ToList();
        }

        return new List<TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineAccount>();
    }

    /// <summary>
    /// Same body as AsAutoMapper40.
    /// </summary>
    private static List<TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineAccount> AsAutoMapper41(
        TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineAccountUi[] source)
    {
        if (source != null)
        {
            return source.Select(x => { return ToExchangeOnlineAccount(x); })
                .ToList();
        }

        return new List<TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineAccount>();
    }

    /// <summary>
    /// Maps unified-messaging mailbox policy DTOs, named through the alias at the top, to a new
    /// list; null gives an empty list.
    /// </summary>
    private static List<TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineUmMailboxPolicy> AsAutoMapper42(
        ExchangeOnlineUmMailboxPolicyUi[] source)
    {
        if (source != null)
        {
            return source.Select(x => { return ToExchangeOnlineUmMailboxPolicy(x); })
                .ToList();
        }

        return new List<TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineUmMailboxPolicy>();
    }

    /// <summary>
    /// Same body as AsAutoMapper42.
    /// </summary>
    private static List<TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineUmMailboxPolicy> AsAutoMapper43(
        ExchangeOnlineUmMailboxPolicyUi[] source)
    {
        if (source != null)
        {
            return source.Select(x => { return ToExchangeOnlineUmMailboxPolicy(x); })
                .ToList();
        }

        return new List<TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineUmMailboxPolicy>();
    }

    /// <summary>
    /// Maps retention policy tag DTOs, named through the alias, to a new list in the same order;
    /// null input gives a new empty list.
    /// </summary>
    private static List<ExchangeOnlineRetentionPolicyTag> AsAutoMapper44(ExchangeOnlineRetentionPolicyTagUi[] source)
    {
        if (source != null)
        {
            return source.Select(x => { return ToExchangeOnlineRetentionPolicyTag(x); })
                .ToList();
        }

        return new List<ExchangeOnlineRetentionPolicyTag>();
    }
}
