using System.Collections.Generic;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.ManageEngine;

namespace TalleRex.EnterpriseServer.Code.ManageEngine;

/// <summary>
/// Service that esManageEngineSdpController passes its calls to; the Enterprise Server's business logic implements it.
/// </summary>
public interface IManageEngineSdpController
{
    bool CompleteManageEngineSdpAuthorization(int itemId, string authorizationCode, string redirectUri);

    bool VerifyManageEngineSdpClientRefreshToken(int itemId);

    Task<IEnumerable<ManageEngineSdpConnectWiseMapping>> GetManageEngineSdpConnectWiseMapping(int itemId);

    Task<int> AddManageEngineSdpConnectWiseMapping(ManageEngineSdpConnectWiseMapping manageEngineSdpConnectWiseMapping);

    Task UpdateManageEngineSdpConnectWiseMapping(ManageEngineSdpConnectWiseMapping manageEngineSdpConnectWiseMapping);

    Task RemoveManageEngineSdpConnectWiseMapping(int itemId, int mappingId);
}
