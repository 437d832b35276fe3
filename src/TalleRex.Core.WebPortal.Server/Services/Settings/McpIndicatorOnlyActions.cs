using System.Text.RegularExpressions;

namespace TalleRex.Core.WebPortal.Server.Services.Settings
{
    /// <summary>
    /// The indicator-only actions of an MCP server in the bot policy: tool names, kept comma-joined by the Enterprise
    /// Server (McpServersController).
    /// </summary>
    public static class McpIndicatorOnlyActions
    {
        /// <summary>
        /// The characters and length that MCP allows in a tool name; so no entry can hold the comma that the stored
        /// list is joined with.
        /// </summary>
        private static readonly Regex ToolName = new("^[A-Za-z0-9_.-]{1,128}$", RegexOptions.Compiled);

        /// <summary>Trimmed, blanks dropped, each name once (case-insensitive), in the order given.</summary>
        public static List<string> Normalize(List<string>? actions) =>
            (actions ?? []).Where(a => !string.IsNullOrWhiteSpace(a)).Select(a => a.Trim())
                .Distinct(StringComparer.OrdinalIgnoreCase).ToList();

        /// <summary>The error for the first entry that is not a tool name, or null when all are.</summary>
        public static string? Validate(List<string>? actions)
        {
            foreach (var action in actions ?? [])
                if (action == null || !ToolName.IsMatch(action))
                    return $"Indicator-only action '{action}' is not a tool name (letters, digits, '_', '-' or '.', at most 128).";
            return null;
        }
    }
}
