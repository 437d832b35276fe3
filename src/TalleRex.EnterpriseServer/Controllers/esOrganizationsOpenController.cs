using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.System;

namespace TalleRex.EnterpriseServer.Controllers
{
    public class esOrganizationsOpenController
    {
        private readonly IOrganizationController _organizationController;
        private readonly IServerController _serverController;
        private readonly ISystemController _systemController;

        public esOrganizationsOpenController(IOrganizationController organizationController, IServerController serverController, ISystemController systemController)
        {
            _organizationController = organizationController;
            _serverController = serverController;
            _systemController = systemController;
        }

        public OrganizationO365Settings GetOrganizationO365Settings(int itemId)
        {
            return _organizationController.GetOrganizationO365Settings(itemId);
        }

        public string PressDomainAccessLink(string publicLink, string ipAddress)
        {
            return _organizationController.PressDomainAccessLink(publicLink, ipAddress);
        }

        public Task<byte[]> PressPasswordsListAccessTokenLink(string publicLink, string ipAddress)
        {
            return _organizationController.PressPasswordsListAccessTokenLink(publicLink, ipAddress);
        }

        public Task<PasswordsListViewModel> GetPasswordsList(string publicLink, string ipAddress, string microsoftAuthSessionId = null)
        {
            return _organizationController.GetPasswordsList(publicLink, ipAddress, microsoftAuthSessionId);
        }

        public bool IsPasswordsListRequiresAuthorization(string publicLink, string ipAddress)
        {
            return _organizationController.IsPasswordsListRequiresAuthorization(publicLink, ipAddress);
        }

        public Task<string> PressShowPasswordButtonAccessTokenLink(string publicLink, int passwordAccessTokenId, string ipAddress, string microsoftAuthSessionId = null)
        {
            return _organizationController.PressShowPasswordButtonAccessTokenLink(publicLink, passwordAccessTokenId, ipAddress, microsoftAuthSessionId);
        }
    }
}
