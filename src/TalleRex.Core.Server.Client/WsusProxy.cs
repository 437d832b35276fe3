/*
 * Posts an Autopilot computer-group package to the Wsus/SyncAutopilotComputerGroups endpoint, in a
 * blocking and an awaitable form, each throwing the result's exception on failure and otherwise
 * returning its Data.
 */
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.Wsus;

namespace TalleRex.Core.Server.Client
{
    public class WsusProxy : ServiceProxy
    {
        public SyncAutopilotComputerGroupsResult SyncAutopilotComputerGroups(WsusAutopilotComputerGroups package)
        {
            // Waits for the async POST synchronously; this route must match the one in
            // SyncAutopilotComputerGroupsAsync.
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<SyncAutopilotComputerGroupsResult, object>(EnviromentHelper.GetUri($"Wsus/SyncAutopilotComputerGroups"), package));
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            return result.Data;
        }
        public async Task<SyncAutopilotComputerGroupsResult> SyncAutopilotComputerGroupsAsync(WsusAutopilotComputerGroups package)
        {
            var result = await SendPostRequestAsync<SyncAutopilotComputerGroupsResult, object>(EnviromentHelper.GetUri($"Wsus/SyncAutopilotComputerGroups"), package);
            // Data is returned only after this success check, so callers never receive data from a
            // failed call.
            if (!result.IsSuccess)
            {
                throw result.GetException();
            }
            return result.Data;
        }
    }
}
