namespace TalleRex.Core.WebPortal.Dto.Mail.Lists;

/// <summary>
/// Default is zero and is used when no option is chosen.
/// </summary>
public enum MailListAddressOptions
{
    Default = 0,
    ListAddress = 1,
    SubscriberAddress = 2,
    PosterAddress = 3,
    /// <summary>The newer SmarterMail lists' senders (their upper-cased names are the values kept).</summary>
    SPECIFIEDMODERATOR = 4,
    AS_SENDER = 5
}
