/*
 * Builds the device-profile choice list for an organization's active-user detail view. A localized
 * placeholder with Id 0 comes first. It is followed by whatever Windows agent settings the
 * WindowsAgent proxy returns, and the combined list is mapped to UI models.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.ActiveUsers.SharedControls;

[Authorize]
[ApiController]
[Route("api/Organizations/Organization/ActiveUsers/SharedControls/[controller]/[action]")]
public class ActiveUserDetailController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, IStringLocalizer<ActiveUserDetailController> localize)
    : ControllerBaseExt(proxies, authorizedUser), IActiveUserDetailController
{
    public async Task<WinAgentSettingsDataModelUi[]> GetWinAgentSettingsDataList(int orgItemId)
    {
        var ddlDefaultDeviceProfileList = new List<WinAgentSettingsDataModel>
        {
            new() { Id = 0, Name = localize["None.Text"] }
        };
                    
        // An orgItemId of 0 is passed to the proxy as null rather than as an id.
        var dataList = await Proxies.WindowsAgent.GetWinAgentSettingsDataListAsync(orgItemId != 0 ? orgItemId : null);

        // A null or empty result leaves just the placeholder, so the returned array always holds
        // at least one entry.
        if (dataList != null && dataList.Any())
        {
            ddlDefaultDeviceProfileList.AddRange(dataList);
        }

        return ddlDefaultDeviceProfileList.ToArray().ToArray(WebMapper.ToWinAgentSettingsDataModelUi);
    }
}
