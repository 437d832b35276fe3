namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;

/// <summary>
/// The members of the providers' MailboxrRuleFlaggedForAction, which the server's mappers convert to and from by name.
/// </summary>
public enum MailboxrRuleFlaggedForActionUi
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
