/*
 * Exposes async wrappers over one controller built in the constructor from the three injected
 * controllers. Each method forwards its arguments unchanged: synchronous controller calls run on
 * the thread pool through Task.Run, and the others await the controller's own task.
 */
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.System;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esOrganizationsOpen
    {
        private readonly esOrganizationsOpenController _base;

        public esOrganizationsOpen(
            IOrganizationController organizationController,
            IServerController serverController,
            ISystemController systemController)
        {
            // Built here rather than injected, so each instance of this class owns its own
            // controller over the given dependencies.
            _base = new esOrganizationsOpenController(organizationController, serverController, systemController);
        }

        /// <summary>
        /// Task.Run moves the blocking call onto a thread pool thread; the work itself stays
        /// synchronous, and any exception surfaces when the task is awaited.
        /// </summary>
        public async Task<OrganizationO365Settings> GetOrganizationO365SettingsAsync(int itemId) =>
            await Task.Run(() => _base.GetOrganizationO365Settings(itemId));

        public async Task<string> PressDomainAccessLinkAsync(string publicLink, string ipAddress) =>
            await Task.Run(() => _base.PressDomainAccessLink(publicLink, ipAddress));

        /// <summary>
        /// Awaited directly because the controller method already returns a task, so no Task.Run
        /// wrapper is needed.
        /// </summary>
        public async Task<byte[]> PressPasswordsListAccessTokenLinkAsync(string publicLink, string ipAddress) =>
            await _base.PressPasswordsListAccessTokenLink(publicLink, ipAddress);

        public async Task<PasswordsListViewModel> GetPasswordsListAsync(string publicLink, string ipAddress, string microsoftAuthSessionId = null) =>
            await _base.GetPasswordsList(publicLink, ipAddress, microsoftAuthSessionId);

        public async Task<bool> IsPasswordsListRequiresAuthorizationAsync(string publicLink, string ipAddress) =>
            await Task.Run(() => _base.IsPasswordsListRequiresAuthorization(publicLink, ipAddress));

        public async Task<string> PressShowPasswordButtonAccessTokenLinkAsync(string publicLink, int passwordAccessTokenId, string ipAddress, string microsoftAuthSessionId = null) =>
            await _base.PressShowPasswordButtonAccessTokenLink(publicLink, passwordAccessTokenId, ipAddress, microsoftAuthSessionId);

    }
}
