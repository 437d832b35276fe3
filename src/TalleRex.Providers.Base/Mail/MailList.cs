using TalleRex.Providers.Base.Common;

namespace TalleRex.Providers.Base.Mail
{
    /// <summary>
    /// A mail list (its Name is the list's address): members, moderation, posting and reply
    /// rules, headers and footers, limits, list commands and the IceWarp-only list settings.
    /// </summary>
    public class MailList : ServiceProviderItem
    {
        public string Description { get; set; }

        public bool Enabled { get; set; }

        public string[] Members { get; set; } = [];

        public int MaxMembers { get; set; }

        public bool Moderated { get; set; }

        public string ModeratorAddress { get; set; }

        public PostingMode PostingMode { get; set; }

        public ReplyTo ReplyToMode { get; set; }

        public string Password { get; set; }

        /// <summary>True when the stored password is kept and Password carries no new value.</summary>
        public bool UseExistingPassword { get; set; }

        public bool RequirePassword { get; set; }

        public PasswordProtection PasswordProtection { get; set; }

        public string CommandPassword { get; set; }

        public bool UseExistingCommandPassword { get; set; }

        public bool RequireSmtpAuthentication { get; set; }

        public string SubjectPrefix { get; set; }

        public bool EnableSubjectPrefix { get; set; }

        public PrefixOption PrefixOption { get; set; }

        public string TextHeader { get; set; }

        public string TextFooter { get; set; }

        public string HtmlHeader { get; set; }

        public string HtmlFooter { get; set; }

        /// <summary>1 when the header is attached to the messages, 0 when not.</summary>
        public int AttachHeader { get; set; }

        /// <summary>1 when the footer is attached to the messages, 0 when not.</summary>
        public int AttachFooter { get; set; }

        public int MaxMessageSize { get; set; }

        public bool MaxMessageSizeEnabled { get; set; }

        public int MaxRecipientsPerMessage { get; set; }

        public int MaxMessagesPerMinute { get; set; }

        public bool DigestMode { get; set; }

        public bool SendSubscribe { get; set; }

        public bool SendUnsubscribe { get; set; }

        public bool AllowUnsubscribe { get; set; }

        public bool SendToSender { get; set; }

        public bool SetReceipientsToToHeader { get; set; }

        public bool CommandsInSubject { get; set; }

        public bool SuppressCommandResponses { get; set; }

        public bool DisableSubscribecommand { get; set; }

        public bool DisableListcommand { get; set; }

        public bool DisableWhichCommand { get; set; }

        public bool DisableReviewCommand { get; set; }

        public bool DisableVacationCommand { get; set; }

        /// <summary>The To address of the list's messages, as the upper-cased name of the choice (e.g. DEFAULT).</summary>
        public string ListToAddress { get; set; }

        /// <summary>The From address of the list's messages, as the upper-cased name of the choice.</summary>
        public string ListFromAddress { get; set; }

        /// <summary>The Reply-To address of the list's messages, as the upper-cased name of the choice.</summary>
        public string ListReplyToAddress { get; set; }

        public IceWarpListMembersSource MembersSource { get; set; }

        public IceWarpListFromAndReplyToHeader FromHeader { get; set; }

        public IceWarpListFromAndReplyToHeader ReplyToHeader { get; set; }

        public IceWarpListOriginator Originator { get; set; }

        public IceWarpListDefaultRights DefaultRights { get; set; }

        public IceWarpListConfirmSubscription ConfirmSubscription { get; set; }
    }
}
