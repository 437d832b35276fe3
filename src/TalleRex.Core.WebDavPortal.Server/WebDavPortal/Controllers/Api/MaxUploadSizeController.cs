/*
 * Returns the maximum upload size from the organization device settings to an agent, once the
 * account passes CheckAccess.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.Core.WebDavPortal.Server.Services;
using TalleRex.Core.WebDavPortal.Server.Common;

namespace TalleRex.WebDavPortal.Controllers.Api
{
    public class MaxUploadSizeController : TalleRex.Core.WebDavPortal.Server.Controllers.Api.Base.BaseApiController
    {
        private static readonly int? DeviceOwnItem = null;

        private const string MaxUploadSizeSettingName = "Max Upload Size";

        public MaxUploadSizeController(
        ApiAuthManager authenticationService,
        IProxyProvider proxyProvider)
        : base(proxyProvider, authenticationService)
        {
        }

        [HttpPost]
        public async Task<IActionResult> GetMaxUploadSize(AgentAccount model)
        {
            await AuthenticationService.CheckAccess(model);
            
            // An empty device guid resolves the settings by login and DeviceTypeOrDefault. Any
            // other guid resolves them by the device itself, with a null item argument. Only
            // MaxUploadSize of the result is returned.
            var settings = model.DeviceGuid == System.Guid.Empty
                ? await ProxyProvider.WindowsAgent.GetOrganizationDeviceSettingsByLoginAsync(model.DeviceTypeOrDefault, model.Login)
                : await ProxyProvider.WindowsAgent.GetOrganizationDeviceSettingsByDeviceGuidAsync(model.DeviceGuid, DeviceOwnItem);

            return Ok(settings.MaxUploadSize);
        }
    }
}
