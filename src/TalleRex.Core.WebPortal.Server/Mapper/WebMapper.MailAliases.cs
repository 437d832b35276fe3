/*
 * Converts provider mail records (MailAccount, MailAlias) to and from the portal's MailAliasUi
 * model. Each public method first runs a Mapperly-generated core mapping that skips the listed
 * members. It then fills the skipped or reshaped members by hand: the address is split into or
 * joined from PrincipalName, and a null Password becomes an empty string. A null source yields
 * null.
 */
using TalleRex.Core.WebPortal.Dto.Mail;
using TalleRex.Core.WebPortal.Dto.Mail.Accounts;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Mail;
using Riok.Mapperly.Abstractions;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    /// <summary>
    /// MailBoxName and AccountCookie are not carried to the UI; Password and UnlimitedSize are left
    /// for ToMailAliasUi to set.
    /// </summary>
    [MapperIgnoreSource(nameof(MailAccount.MailBoxName))]
    [MapperIgnoreSource(nameof(MailAccount.AccountCookie))]
    [MapperIgnoreTarget(nameof(MailAccountUi.Password))]
    [MapperIgnoreTarget(nameof(MailAccountUi.UnlimitedSize))]
    private static partial MailAliasUi ToMailAliasUiCore(MailAccount source);

    public static MailAliasUi? ToMailAliasUi(MailAccount source)
    {
        if (source is null) return null;

        var mailAliasUi = ToMailAliasUiCore(source);

        mailAliasUi.PrincipalName = Safe(() => new PrincipalName
        {
            Name = source.Name.Split('@')[0],
            Domain = source.Name.Split('@')[1]
        });
        mailAliasUi.Password = Safe(() => source.Password ?? string.Empty);
        // A MaxMailboxSize of 0 counts as unlimited, so 0 gives true and 500 gives false.
        mailAliasUi.UnlimitedSize = Safe(() => source.MaxMailboxSize == 0);

        return mailAliasUi;
    }

    /// <summary>
    /// Password is ignored here because ToMailAccount sets it after mapping.
    /// </summary>
    [MapperIgnoreTarget(nameof(MailAccount.MailBoxName))]
    [MapperIgnoreTarget(nameof(MailAccount.AccountCookie))]
    [MapperIgnoreTarget(nameof(MailAccount.Password))]
    private static partial MailAccount ToMailAccountCore(MailAliasUi source);

    public static MailAccount? ToMailAccount(MailAliasUi? source)
    {
        if (source is null) return null;

        var mailAccount = ToMailAccountCore(source);

        // Rejoins the two parts, reversing the split done in ToMailAliasUi.
        mailAccount.Name = Safe(() => source.PrincipalName.Name + "@" + source.PrincipalName.Domain);
        mailAccount.Password = Safe(() => source.Password ?? string.Empty);

        return mailAccount;
    }

    [MapperIgnoreSource(nameof(MailAlias.MailBoxName))]
    [MapperIgnoreSource(nameof(MailAlias.AccountCookie))]
    [MapperIgnoreTarget(nameof(MailAliasUi.Password))]
    [MapperIgnoreTarget(nameof(MailAliasUi.UnlimitedSize))]
    [MapProperty(nameof(MailAlias.ForwardTo), nameof(MailAliasUi.ForwardTo))]
    private static partial MailAliasUi ToMailAliasUiCore(MailAlias source);

    public static MailAliasUi? ToMailAliasUi(MailAlias source)
    {
        if (source is null) return null;

        var mailAliasUi = ToMailAliasUiCore(source);

        mailAliasUi.PrincipalName = Safe(() => new PrincipalName
        {
            Name = source.Name.Split('@')[0],
            Domain = source.Name.Split('@')[1]
        });
        mailAliasUi.Password = Safe(() => source.Password ?? string.Empty);
        mailAliasUi.UnlimitedSize = Safe(() => source.MaxMailboxSize == 0);

        return mailAliasUi;
    }
}
