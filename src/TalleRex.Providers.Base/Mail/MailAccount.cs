using TalleRex.Providers.Base.Common;

namespace TalleRex.Providers.Base.Mail
{
    /// <summary>
    /// A mailbox of a mail domain (its Name is the address): password, limits, auto-responder,
    /// forwarding, signature and the IceWarp-only account settings. Settings of a mail server
    /// that have no property of their own are read and written by name through the indexer.
    /// </summary>
    public class MailAccount : ServiceProviderItem
    {
        public string Password { get; set; }

        /// <summary>True when the stored password is kept and Password carries no new value.</summary>
        public bool UseExistingPassword { get; set; }

        public bool ChangePassword { get; set; }

        public bool PasswordLocked { get; set; }

        public bool Enabled { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string FullName { get; set; }

        public string FriendlyName { get; set; }

        public string MailBoxName { get; set; }

        /// <summary>The mail server's own handle of the account between calls.</summary>
        public string AccountCookie { get; set; }

        public bool IsDomainAdmin { get; set; }

        public bool IsDomainAdminEnabled { get; set; }

        public bool IsTwoFactorEnabled { get; set; }

        /// <summary>Mailbox size limit in MB; 0 is unlimited.</summary>
        public int MaxMailboxSize { get; set; }

        public bool UnlimitedSize { get; set; }

        public int MaxMessageSizeMegaByte { get; set; }

        public int MegaByteSendLimit { get; set; }

        public int NumberSendLimit { get; set; }

        public long Size { get; set; }

        public long QuotaUsed { get; set; }

        public string LastLogonTime { get; set; }

        public string ReplyTo { get; set; }

        public bool ResponderEnabled { get; set; }

        public string ResponderSubject { get; set; }

        public string ResponderMessage { get; set; }

        public bool ResponderExpires { get; set; }

        public string ResponderExpirationDate { get; set; }

        public bool RespondOnlyBetweenDates { get; set; }

        public DateTime? RespondFrom { get; set; }

        public DateTime? RespondTo { get; set; }

        public string RespondWithReplyFrom { get; set; }

        public int RespondPeriodInDays { get; set; }

        public bool ForwardingEnabled { get; set; }

        public string[] ForwardingAddresses { get; set; } = [];

        public bool DeleteOnForward { get; set; }

        public bool RetainLocalCopy { get; set; }

        public bool DeleteOlder { get; set; }

        public int DeleteOlderDays { get; set; }

        public bool ForwardOlder { get; set; }

        public int ForwardOlderDays { get; set; }

        public string ForwardOlderTo { get; set; }

        public bool Security { get; set; }

        public bool SignatureEnabled { get; set; }

        public string Signature { get; set; }

        public string SignatureHTML { get; set; }

        public IceWarpAccountType IceWarpAccountType { get; set; }

        public IceWarpAccountState IceWarpAccountState { get; set; }

        public IceWarpRespondType IceWarpRespondType { get; set; }

        /// <summary>The settings kept by name.</summary>
        public Dictionary<string, string> Items { get; set; } = new();

        /// <summary>The named setting, or null when it is not set; setting null removes it.</summary>
        public string this[string name]
        {
            get => Items.TryGetValue(name, out var value) ? value : null;
            set
            {
                if (value == null)
                    Items.Remove(name);
                else
                    Items[name] = value;
            }
        }
    }
}
