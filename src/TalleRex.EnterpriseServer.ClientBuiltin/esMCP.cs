/*
 * Gives async access to MCP tool listing. Each synchronous call of a private esMCPController runs
 * on the thread pool, and its result comes back with the tool list converted to an array.
 */
using System.Linq;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.EnterpriseServer.Models;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esMCP
    {
        private readonly esMCPController _base;

        public esMCP()
        {
            _base = new esMCPController();
        }

        public async Task<McpToolInfo[]> GetAvailableToolsAsync()
        {
            // The array is built after the awaited background call completes.
            return (await Task.Run(() => _base.GetAvailableTools())).ToArray();
        }

        public async Task<McpToolDetail> GetToolDetailsAsync(string toolName)
        {
            return await Task.Run(() => _base.GetToolDetails(toolName));
        }

        public async Task<int> GetToolCountAsync()
        {
            return await Task.Run(() => _base.GetToolCount());
        }
    }
}
