using System.Linq;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Bot.Policy;
using TalleRex.EnterpriseServer.Code.Bot;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esMcpServers: holds the services that esMcpServers hands it and passes each call on to the
/// service that does the work, with the arguments as given.
/// </summary>
public class esMcpServersController
{
    private readonly IMcpServersController _mcpServersController;
    private readonly IBotController _botController;

    public esMcpServersController(IMcpServersController mcpServersController, IBotController botController)
    {
        _mcpServersController = mcpServersController;
        _botController = botController;
    }

    public Task<McpServerPolicyItem> AddMcpServer(int userId, McpServerPolicyItem server) => _mcpServersController.AddMcpServer(userId, server);

    public Task UpdateMcpServer(int userId, McpServerPolicyItem server) => _mcpServersController.UpdateMcpServer(userId, server);

    public Task DeleteMcpServer(int userId, int mcpServerId) => _mcpServersController.DeleteMcpServer(userId, mcpServerId);

    public Task<McpServerPolicyItem> GetMcpServer(int userId, int mcpServerId) => _mcpServersController.GetMcpServer(userId, mcpServerId);

    public Task<List<McpServerPolicyItem>> GetMcpServers(int userId) => _mcpServersController.GetMcpServers(userId);

    public Task<List<McpServerPolicyItem>> GetOrganizationMcpServers(int organizationUserId) => _mcpServersController.GetOrganizationMcpServers(organizationUserId);

    public Task SaveOrganizationMcpServers(int organizationUserId, List<McpServerPolicyItem> servers) => _mcpServersController.SaveOrganizationMcpServers(organizationUserId, servers);

    public Task<List<McpServerPolicyItem>> GetEffectiveMcpServers(int organizationUserId) => _mcpServersController.GetEffectiveMcpServers(organizationUserId);
}
