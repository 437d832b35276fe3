/*
 * Mail list view model built on the common provider item: size and rate limits, header and footer
 * text, moderation, command switches, two passwords marked WriteOnlySecret, and a region of
 * extended list settings whose defaults are set inline.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Mail.Lists;

public class MailListUi : ServiceProviderItemUi
{
    public int MaxMessageSize { get; set; }
    public int MaxRecipientsPerMessage { get; set; }
    public string? Description { get; set; }
    public string? TextHeader { get; set; }
    public string? TextFooter { get; set; }
    public string? HtmlHeader { get; set; }
    public string? HtmlFooter { get; set; }
    public string? ModeratorAddress { get; set; }
    public bool Moderated { get; set; }
    public bool Enabled { get; set; }

    [WriteOnlySecret]
    public string? Password { get; set; }

    public string? SubjectPrefix { get; set; }
    public bool EnableSubjectPrefix { get; set; }
    public bool RequirePassword { get; set; }
    public bool DigestMode { get; set; }
    public bool SendSubscribe { get; set; }
    public bool SendUnsubscribe { get; set; }
    public bool AllowUnsubscribe { get; set; }
    public bool EnableListCommand { get; set; }
    public bool EnableSubscribeCommand { get; set; }
    public bool AttachHeader { get; set; }
    public bool AttachFooter { get; set; }
    public bool MaxMessageSizeEnabled { get; set; }
    public bool RequireSmtpAuthentication { get; set; }
    public bool SetReceipientsToToHeader { get; set; }
    public int MaxMembers { get; set; }
    public bool SendToSender { get; set; }
    public int MaxMessagesPerMinute { get; set; }
    public bool CommandsInSubject { get; set; }
    public bool EnableWhichCommand { get; set; }
    public bool EnableReviewCommand { get; set; }
    public bool EnableVacationCommand { get; set; }
    public bool SuppressCommandResponses { get; set; }

    [WriteOnlySecret]
    public string? CommandPassword { get; set; }

    #region IceWarp

    /// <summary>
    /// Posting defaults to AnyoneCanPost and reply handling to RepliesToList.
    /// </summary>
    public PostingModeUi? PostingMode { get; set; } = PostingModeUi.AnyoneCanPost;
    public ReplyToUi? ReplyToMode { get; set; } = ReplyToUi.RepliesToList;
    /// <summary>
    /// Both this and UseExistingCommandPassword start true, one for each password field marked
    /// WriteOnlySecret.
    /// </summary>
    public bool UseExistingPassword { get; set; } = true;
    /// <summary>
    /// Starts as an empty array, so a new list has no members and the array is never null.
    /// </summary>
    public string[] Members { get; set; } = [];

    /// <summary>
    /// Stored as a string, not the enum: the member name upper-cased with the invariant culture, so
    /// Default becomes "DEFAULT"; comparisons against these values must use the same upper-case
    /// form.
    /// </summary>
    public string ListToAddress { get; set; } =
        MailListAddressOptions.Default.ToString().ToUpperInvariant();

    /// <summary>
    /// Same conversion, so ListAddress becomes "LISTADDRESS"; the reply-to default below gets the
    /// same value.
    /// </summary>
    public string ListFromAddress { get; set; } =
        MailListAddressOptions.ListAddress.ToString().ToUpperInvariant();

    public string ListReplyToAddress { get; set; } =
        MailListAddressOptions.ListAddress.ToString().ToUpperInvariant();

    public PrefixOptionUi? PrefixOption { get; set; } = PrefixOptionUi.Default;


    /// <summary>
    /// Defaults to NoProtection; MembersSource defaults to MembersInFile.
    /// </summary>
    public PasswordProtectionUi? PasswordProtection { get; set; } =
        PasswordProtectionUi.NoProtection;

    public IceWarpListMembersSourceUi? MembersSource { get; set; } =
        IceWarpListMembersSourceUi.MembersInFile;

    /// <summary>
    /// From and reply-to header handling both default to NoChange.
    /// </summary>
    public IceWarpListFromAndReplyToHeaderUi? FromHeader { get; set; } =
        IceWarpListFromAndReplyToHeaderUi.NoChange;

    public IceWarpListFromAndReplyToHeaderUi? ReplyToHeader { get; set; } =
        IceWarpListFromAndReplyToHeaderUi.NoChange;

    public IceWarpListOriginatorUi? Originator { get; set; } = IceWarpListOriginatorUi.Owner;

    /// <summary>
    /// Defaults to ReceiveAndPost; ConfirmSubscription below defaults to None and Originator above
    /// to Owner.
    /// </summary>
    public IceWarpListDefaultRightsUi? DefaultRights { get; set; } =
        IceWarpListDefaultRightsUi.ReceiveAndPost;

    public IceWarpListConfirmSubscriptionUi? ConfirmSubscription { get; set; } =
        IceWarpListConfirmSubscriptionUi.None;

    public bool UseExistingCommandPassword { get; set; } = true;

    #endregion
}
