/*
 * Keeps MCP server API keys out of the UI items and cleans them up on save: Hide turns a present
 * key into the use-existing flag and blanks it, and PrepareForSave normalizes the key.
 */
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

namespace TalleRex.Core.WebPortal.Server.Services.Settings
{
    public static class McpServerSecrets
    {
        public static void Hide(IEnumerable<McpServerItemUi> servers)
        {
            if (servers == null) return;

            foreach (var server in servers)
            {
                // The flag is OR-ed, so one already set stays set even when the key is blank; a
                // key such as "abc" also sets it.
                server.UseExistingServiceApiKey = server.UseExistingServiceApiKey || !string.IsNullOrWhiteSpace(server.ServiceApiKey);
                server.ServiceApiKey = string.Empty;
            }
        }

        public static void PrepareForSave(IEnumerable<McpServerItemUi> servers)
        {
            if (servers == null) return;

            foreach (var server in servers)
            {
                // A set flag drops any typed key. Otherwise null becomes empty and " k " becomes
                // "k".
                server.ServiceApiKey = server.UseExistingServiceApiKey
                    ? string.Empty
                    : (server.ServiceApiKey ?? string.Empty).Trim();
            }
        }
    }
}
