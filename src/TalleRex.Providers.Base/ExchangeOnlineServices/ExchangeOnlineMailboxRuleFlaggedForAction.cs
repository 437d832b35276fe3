namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// The values of the follow-up flag an inbox rule tests or sets, sent to the cmdlet by member name (New-/Set-InboxRule) and read back by name: the cmdlet's values, as the portal's MailboxrRuleFlaggedForActionUi has them.
/// </summary>
public enum ExchangeOnlineMailboxRuleFlaggedForAction
{
    Any,
    Call,
    DoNotForward,
    FollowUp,
    ForYourInformation,
    Forward,
    NoResponseNecessary,
    Read,
    Reply,
    ReplyToAll,
    Review
}
