/*
 * Exposes one authorized POST action: it resolves an IWsusServer on first use, caches it in
 * _provider for this controller instance, and returns the result of syncing the posted Autopilot
 * computer group package.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authorization;
using TalleRex.Core.Server.Controllers;
using TalleRex.Providers.Base.Wsus;
using System;

namespace TalleRex.Core.Server.Controllers.Providers
{
    [Authorize]
    [Route("[controller]/[action]")]
    public class WsusController : ApiControllerBase
    {
        IWsusServer _provider = null;

        public WsusController(IServiceProvider serviceProvider) : base(serviceProvider)
        {

        }
        IWsusServer Provider
        {
            get
            {
                if (_provider == null)
                    _provider = this.GetProvider<IWsusServer>();

                return _provider;
            }
        }

        /// <summary>
        /// The package is forwarded unchanged, and the provider's result is returned as is.
        /// </summary>
        [HttpPost]
        public SyncAutopilotComputerGroupsResult SyncAutopilotComputerGroups(WsusAutopilotComputerGroups package)
        {
            return Provider.SyncAutopilotComputerGroups(package);
        }

    }
}
