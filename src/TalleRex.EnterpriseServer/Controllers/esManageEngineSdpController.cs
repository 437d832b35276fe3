using System.Collections.Generic;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.ManageEngine;
using TalleRex.EnterpriseServer.Code.ManageEngine;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esManageEngineSdp: holds the services that esManageEngineSdp hands it and passes each call on to the
/// service that does the work, with the arguments as given.
/// </summary>
public class esManageEngineSdpController
{
    private readonly IManageEngineSdpController _manageEngineSdpController;

    public esManageEngineSdpController(IManageEngineSdpController manageEngineSdpController)
    {
        _manageEngineSdpController = manageEngineSdpController;
    }

    public bool CompleteManageEngineSdpAuthorization(int itemId, string authorizationCode, string redirectUri) => _manageEngineSdpController.CompleteManageEngineSdpAuthorization(itemId, authorizationCode, redirectUri);

    public bool VerifyManageEngineSdpClientRefreshToken(int itemId) => _manageEngineSdpController.VerifyManageEngineSdpClientRefreshToken(itemId);

    public Task<IEnumerable<ManageEngineSdpConnectWiseMapping>> GetManageEngineSdpConnectWiseMapping(int itemId) => _manageEngineSdpController.GetManageEngineSdpConnectWiseMapping(itemId);

    public Task<int> AddManageEngineSdpConnectWiseMapping(ManageEngineSdpConnectWiseMapping manageEngineSdpConnectWiseMapping) => _manageEngineSdpController.AddManageEngineSdpConnectWiseMapping(manageEngineSdpConnectWiseMapping);

    public Task UpdateManageEngineSdpConnectWiseMapping(ManageEngineSdpConnectWiseMapping manageEngineSdpConnectWiseMapping) => _manageEngineSdpController.UpdateManageEngineSdpConnectWiseMapping(manageEngineSdpConnectWiseMapping);

    public Task RemoveManageEngineSdpConnectWiseMapping(int itemId, int mappingId) => _manageEngineSdpController.RemoveManageEngineSdpConnectWiseMapping(itemId, mappingId);
}
