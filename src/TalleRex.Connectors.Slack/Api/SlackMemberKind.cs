namespace TalleRex.Connectors.Slack.Api;

/// <summary>What kind of seat a Slack member holds: a full member or a guest.</summary>
internal enum SlackMemberKind
{
    Member,
    MultiChannelGuest,
    SingleChannelGuest,
}
