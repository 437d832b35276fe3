#pragma warning disable CA1861 // Avoid constant arrays as arguments
using TalleRex.Core.WebPortal.Dto.Mail;
using TalleRex.Core.WebPortal.Dto.Mail.Accounts;
using TalleRex.Core.WebPortal.Dto.Mail.Lists;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Mail;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Riok.Mapperly.Abstractions;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    #region IceWarpMapper

    /// <summary>
    /// Mapperly generates the body of this partial method. It copies each listed MailAliasUi
    /// property onto MailAlias. The targets are written as nameof(MailAccount.X), but nameof only
    /// yields the string "X", so Mapperly looks the name up on MailAlias itself.
    /// ForwardingAddresses goes through AsAutoMapper724, and RespondFrom and RespondTo go through
    /// DateTimeOrDefault, instead of being assigned directly. Password is excluded from generation,
    /// so ToMailAlias is the only place that sets it.
    /// </summary>
    [MapProperty(
        [nameof(MailAliasUi.ForwardTo)],
        [nameof(MailAlias.ForwardTo)])]
    [MapProperty(
        [nameof(MailAliasUi.UnlimitedSize)],
        [nameof(MailAccount.UnlimitedSize)])]
    [MapProperty(
        [nameof(MailAliasUi.ReplyTo)],
        [nameof(MailAccount.ReplyTo)])]
    [MapProperty(
        [nameof(MailAliasUi.ResponderSubject)],
        [nameof(MailAccount.ResponderSubject)])]
    [MapProperty(
        [nameof(MailAliasUi.ResponderMessage)],
        [nameof(MailAccount.ResponderMessage)])]
    [MapProperty(
        [nameof(MailAliasUi.ResponderEnabled)],
        [nameof(MailAccount.ResponderEnabled)])]
    [MapProperty(
        [nameof(MailAliasUi.IsTwoFactorEnabled)],
        [nameof(MailAccount.IsTwoFactorEnabled)])]
    [MapProperty(
        [nameof(MailAliasUi.Enabled)],
        [nameof(MailAccount.Enabled)])]
    [MapProperty(
        [nameof(MailAliasUi.UseExistingPassword)],
        [nameof(MailAccount.UseExistingPassword)])]
    [MapProperty(
        [nameof(MailAliasUi.RetainLocalCopy)],
        [nameof(MailAccount.RetainLocalCopy)])]
    [MapProperty(
        [nameof(MailAliasUi.Security)],
        [nameof(MailAccount.Security)])]
    [MapProperty(
        [nameof(MailAliasUi.FirstName)],
        [nameof(MailAccount.FirstName)])]
    [MapProperty(
        [nameof(MailAliasUi.LastName)],
        [nameof(MailAccount.LastName)])]
    [MapProperty(
        [nameof(MailAliasUi.DeleteOnForward)],
        [nameof(MailAccount.DeleteOnForward)])]
    [MapProperty(
        [nameof(MailAliasUi.ForwardingAddresses)],
        [nameof(MailAccount.ForwardingAddresses)],
         Use = nameof(AsAutoMapper724))]
    [MapProperty(
        [nameof(MailAliasUi.Signature)],
        [nameof(MailAccount.Signature)])]
    [MapProperty(
        [nameof(MailAliasUi.IsDomainAdminEnabled)],
        [nameof(MailAccount.IsDomainAdminEnabled)])]
    [MapProperty(
        [nameof(MailAliasUi.IsDomainAdmin)],
        [nameof(MailAccount.IsDomainAdmin)])]
    [MapProperty(
        [nameof(MailAliasUi.PasswordLocked)],
        [nameof(MailAccount.PasswordLocked)])]
    [MapProperty(
        [nameof(MailAliasUi.MaxMailboxSize)],
        [nameof(MailAccount.MaxMailboxSize)])]
    [MapProperty(
        [nameof(MailAliasUi.ChangePassword)],
        [nameof(MailAccount.ChangePassword)])]
    [MapProperty(
        [nameof(MailAliasUi.SignatureEnabled)],
        [nameof(MailAccount.SignatureEnabled)])]
    [MapProperty(
        [nameof(MailAliasUi.SignatureHtml)],
        [nameof(MailAccount.SignatureHTML)])]
    [MapProperty(
        [nameof(MailAliasUi.ForwardingEnabled)],
        [nameof(MailAccount.ForwardingEnabled)])]
    [MapProperty(
        [nameof(MailAliasUi.Size)],
        [nameof(MailAccount.Size)])]
    [MapProperty(
        [nameof(MailAliasUi.LastLogonTime)],
        [nameof(MailAccount.LastLogonTime)])]
    [MapProperty(
        [nameof(MailAliasUi.QuotaUsed)],
        [nameof(MailAccount.QuotaUsed)])]
    [MapProperty(
        [nameof(MailAliasUi.ResponderExpires)],
        [nameof(MailAccount.ResponderExpires)])]
    [MapProperty(
        [nameof(MailAliasUi.ResponderExpirationDate)],
        [nameof(MailAccount.ResponderExpirationDate)])]
    [MapProperty(
        [nameof(MailAliasUi.IceWarpAccountType)],
        [nameof(MailAccount.IceWarpAccountType)])]
    [MapProperty(
        [nameof(MailAliasUi.IceWarpAccountState)],
        [nameof(MailAccount.IceWarpAccountState)])]
    [MapProperty(
        [nameof(MailAliasUi.IceWarpRespondType)],
        [nameof(MailAccount.IceWarpRespondType)])]
    [MapProperty(
        [nameof(MailAliasUi.RespondOnlyBetweenDates)],
        [nameof(MailAccount.RespondOnlyBetweenDates)])]
    [MapProperty(
        [nameof(MailAliasUi.RespondFrom)],
        [nameof(MailAccount.RespondFrom)],
         Use = nameof(DateTimeOrDefault))]
    [MapProperty(
        [nameof(MailAliasUi.RespondTo)],
        [nameof(MailAccount.RespondTo)],
         Use = nameof(DateTimeOrDefault))]
    [MapProperty(
        [nameof(MailAliasUi.RespondWithReplyFrom)],
        [nameof(MailAccount.RespondWithReplyFrom)])]
    [MapProperty(
        [nameof(MailAliasUi.RespondPeriodInDays)],
        [nameof(MailAccount.RespondPeriodInDays)])]
    [MapProperty(
        [nameof(MailAliasUi.DeleteOlder)],
        [nameof(MailAccount.DeleteOlder)])]
    [MapProperty(
        [nameof(MailAliasUi.DeleteOlderDays)],
        [nameof(MailAccount.DeleteOlderDays)])]
    [MapProperty(
        [nameof(MailAliasUi.ForwardOlder)],
        [nameof(MailAccount.ForwardOlder)])]
    [MapProperty(
        [nameof(MailAliasUi.ForwardOlderDays)],
        [nameof(MailAccount.ForwardOlderDays)])]
    [MapProperty(
        [nameof(MailAliasUi.ForwardOlderTo)],
        [nameof(MailAccount.ForwardOlderTo)])]
    [MapProperty(
        [nameof(MailAliasUi.MaxMessageSizeMegaByte)],
        [nameof(MailAccount.MaxMessageSizeMegaByte)])]
    [MapProperty(
        [nameof(MailAliasUi.MegaByteSendLimit)],
        [nameof(MailAccount.MegaByteSendLimit)])]
    [MapProperty(
        [nameof(MailAliasUi.NumberSendLimit)],
        [nameof(MailAccount.NumberSendLimit)])]
    [MapProperty(
        [nameof(MailAliasUi.FullName)],
        [nameof(MailAccount.FullName)])]
    [MapProperty(
        [nameof(MailAliasUi.Id)],
        [nameof(ServiceProviderItem.Id)])]
    [MapProperty(
        [nameof(MailAliasUi.PackageId)],
        [nameof(ServiceProviderItem.PackageId)])]
    [MapperIgnoreTarget(nameof(MailAccount.Password))]
    private static partial MailAlias ToMailAliasCore(this MailAliasUi source);

    /// <summary>
    /// Public entry point for alias conversion. It runs the generated copy and then fills in the
    /// two values the attributes cannot express.
    /// </summary>
    public static MailAlias ToMailAlias(this MailAliasUi source)
    {
        // A null source gives back null even though the return type is non-nullable (null! only
        // silences the compiler), so callers must check the result themselves.
        if (source is null)
        {
            return null!;
        }

        // The generated copy runs first, so the assignments that follow overwrite anything it may
        // have put in Name or Password.
        var mapped = source.ToMailAliasCore();

        // Rebuilds the full address from its two parts, for example Name "x" and Domain "y" give
        // "x@y". If PrincipalName is null, the dereference fails inside the Safe lambda rather
        // than here.
        mapped.Name = Safe(() => source.PrincipalName.Name + "@" + source.PrincipalName.Domain);
        // A null UI password becomes an empty string, so the domain object never receives null
        // from this method.
        mapped.Password = Safe(() => source.Password ?? string.Empty);

        return mapped;
    }

    /// <summary>
    /// Only Id and PackageId are listed for this overload. Any other matching names are left to
    /// Mapperly's own name matching, and the list address is filled in afterwards by ToMailListUi.
    /// </summary>
    [MapProperty(
        [nameof(ServiceProviderItem.Id)],
        [nameof(MailListUi.Id)])]
    [MapProperty(
        [nameof(ServiceProviderItem.PackageId)],
        [nameof(MailListUi.PackageId)])]
    private static partial MailListUi ToMailListUiCore(this ServiceProviderItem source);

    /// <summary>
    /// Builds a list UI model from a bare provider item, which carries only identity and the
    /// address.
    /// </summary>
    public static MailListUi ToMailListUi(this ServiceProviderItem source)
    {
        if (source is null)
        {
            return null!;
        }

        var mapped = source.ToMailListUiCore();

        // Splits the stored address at '@', so "x@y" gives Name "x" and Domain "y". Without an
        // '@', index [1] throws IndexOutOfRangeException inside the Safe lambda. With more than
        // one '@', only the first two pieces are used. Split runs twice here, once for each part.
        mapped.PrincipalName = Safe(() => new PrincipalName
        {
            Name = source.Name.Split('@')[0],
            Domain = source.Name.Split('@')[1],
        });

        return mapped;
    }

    /// <summary>
    /// Generated copy from the domain list to the UI list. Members goes through AsAutoMapper715,
    /// which ToMailGroupUiCore also uses. The eight ignored targets differ in type or meaning
    /// between the two models and are set by hand in ToMailListUi.
    /// </summary>
    [MapProperty(
        [nameof(MailList.MaxMessageSize)],
        [nameof(MailListUi.MaxMessageSize)])]
    [MapProperty(
        [nameof(MailList.MaxRecipientsPerMessage)],
        [nameof(MailListUi.MaxRecipientsPerMessage)])]
    [MapProperty(
        [nameof(MailList.Description)],
        [nameof(MailListUi.Description)])]
    [MapProperty(
        [nameof(MailList.TextHeader)],
        [nameof(MailListUi.TextHeader)])]
    [MapProperty(
        [nameof(MailList.TextFooter)],
        [nameof(MailListUi.TextFooter)])]
    [MapProperty(
        [nameof(MailList.HtmlHeader)],
        [nameof(MailListUi.HtmlHeader)])]
    [MapProperty(
        [nameof(MailList.HtmlFooter)],
        [nameof(MailListUi.HtmlFooter)])]
    [MapProperty(
        [nameof(MailList.ModeratorAddress)],
        [nameof(MailListUi.ModeratorAddress)])]
    [MapProperty(
        [nameof(MailList.PostingMode)],
        [nameof(MailListUi.PostingMode)])]
    [MapProperty(
        [nameof(MailList.ReplyToMode)],
        [nameof(MailListUi.ReplyToMode)])]
    [MapProperty(
        [nameof(MailList.Moderated)],
        [nameof(MailListUi.Moderated)])]
    [MapProperty(
        [nameof(MailList.Enabled)],
        [nameof(MailListUi.Enabled)])]
    [MapProperty(
        [nameof(MailList.Password)],
        [nameof(MailListUi.Password)])]
    [MapProperty(
        [nameof(MailList.UseExistingPassword)],
        [nameof(MailListUi.UseExistingPassword)])]
    [MapProperty(
        [nameof(MailList.Members)],
        [nameof(MailListUi.Members)],
         Use = nameof(AsAutoMapper715))]
    [MapProperty(
        [nameof(MailList.SubjectPrefix)],
        [nameof(MailListUi.SubjectPrefix)])]
    [MapProperty(
        [nameof(MailList.EnableSubjectPrefix)],
        [nameof(MailListUi.EnableSubjectPrefix)])]
    [MapProperty(
        [nameof(MailList.RequirePassword)],
        [nameof(MailListUi.RequirePassword)])]
    [MapProperty(
        [nameof(MailList.ListToAddress)],
        [nameof(MailListUi.ListToAddress)])]
    [MapProperty(
        [nameof(MailList.ListFromAddress)],
        [nameof(MailListUi.ListFromAddress)])]
    [MapProperty(
        [nameof(MailList.ListReplyToAddress)],
        [nameof(MailListUi.ListReplyToAddress)])]
    [MapProperty(
        [nameof(MailList.DigestMode)],
        [nameof(MailListUi.DigestMode)])]
    [MapProperty(
        [nameof(MailList.SendSubscribe)],
        [nameof(MailListUi.SendSubscribe)])]
    [MapProperty(
        [nameof(MailList.SendUnsubscribe)],
        [nameof(MailListUi.SendUnsubscribe)])]
    [MapProperty(
        [nameof(MailList.AllowUnsubscribe)],
        [nameof(MailListUi.AllowUnsubscribe)])]
    [MapProperty(
        [nameof(MailList.PrefixOption)],
        [nameof(MailListUi.PrefixOption)])]
    [MapProperty(
        [nameof(MailList.MaxMessageSizeEnabled)],
        [nameof(MailListUi.MaxMessageSizeEnabled)])]
    [MapProperty(
        [nameof(MailList.PasswordProtection)],
        [nameof(MailListUi.PasswordProtection)])]
    [MapProperty(
        [nameof(MailList.RequireSmtpAuthentication)],
        [nameof(MailListUi.RequireSmtpAuthentication)])]
    [MapProperty(
        [nameof(MailList.MembersSource)],
        [nameof(MailListUi.MembersSource)])]
    [MapProperty(
        [nameof(MailList.FromHeader)],
        [nameof(MailListUi.FromHeader)])]
    [MapProperty(
        [nameof(MailList.ReplyToHeader)],
        [nameof(MailListUi.ReplyToHeader)])]
    [MapProperty(
        [nameof(MailList.SetReceipientsToToHeader)],
        [nameof(MailListUi.SetReceipientsToToHeader)])]
    [MapProperty(
        [nameof(MailList.Originator)],
        [nameof(MailListUi.Originator)])]
    [MapProperty(
        [nameof(MailList.MaxMembers)],
        [nameof(MailListUi.MaxMembers)])]
    [MapProperty(
        [nameof(MailList.SendToSender)],
        [nameof(MailListUi.SendToSender)])]
    [MapProperty(
        [nameof(MailList.MaxMessagesPerMinute)],
        [nameof(MailListUi.MaxMessagesPerMinute)])]
    [MapProperty(
        [nameof(MailList.ConfirmSubscription)],
        [nameof(MailListUi.ConfirmSubscription)])]
    [MapProperty(
        [nameof(MailList.CommandsInSubject)],
        [nameof(MailListUi.CommandsInSubject)])]
    [MapProperty(
        [nameof(MailList.CommandPassword)],
        [nameof(MailListUi.CommandPassword)])]
    [MapProperty(
        [nameof(MailList.UseExistingCommandPassword)],
        [nameof(MailListUi.UseExistingCommandPassword)])]
    [MapProperty(
        [nameof(MailList.SuppressCommandResponses)],
        [nameof(MailListUi.SuppressCommandResponses)])]
    [MapProperty(
        [nameof(MailList.Id)],
        [nameof(MailListUi.Id)])]
    [MapProperty(
        [nameof(MailList.PackageId)],
        [nameof(MailListUi.PackageId)])]
    [MapperIgnoreTarget(nameof(MailListUi.AttachHeader))]
    [MapperIgnoreTarget(nameof(MailListUi.AttachFooter))]
    [MapperIgnoreTarget(nameof(MailListUi.DefaultRights))]
    [MapperIgnoreTarget(nameof(MailListUi.EnableSubscribeCommand))]
    [MapperIgnoreTarget(nameof(MailListUi.EnableListCommand))]
    [MapperIgnoreTarget(nameof(MailListUi.EnableWhichCommand))]
    [MapperIgnoreTarget(nameof(MailListUi.EnableReviewCommand))]
    [MapperIgnoreTarget(nameof(MailListUi.EnableVacationCommand))]
    private static partial MailListUi ToMailListUiCore(this MailList source);

    /// <summary>
    /// Full domain-to-UI conversion for a mailing list. It runs the generated copy, then sets
    /// PrincipalName and the eight targets that ToMailListUiCore leaves out.
    /// </summary>
    public static MailListUi ToMailListUi(this MailList source)
    {
        if (source is null)
        {
            return null!;
        }

        var mapped = source.ToMailListUiCore();

        // Same address split as the ServiceProviderItem overload, with the same results for a
        // missing '@' or an extra '@'.
        mapped.PrincipalName = Safe(() => new PrincipalName
        {
            Name = source.Name.Split('@')[0],
            Domain = source.Name.Split('@')[1],
        });

        // The domain model stores AttachHeader/AttachFooter as 0/1.
        mapped.AttachHeader = Safe<bool>(() => source.AttachHeader == 1);
        // Only exactly 1 counts as true. A value of 0, 2 or -1 gives false, so a round trip
        // through ToMailList turns any value other than 0 or 1 into 0.
        mapped.AttachFooter = Safe<bool>(() => source.AttachFooter == 1);

        // DefaultRights is converted through its numeric value.
        mapped.DefaultRights = Safe<IceWarpListDefaultRightsUi?>(() =>
            (IceWarpListDefaultRightsUi)Enum.Parse(typeof(IceWarpListDefaultRights),
            ((int)source.DefaultRights).ToString(CultureInfo.InvariantCulture)));

        // The domain model stores the inverse flags (DisableXCommand).
        mapped.EnableSubscribeCommand = Safe<bool>(() => !source.DisableSubscribecommand);
        // Each Enable flag is the logical NOT of its Disable counterpart, for example
        // DisableListcommand true gives EnableListCommand false.
        mapped.EnableListCommand = Safe<bool>(() => !source.DisableListcommand);
        mapped.EnableWhichCommand = Safe<bool>(() => !source.DisableWhichCommand);
        mapped.EnableReviewCommand = Safe<bool>(() => !source.DisableReviewCommand);
        mapped.EnableVacationCommand = Safe<bool>(() => !source.DisableVacationCommand);

        // At this point all eight targets that ToMailListUiCore ignores have been assigned: the
        // two attach flags, DefaultRights and the five command flags.
        return mapped;
    }

    /// <summary>
    /// Generated copy in the UI-to-domain direction. Unlike the reverse mapping, PostingMode,
    /// ReplyToMode, PrefixOption, PasswordProtection, MembersSource, FromHeader, ReplyToHeader,
    /// Originator, ConfirmSubscription and Members each go through an AsAutoMapper helper.
    /// FromHeader and ReplyToHeader share AsAutoMapper22. The eight ignored targets mirror those of
    /// ToMailListUiCore, and ToMailList sets them.
    /// </summary>
    [MapProperty(
        [nameof(MailListUi.MaxMessageSize)],
        [nameof(MailList.MaxMessageSize)])]
    [MapProperty(
        [nameof(MailListUi.MaxRecipientsPerMessage)],
        [nameof(MailList.MaxRecipientsPerMessage)])]
    [MapProperty(
        [nameof(MailListUi.Description)],
        [nameof(MailList.Description)])]
    [MapProperty(
        [nameof(MailListUi.TextHeader)],
        [nameof(MailList.TextHeader)])]
    [MapProperty(
        [nameof(MailListUi.TextFooter)],
        [nameof(MailList.TextFooter)])]
    [MapProperty(
        [nameof(MailListUi.HtmlHeader)],
        [nameof(MailList.HtmlHeader)])]
    [MapProperty(
        [nameof(MailListUi.HtmlFooter)],
        [nameof(MailList.HtmlFooter)])]
    [MapProperty(
        [nameof(MailListUi.ModeratorAddress)],
        [nameof(MailList.ModeratorAddress)])]
    [MapProperty(
        [nameof(MailListUi.PostingMode)],
        [nameof(MailList.PostingMode)],
         Use = nameof(AsAutoMapper26))]
    [MapProperty(
        [nameof(MailListUi.ReplyToMode)],
        [nameof(MailList.ReplyToMode)],
         Use = nameof(AsAutoMapper28))]
    [MapProperty(
        [nameof(MailListUi.Moderated)],
        [nameof(MailList.Moderated)])]
    [MapProperty(
        [nameof(MailListUi.Enabled)],
        [nameof(MailList.Enabled)])]
    [MapProperty(
        [nameof(MailListUi.Password)],
        [nameof(MailList.Password)])]
    [MapProperty(
        [nameof(MailListUi.UseExistingPassword)],
        [nameof(MailList.UseExistingPassword)])]
    [MapProperty(
        [nameof(MailListUi.Members)],
        [nameof(MailList.Members)],
         Use = nameof(AsAutoMapper719))]
    [MapProperty(
        [nameof(MailListUi.SubjectPrefix)],
        [nameof(MailList.SubjectPrefix)])]
    [MapProperty(
        [nameof(MailListUi.EnableSubjectPrefix)],
        [nameof(MailList.EnableSubjectPrefix)])]
    [MapProperty(
        [nameof(MailListUi.RequirePassword)],
        [nameof(MailList.RequirePassword)])]
    [MapProperty(
        [nameof(MailListUi.ListToAddress)],
        [nameof(MailList.ListToAddress)])]
    [MapProperty(
        [nameof(MailListUi.ListFromAddress)],
        [nameof(MailList.ListFromAddress)])]
    [MapProperty(
        [nameof(MailListUi.ListReplyToAddress)],
        [nameof(MailList.ListReplyToAddress)])]
    [MapProperty(
        [nameof(MailListUi.DigestMode)],
        [nameof(MailList.DigestMode)])]
    [MapProperty(
        [nameof(MailListUi.SendSubscribe)],
        [nameof(MailList.SendSubscribe)])]
    [MapProperty(
        [nameof(MailListUi.SendUnsubscribe)],
        [nameof(MailList.SendUnsubscribe)])]
    [MapProperty(
        [nameof(MailListUi.AllowUnsubscribe)],
        [nameof(MailList.AllowUnsubscribe)])]
    [MapProperty(
        [nameof(MailListUi.PrefixOption)],
        [nameof(MailList.PrefixOption)],
         Use = nameof(AsAutoMapper27))]
    [MapProperty(
        [nameof(MailListUi.MaxMessageSizeEnabled)],
        [nameof(MailList.MaxMessageSizeEnabled)])]
    [MapProperty(
        [nameof(MailListUi.PasswordProtection)],
        [nameof(MailList.PasswordProtection)],
         Use = nameof(AsAutoMapper25))]
    [MapProperty(
        [nameof(MailListUi.RequireSmtpAuthentication)],
        [nameof(MailList.RequireSmtpAuthentication)])]
    [MapProperty(
        [nameof(MailListUi.MembersSource)],
        [nameof(MailList.MembersSource)],
         Use = nameof(AsAutoMapper23))]
    [MapProperty(
        [nameof(MailListUi.FromHeader)],
        [nameof(MailList.FromHeader)],
         Use = nameof(AsAutoMapper22))]
    [MapProperty(
        [nameof(MailListUi.ReplyToHeader)],
        [nameof(MailList.ReplyToHeader)],
         Use = nameof(AsAutoMapper22))]
    [MapProperty(
        [nameof(MailListUi.SetReceipientsToToHeader)],
        [nameof(MailList.SetReceipientsToToHeader)])]
    [MapProperty(
        [nameof(MailListUi.Originator)],
        [nameof(MailList.Originator)],
         Use = nameof(AsAutoMapper24))]
    [MapProperty(
        [nameof(MailListUi.MaxMembers)],
        [nameof(MailList.MaxMembers)])]
    [MapProperty(
        [nameof(MailListUi.SendToSender)],
        [nameof(MailList.SendToSender)])]
    [MapProperty(
        [nameof(MailListUi.MaxMessagesPerMinute)],
        [nameof(MailList.MaxMessagesPerMinute)])]
    [MapProperty(
        [nameof(MailListUi.ConfirmSubscription)],
        [nameof(MailList.ConfirmSubscription)],
         Use = nameof(AsAutoMapper21))]
    [MapProperty(
        [nameof(MailListUi.CommandsInSubject)],
        [nameof(MailList.CommandsInSubject)])]
    [MapProperty(
        [nameof(MailListUi.CommandPassword)],
        [nameof(MailList.CommandPassword)])]
    [MapProperty(
        [nameof(MailListUi.UseExistingCommandPassword)],
        [nameof(MailList.UseExistingCommandPassword)])]
    [MapProperty(
        [nameof(MailListUi.SuppressCommandResponses)],
        [nameof(MailList.SuppressCommandResponses)])]
    [MapProperty(
        [nameof(MailListUi.Id)],
        [nameof(MailList.Id)])]
    [MapProperty(
        [nameof(MailListUi.PackageId)],
        [nameof(MailList.PackageId)])]
    [MapperIgnoreTarget(nameof(MailList.AttachHeader))]
    [MapperIgnoreTarget(nameof(MailList.AttachFooter))]
    [MapperIgnoreTarget(nameof(MailList.DefaultRights))]
    [MapperIgnoreTarget(nameof(MailList.DisableSubscribecommand))]
    [MapperIgnoreTarget(nameof(MailList.DisableListcommand))]
    [MapperIgnoreTarget(nameof(MailList.DisableWhichCommand))]
    [MapperIgnoreTarget(nameof(MailList.DisableReviewCommand))]
    [MapperIgnoreTarget(nameof(MailList.DisableVacationCommand))]
    private static partial MailList ToMailListCore(this MailListUi source);

    /// <summary>
    /// Converts MailListUi to MailList domain model.
    /// Simple property copies are generated by Mapperly; the following are set by hand:
    /// 1. AttachHeader/AttachFooter: UI(bool) → Domain(int, 0/1)
    /// 2. DefaultRights: UI enum → Domain(IceWarpListDefaultRights) through its numeric value
    /// 3. Command Inversion: UI(EnableXCommand) → Domain(DisableXCommand)
    /// 4. Name: combined from PrincipalName
    /// </summary>
    public static MailList ToMailList(this MailListUi source)
    {
        // Same null convention as the other entry points: null in, null out, despite the
        // non-nullable return type.
        if (source is null)
        {
            return null!;
        }

        // The generated copy runs before the hand-set steps, so those steps take precedence.
        // DefaultRights on the UI side is nullable, and the ! operator only silences the compiler:
        // reading .Value when it holds no value throws InvalidOperationException inside that Safe
        // lambda. Enum.Parse with a numeric string accepts numbers that are not named members, so
        // an unnamed value such as 7 passes through unchanged.
        var mapped = source.ToMailListCore();

        // The domain model stores AttachHeader/AttachFooter as 0/1.
        mapped.AttachHeader = Safe(() => source.AttachHeader ? 1 : 0);
        // true becomes 1 and false becomes 0, matching the "== 1" test that ToMailListUi uses on
        // the way back.
        mapped.AttachFooter = Safe(() => source.AttachFooter ? 1 : 0);

        // DefaultRights is converted through its numeric value.
        mapped.DefaultRights = Safe<IceWarpListDefaultRights>(() =>
            (IceWarpListDefaultRights)Enum.Parse(typeof(IceWarpListDefaultRights),
            ((int)source.DefaultRights!.Value).ToString(CultureInfo.InvariantCulture)));

        // Convert positive logic (UI) to negative logic (domain)
        mapped.DisableSubscribecommand = Safe(() => !source.EnableSubscribeCommand);
        // As with the subscribe flag above, each Disable value is the negation of the UI Enable
        // value. For example, EnableListCommand true stores DisableListcommand false.
        mapped.DisableListcommand = Safe(() => !source.EnableListCommand);
        mapped.DisableWhichCommand = Safe(() => !source.EnableWhichCommand);
        mapped.DisableReviewCommand = Safe(() => !source.EnableReviewCommand);
        mapped.DisableVacationCommand = Safe(() => !source.EnableVacationCommand);

        // For principal name, override the mapping to create combined property
        mapped.Name = Safe(() => source.PrincipalName.Name + "@" + source.PrincipalName.Domain);

        // By now the eight ignored targets and the combined Name have all been set on top of the
        // generated copy.
        return mapped;
    }

    /// <summary>
    /// Same shape as the ServiceProviderItem-to-MailListUi mapping: only Id and PackageId are
    /// listed, and the address is handled afterwards.
    /// </summary>
    [MapProperty(
        [nameof(ServiceProviderItem.Id)],
        [nameof(MailGroupUi.Id)])]
    [MapProperty(
        [nameof(ServiceProviderItem.PackageId)],
        [nameof(MailGroupUi.PackageId)])]
    private static partial MailGroupUi ToMailGroupUiCore(this ServiceProviderItem source);

    /// <summary>
    /// Builds a group UI model from a bare provider item by running the generated copy, then
    /// splitting the item's address into PrincipalName.
    /// </summary>
    public static MailGroupUi ToMailGroupUi(this ServiceProviderItem source)
    {
        if (source is null)
        {
            return null!;
        }

        var mapped = source.ToMailGroupUiCore();

        // Splits at '@' into the name and domain parts. A Name without '@' makes index [1] throw
        // inside the Safe lambda.
        mapped.PrincipalName = Safe(() => new PrincipalName
        {
            Name = source.Name.Split('@')[0],
            Domain = source.Name.Split('@')[1],
        });

        return mapped;
    }

    /// <summary>
    /// Generated copy for a full group. Members reuses AsAutoMapper715, the same converter the
    /// domain-to-UI mailing list mapping uses, so both produce their member collections the same
    /// way.
    /// </summary>
    [MapProperty(
        [nameof(MailGroup.Id)],
        [nameof(MailGroupUi.Id)])]
    [MapProperty(
        [nameof(MailGroup.PackageId)],
        [nameof(MailGroupUi.PackageId)])]
    [MapProperty(
        [nameof(MailGroup.Members)],
        [nameof(MailGroupUi.Members)],
         Use = nameof(AsAutoMapper715))]
    private static partial MailGroupUi ToMailGroupUiCore(this MailGroup source);

    /// <summary>
    /// Domain-to-UI conversion for a group. There is no hand-set work beyond PrincipalName, because
    /// no targets are ignored in ToMailGroupUiCore.
    /// </summary>
    public static MailGroupUi ToMailGroupUi(this MailGroup source)
    {
        if (source is null)
        {
            return null!;
        }

        var mapped = source.ToMailGroupUiCore();

        // Same split as the other UI conversions. For "x@y" this yields Name "x" and Domain "y".
        mapped.PrincipalName = Safe(() => new PrincipalName
        {
            Name = source.Name.Split('@')[0],
            Domain = source.Name.Split('@')[1],
        });

        // The returned group holds the generated copy plus the PrincipalName set just above.
        return mapped;
    }

    #endregion IceWarpMapper
}
