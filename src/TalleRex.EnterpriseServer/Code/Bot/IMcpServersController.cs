using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Bot.Policy;

namespace TalleRex.EnterpriseServer.Code.Bot;

/// <summary>
/// Service that esMcpServersController passes its calls to; the Enterprise Server's business logic implements it.
/// </summary>
public interface IMcpServersController
{
    Task<McpServerPolicyItem> AddMcpServer(int userId, McpServerPolicyItem server);

    Task UpdateMcpServer(int userId, McpServerPolicyItem server);

    Task DeleteMcpServer(int userId, int mcpServerId);

    Task<McpServerPolicyItem> GetMcpServer(int userId, int mcpServerId);

    Task<List<McpServerPolicyItem>> GetMcpServers(int userId);

    Task<List<McpServerPolicyItem>> GetOrganizationMcpServers(int organizationUserId);

    Task SaveOrganizationMcpServers(int organizationUserId, List<McpServerPolicyItem> servers);

    Task<List<McpServerPolicyItem>> GetEffectiveMcpServers(int organizationUserId);
}
