/*
 * Exposes the password filter operations as awaitable calls by running each synchronous
 * esPasswordFilterController method on a thread pool thread through Task.Run. The constructor
 * builds one controller from the injected agent, organization, task and security objects. Both
 * methods pass their request model to that controller unchanged and return its boolean result.
 */
using Microsoft.Extensions.Logging;
using TalleRex.EnterpriseServer.Base.PasswordFilter;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.WindowsAgent;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esPasswordFilter
    {
        private readonly esPasswordFilterController _base;

        public esPasswordFilter(IWindowsAgentController windowsAgentController, IOrganizationController organizationController, ITaskManager taskManager, SecurityContext securityContext)
        {
            _base = new esPasswordFilterController(windowsAgentController, organizationController, taskManager, securityContext);
        }

        /// <summary>
        /// An exception thrown by PasswordChangeNotify is rethrown when the returned task is
        /// awaited, not when this method is called.
        /// </summary>
        public async Task<bool> PasswordChangeNotifyAsync(PasswordChangeNotifyRequestModel request)
        {
            return await Task.Run(() =>
            {
                return _base.PasswordChangeNotify(request);
            });
        }

        public async Task<bool> PasswordFilterAsync(PasswordFilterRequestModel request)
        {
            return await Task.Run(() =>
            {
                return _base.PasswordFilter(request);
            });
        }
    }
}
