/*
 * Wraps an esMcpServersController, built from the injected MCP-server and bot controllers, as
 * async methods for managing MCP server policy items per user and per organization. Each method
 * awaits the controller's task directly. Collection results are converted to arrays, and the
 * incoming array of servers becomes a list.
 */
using System.Linq;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Bot.Policy;
using TalleRex.EnterpriseServer.Code.Bot;
using TalleRex.EnterpriseServer.Controllers;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esMcpServers
    {
        private readonly esMcpServersController _base;

        public esMcpServers(IMcpServersController mcpServersController, IBotController botController)
        {
            _base = new esMcpServersController(mcpServersController, botController);
        }

        public async Task<McpServerPolicyItem> AddMcpServerAsync(int userId, McpServerPolicyItem server)
            => await _base.AddMcpServer(userId, server);

        public async Task UpdateMcpServerAsync(int userId, McpServerPolicyItem server)
            => await _base.UpdateMcpServer(userId, server);

        public async Task DeleteMcpServerAsync(int userId, int mcpServerId)
            => await _base.DeleteMcpServer(userId, mcpServerId);

        public async Task<McpServerPolicyItem> GetMcpServerAsync(int userId, int mcpServerId)
            => await _base.GetMcpServer(userId, mcpServerId);

        /// <summary>
        /// After the await, the controller's collection is copied into a new array, so callers get
        /// a fixed-size result.
        /// </summary>
        public async Task<McpServerPolicyItem[]> GetMcpServersAsync(int userId)
            => (await _base.GetMcpServers(userId)).ToArray();

        public async Task<McpServerPolicyItem[]> GetOrganizationMcpServersAsync(int organizationUserId)
            => (await _base.GetOrganizationMcpServers(organizationUserId)).ToArray();

        /// <summary>
        /// servers must not be null: ToList throws ArgumentNullException before the controller is
        /// reached.
        /// </summary>
        public async Task SaveOrganizationMcpServersAsync(int organizationUserId, McpServerPolicyItem[] servers)
            => await _base.SaveOrganizationMcpServers(organizationUserId, servers.ToList());

        /// <summary>
        /// The organization user id is passed as given, and the result is converted to an array
        /// like the other list methods.
        /// </summary>
        public async Task<McpServerPolicyItem[]> GetEffectiveMcpServersAsync(int organizationUserId)
            => (await _base.GetEffectiveMcpServers(organizationUserId)).ToArray();
    }
}
