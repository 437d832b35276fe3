namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>Values of the FlaggedForAction condition of an Exchange inbox rule.</summary>
public enum MailboxrRuleFlaggedForAction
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
