/*
 * Wraps an esTransportAgentApiController built around the injected controller and offers its
 * address lookup as an awaitable call.
 */
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Code.TransportAgentApi;
using TalleRex.EnterpriseServer.Controllers;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esTransportAgentApi
    {
        private readonly esTransportAgentApiController _base;

        public esTransportAgentApi(ITransportAgentApiController transportAgentApiController)
        {
            _base = new esTransportAgentApiController(transportAgentApiController);
        }

        public async Task<string[]> GetSbrAddressesAsync()
        {
            // The controller call is synchronous, so Task.Run runs it on a thread-pool thread and
            // lets callers await the array.
            return await Task.Run<string[]>(() =>
            {
                return _base.GetSbrAddresses();
            });
        }
    }
}
