namespace TalleRex.EnterpriseServer.Base.Bot.Policy;

/// <summary>
/// The bot's ticket pipeline runbooks, each stored under UserSettings.BotPolicyTicketRunbook(name) (read and
/// written by the portal's mapper, WebMapper.BotPolicySettings and .CheckIn). No part of the project names a runbook or holds a
/// built-in runbook text, so the list is empty: the mapper then reads no runbooks and stores none.
/// </summary>
public static class TicketPipelineRunbooks
{
    public static readonly IReadOnlyList<string> Names = [];

    /// <summary>The built-in text of a runbook; none is known, so empty.</summary>
    public static string Default(string name) => string.Empty;

    /// <summary>The title shown for a runbook: its name.</summary>
    public static string Title(string name) => name;

    /// <summary>The text as stored: as entered.</summary>
    public static string ToStored(string name, string text) => text;
}
