using System.Collections.Generic;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.ManageEngine;
using TalleRex.Providers.Base.HostedSolution;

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

    /// <summary>An access token for the organization's OAuth client and refresh token; null when the accounts server refuses it.</summary>
    string AccessToken(OrganizationGeneralSettings settings);

    /// <summary>The ServiceDesk Plus API address of an organization's portal: the policy's API domain, then app/&lt;portal&gt;/api/v3/.</summary>
    string ApiAddress(OrganizationGeneralSettings settings);
}
