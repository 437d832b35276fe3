/*
 * Wraps an esAiAccessController built from the security context and exposes its endpoint lookup as
 * an awaitable call that runs on the thread pool through Task.Run.
 */
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using System.Threading.Tasks;

using TalleRex.EnterpriseServer.Code.Ai;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Controllers;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esAiAccess
    {
        private readonly esAiAccessController _base;

        public esAiAccess(
            SecurityContext securityContext)
        {
            _base = new esAiAccessController(securityContext);
        }

        public async Task<string[]> GetAccessibleEndpointsAsync()
        {
            return await Task.Run(() => _base.GetAccessibleEndpoints());
        }

    }
}
