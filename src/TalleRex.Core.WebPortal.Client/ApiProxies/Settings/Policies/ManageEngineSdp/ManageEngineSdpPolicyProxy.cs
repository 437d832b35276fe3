/*
 * Implements IManageEngineSdpPolicyController over HTTP: both operations post to
 * "Settings/Policies/ManageEngineSdp/ManageEngineSdpPolicy/" followed by the member name from
 * nameof. Each returns the ManageEngineSdpPolicyUi that Post<T> yields. Each also has a twin
 * overload that forwards a cancellation token and timeout. The policy DTO comes from the
 * Dto.Settings.Policies.TalleRex namespace, not from a ManageEngineSdp one.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies.ManageEngineSdp;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings.Policies.ManageEngineSdp
{
    public class ManageEngineSdpPolicyProxy : ProxyBase<IManageEngineSdpPolicyController>, IManageEngineSdpPolicyController
    {
        #region Constructors

        public ManageEngineSdpPolicyProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
        {
        }

        #endregion


        public async Task<ManageEngineSdpPolicyUi> GetPolicy(int userId)
        {
            // GetPolicy sends userId alone as the body, while SavePolicy wraps it together with
            // the policy.
            return await Post<ManageEngineSdpPolicyUi>("Settings/Policies/ManageEngineSdp/ManageEngineSdpPolicy/" + nameof(IManageEngineSdpPolicyController.GetPolicy), userId);
        }

        public async Task<ManageEngineSdpPolicyUi> GetPolicy(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ManageEngineSdpPolicyUi>("Settings/Policies/ManageEngineSdp/ManageEngineSdpPolicy/" + nameof(IManageEngineSdpPolicyController.GetPolicy), userId, cancellationToken, timeout);
        }

        public async Task<ManageEngineSdpPolicyUi> SavePolicy(int userId, ManageEngineSdpPolicyUi policy)
        {
            // The body fields are named userId and policy after the parameters. Callers receive
            // the ManageEngineSdpPolicyUi carried by the reply and can use it in place of the one
            // they sent.
            return await Post<ManageEngineSdpPolicyUi>("Settings/Policies/ManageEngineSdp/ManageEngineSdpPolicy/" + nameof(IManageEngineSdpPolicyController.SavePolicy), new { userId, policy });
        }

        public async Task<ManageEngineSdpPolicyUi> SavePolicy(int userId, ManageEngineSdpPolicyUi policy, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ManageEngineSdpPolicyUi>("Settings/Policies/ManageEngineSdp/ManageEngineSdpPolicy/" + nameof(IManageEngineSdpPolicyController.SavePolicy), new { userId, policy }, cancellationToken, timeout);
        }
    }
}
