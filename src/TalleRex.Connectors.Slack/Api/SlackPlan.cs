namespace TalleRex.Connectors.Slack.Api;

/// <summary>The Slack plan a workspace or organization is on, as <see cref="SlackApiClient.MapPlan"/> reads it.</summary>
internal enum SlackPlan
{
    /// <summary>A plan word Slack returned that is not recognised.</summary>
    Unknown,
    FreeOrPro,
    BusinessPlus,
    EnterpriseGrid,
}
