/*
 * Mail account view model built on the common provider item: general account settings, responder
 * and forwarding fields, a password marked WriteOnlySecret, and a region of extended settings for
 * size and send limits, auto-reply windows, handling of older mail, and account type and state.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Mail.Accounts;

public class MailAccountUi : ServiceProviderItemUi
{
    public bool UnlimitedSize { get; set; }
    public string? ReplyTo { get; set; }
    public string? ResponderSubject { get; set; }
    public string? ResponderMessage { get; set; }
    public bool ResponderEnabled { get; set; }
    public bool IsTwoFactorEnabled { get; set; }
    public bool Enabled { get; set; }
    public bool Security { get; set; }
    public bool RetainLocalCopy { get; set; }
    public bool DeleteOnForward { get; set; }
    public string? Signature { get; set; }
    public bool IsDomainAdminEnabled { get; set; }
    public bool IsDomainAdmin { get; set; }
    public bool PasswordLocked { get; set; }
    public int MaxMailboxSize { get; set; }
    public bool ChangePassword { get; set; }

    /// <summary>
    /// Starts as an empty string rather than null, and UseExistingPassword starts true, so a new
    /// model carries no password text of its own.
    /// </summary>
    [WriteOnlySecret]
    public string Password { get; set; } = string.Empty;

    #region IceWarp

    public bool SignatureEnabled { get; set; }
    public string? SignatureHtml { get; set; }
    public bool ForwardingEnabled { get; set; }

    public long Size { get; set; }

    public string? LastLogonTime { get; set; }

    public long QuotaUsed { get; set; }

    public bool ResponderExpires { get; set; }

    public string? ResponderExpirationDate { get; set; }

    public bool RespondOnlyBetweenDates { get; set; }

    public string? RespondWithReplyFrom { get; set; }

    public int RespondPeriodInDays { get; set; }

    public bool DeleteOlder { get; set; }

    public int DeleteOlderDays { get; set; }

    public bool ForwardOlder { get; set; }

    public int ForwardOlderDays { get; set; }

    public string? ForwardOlderTo { get; set; }

    public int MaxMessageSizeMegaByte { get; set; }

    public int MegaByteSendLimit { get; set; }

    public int NumberSendLimit { get; set; }
    
    /// <summary>
    /// Fully qualified so the initializer names the enum type, not this same-named property;
    /// defaults to Pop3AndImap, and the two below default to Enabled and Disabled.
    /// </summary>
    public IceWarpAccountType? IceWarpAccountType { get; set; } =
        TalleRex.Core.WebPortal.Dto.Mail.Accounts.IceWarpAccountType.Pop3AndImap;

    public IceWarpAccountState? IceWarpAccountState { get; set; } =
        TalleRex.Core.WebPortal.Dto.Mail.Accounts.IceWarpAccountState.Enabled;

    public IceWarpRespondType? IceWarpRespondType { get; set; } =
        TalleRex.Core.WebPortal.Dto.Mail.Accounts.IceWarpRespondType.Disabled;

    /// <summary>
    /// DateTime.Today is read as each instance is built, so both bounds start at the local date at
    /// midnight on that day.
    /// </summary>
    public DateTime? RespondFrom { get; set; } = DateTime.Today;

    public DateTime? RespondTo { get; set; } = DateTime.Today;
    
    public bool UseExistingPassword { get; set; } = true;
    public string FirstName { get; set; } = string.Empty;
    public string LastName { get; set; } = string.Empty;
    public string? FullName { get; set; }
    /// <summary>
    /// Starts as an empty array; FirstName and LastName likewise start empty, while FullName stays
    /// null until set.
    /// </summary>
    public string[] ForwardingAddresses { get; set; } = [];


    #endregion
    public string? Name { get; set; }
    public string? FriendlyName { get; set; }
}
