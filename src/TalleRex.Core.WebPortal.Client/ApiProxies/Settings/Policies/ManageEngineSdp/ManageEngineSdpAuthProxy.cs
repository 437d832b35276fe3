/*
 * Implements IManageEngineSdpAuthController by posting to
 * "Settings/Policies/ManageEngineSdp/ManageEngineSdpAuth/" plus the member name from nameof, with
 * an empty object as the body. The second overload differs only in passing a cancellation token
 * and timeout on to Post. Neither returns a value, so completion of the task is the only outcome
 * the caller sees.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies.ManageEngineSdp;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings.Policies.ManageEngineSdp
{
    public class ManageEngineSdpAuthProxy : ProxyBase<IManageEngineSdpAuthController>, IManageEngineSdpAuthController
    {
        #region Constructors

        public ManageEngineSdpAuthProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
        {
        }

        #endregion


        public async Task ManageEngineSdpApiOAuth()
        {
            await Post("Settings/Policies/ManageEngineSdp/ManageEngineSdpAuth/" + nameof(IManageEngineSdpAuthController.ManageEngineSdpApiOAuth), new { });
        }

        public async Task ManageEngineSdpApiOAuth(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Settings/Policies/ManageEngineSdp/ManageEngineSdpAuth/" + nameof(IManageEngineSdpAuthController.ManageEngineSdpApiOAuth), new { }, cancellationToken, timeout);
        }
    }
}
