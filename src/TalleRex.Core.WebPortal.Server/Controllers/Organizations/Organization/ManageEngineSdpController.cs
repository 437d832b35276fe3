/*
 * Forwards the management of an organization's ManageEngine SDP to ConnectWise mappings to the
 * ManageEngineSdp proxy, with each endpoint making a single POST call. Reads map proxy results
 * into UI objects through WebMapper. Writes map UI objects back through WebMapper before sending
 * them. None of the calls inspects a result code.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ManageEngine;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;

[ApiController]
[Authorize]
[Route($"api/Organizations/Organization/[controller]/[action]")]
public class ManageEngineSdpController : ControllerBaseExt, IManageEngineSdpController
{
    public ManageEngineSdpController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : base(proxies, authorizedUser) { }

    [HttpPost]
    public async Task<IEnumerable<ManageEngineSdpConnectWiseMappingUi>> GetManageEngineSdpConnectWiseMapping(int orgItemId)
    {
        var res = await Proxies.ManageEngineSdp.GetManageEngineSdpConnectWiseMappingAsync(orgItemId);
        // The mapped results are returned as a list, which satisfies the IEnumerable return type.
        return res.ToList(WebMapper.ToManageEngineSdpConnectWiseMappingUi);
    }

    [HttpPost]
    public async Task AddManageEngineSdpConnectWiseMapping(ManageEngineSdpConnectWiseMappingUi mappingUi)
    {
        var mapping = WebMapper.ToManageEngineSdpConnectWiseMapping(mappingUi);
        await Proxies.ManageEngineSdp.AddManageEngineSdpConnectWiseMappingAsync(mapping);
    }

    [HttpPost]
    public async Task UpdateManageEngineSdpConnectWiseMapping(ManageEngineSdpConnectWiseMappingUi mappingUi)
    {
        var mapping = WebMapper.ToManageEngineSdpConnectWiseMapping(mappingUi);
        await Proxies.ManageEngineSdp.UpdateManageEngineSdpConnectWiseMappingAsync(mapping);
    }

    [HttpPost]
    public async Task RemoveManageEngineSdpConnectWiseMapping(int orgItemId, int mappingId)
    {
        // Removal needs both the organization item and the mapping id, while add and update take
        // only the mapping object.
        await Proxies.ManageEngineSdp.RemoveManageEngineSdpConnectWiseMappingAsync(orgItemId, mappingId);
    }
}
