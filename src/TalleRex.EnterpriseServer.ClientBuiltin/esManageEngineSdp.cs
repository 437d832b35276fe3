/*
 * Adapts an esManageEngineSdpController, built around the injected IManageEngineSdpController, to
 * an async surface for ManageEngine SDP authorization and ConnectWise mapping upkeep. The
 * authorization and refresh-token checks run synchronous controller calls through Task.Run. The
 * mapping methods await tasks the controller already returns, so they add no thread-pool hop.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.ManageEngine;
using TalleRex.EnterpriseServer.Code.ManageEngine;
using TalleRex.EnterpriseServer.Controllers;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esManageEngineSdp
    {
        private readonly esManageEngineSdpController _base;

        public esManageEngineSdp(IManageEngineSdpController manageEngineSdpController)
        {
            _base = new esManageEngineSdpController(manageEngineSdpController);
        }

        /// <summary>
        /// Task.Run offloads this call because the controller method is synchronous; its bool
        /// result is passed back unchanged.
        /// </summary>
        public async Task<bool> CompleteManageEngineSdpAuthorizationAsync(int itemId, string authorizationCode, string redirectUri)
            => await Task.Run(() => _base.CompleteManageEngineSdpAuthorization(itemId, authorizationCode, redirectUri));

        public async Task<bool> VerifyManageEngineSdpClientRefreshTokenAsync(int itemId)
            => await Task.Run(() => _base.VerifyManageEngineSdpClientRefreshToken(itemId));

        /// <summary>
        /// Awaits the controller's own task directly; the sequence is returned as it comes, not
        /// turned into an array.
        /// </summary>
        public async Task<IEnumerable<ManageEngineSdpConnectWiseMapping>> GetManageEngineSdpConnectWiseMappingAsync(int itemId)
            => await _base.GetManageEngineSdpConnectWiseMapping(itemId);

        public async Task<int> AddManageEngineSdpConnectWiseMappingAsync(ManageEngineSdpConnectWiseMapping manageEngineSdpConnectWiseMapping)
            => await _base.AddManageEngineSdpConnectWiseMapping(manageEngineSdpConnectWiseMapping);

        public async Task UpdateManageEngineSdpConnectWiseMappingAsync(ManageEngineSdpConnectWiseMapping manageEngineSdpConnectWiseMapping)
            => await _base.UpdateManageEngineSdpConnectWiseMapping(manageEngineSdpConnectWiseMapping);

        public async Task RemoveManageEngineSdpConnectWiseMappingAsync(int itemId, int mappingId)
            => await _base.RemoveManageEngineSdpConnectWiseMapping(itemId, mappingId);
    }
}
