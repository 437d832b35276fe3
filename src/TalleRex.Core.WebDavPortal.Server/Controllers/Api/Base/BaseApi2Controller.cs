/*
 * Base for the v2 API routes. It reads user name, device and organization data from the claims of
 * the caller's single identity. Single() throws if the principal has no identity or more than one.
 * DeviceGuid and DeviceType throw if their claim is missing or can't be parsed.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

namespace TalleRex.Core.WebDavPortal.Server.Controllers.Api.Base;

[ApiController]
[Route("api/v2/[controller]/[action]")]
public class BaseApi2Controller: ControllerBase
{
    public string UserName => User.Identities.Single()?.Name;
    public Guid DeviceGuid => Guid.Parse(User.Identities.Single().Claims.First(c => c.Type == "DeviceGuid").Value);
    public DeviceType DeviceType => Enum.Parse<DeviceType>(User.Identities.Single().Claims.First(c => c.Type == "DeviceType").Value);

    public bool HasUserRole => User.IsInRole("AgentFull") || User.IsInRole("AgentUser");
    public bool HasServiceRole => User.IsInRole("AgentFull") || User.IsInRole("AgentService");
    public bool IsUserlessRegistration => UserName != null && !UserName.Contains("@");

    /// <summary>
    /// Returns 0 when the OrgItemId claim is absent, and callers treat 0 as "unknown".
    /// </summary>
    public int OrgItemId
    {
        get
        {
            var claim = User.Identities.Single().Claims.FirstOrDefault(c => c.Type == "OrgItemId");
            return claim == null ? 0 : int.Parse(claim.Value);
        }
    }

    protected async Task<int> ResolveOrgItemIdAsync(IProxyProvider proxyProvider)
    {
        var orgItemId = OrgItemId;
        if (orgItemId == 0 && !string.IsNullOrEmpty(UserName))
        {
            var domain = IsUserlessRegistration ? UserName : UserName.Split('@').Last();
            var orgDomain = await proxyProvider.Organizations.GetOrganizationDomainByDomainAsync(domain);
            if (orgDomain != null)
                orgItemId = orgDomain.ItemId;
        }
        return orgItemId;
    }
}
