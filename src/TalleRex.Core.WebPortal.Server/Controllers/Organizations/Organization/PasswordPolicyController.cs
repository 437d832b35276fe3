/*
 * Lets an authorized caller read and update an organization's password policy through two POST
 * actions. Each action makes a single call to the Organizations proxy inherited from
 * ControllerBaseExt. WebMapper converts the service settings to the UI DTO on read and converts
 * the UI DTO back to service settings on write.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.PasswordPolicy;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Providers.Base.HostedSolution;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Server.Controllers;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization
{
    /// <summary>
    /// [controller] resolves to PasswordPolicy, so the action URLs fall under
    /// api/Organizations/Organization/PasswordPolicy.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("api/Organizations/Organization/[controller]/[action]")]
    public class PasswordPolicyController : ControllerBaseExt, IPasswordPolicyController
    {
        public PasswordPolicyController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : base(proxies, authorizedUser)
        {
        }

        // POST: api/Organizations/Organization/PasswordPolicy/GetOrganizationPasswordSettings
        [HttpPost]
        public async Task<OrganizationPasswordSettingsUi> GetOrganizationPasswordSettings(int orgItemId)
        {
            // orgItemId binds from the query string, and the proxy's settings are mapped to the UI
            // DTO before returning.
            var settings = await Proxies.Organizations.GetOrganizationPasswordSettingsAsync(orgItemId);
            return WebMapper.ToOrganizationPasswordSettingsUi(settings);
        }

        // POST: api/Organizations/Organization/PasswordPolicy/UpdateOrganizationPasswordSettings
        [HttpPost]
        public async Task UpdateOrganizationPasswordSettings(int orgItemId, OrganizationPasswordSettingsUi passwordPolicySettings)
        {
            // The policy from the request body is converted to the service model first, so the
            // proxy never receives the UI DTO itself.
            var settings = WebMapper.ToOrganizationPasswordSettings(passwordPolicySettings);
            await Proxies.Organizations.UpdateOrganizationPasswordSettingsAsync(orgItemId, settings);
        }
    }
}
