/*
 * Gives client code an implementation of IAipPolicyController in which every member sends a POST
 * through the inherited Post helper instead of running any logic locally. Each route is the fixed
 * prefix "Settings/Policies/Azure/AipPolicy/" followed by the interface member name taken with
 * nameof, so renaming an interface member also changes the route string. Every operation comes in
 * a pair: a short form, and one that also hands a cancellation token and timeout on to Post. The
 * class holds no state between calls, so the order of GetAuthProcessStartUrl and AuthProcessFinish
 * is left to callers.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings.Policies.Azure
{
    public class AipPolicyProxy : ProxyBase<IAipPolicyController>, IAipPolicyController
    {
        #region Constructors

        public AipPolicyProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
        {
        }

        #endregion


        public async Task<string> GetAuthProcessStartUrl(AzureCspPolicyUi modelFromUi, int userId)
        {
            // The anonymous object takes its property names from the parameters, so the body
            // carries fields named modelFromUi and userId; renaming either parameter renames the
            // field that is sent.
            return await Post<string>("Settings/Policies/Azure/AipPolicy/" + nameof(IAipPolicyController.GetAuthProcessStartUrl), new { modelFromUi, userId });
        }

        public async Task<string> GetAuthProcessStartUrl(AzureCspPolicyUi modelFromUi, int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<string>("Settings/Policies/Azure/AipPolicy/" + nameof(IAipPolicyController.GetAuthProcessStartUrl), new { modelFromUi, userId }, cancellationToken, timeout);
        }

        public async Task AuthProcessFinish(int userId, string authSessionKey)
        {
            await Post("Settings/Policies/Azure/AipPolicy/" + nameof(IAipPolicyController.AuthProcessFinish), new { userId, authSessionKey });
        }

        public async Task AuthProcessFinish(int userId, string authSessionKey, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            // The timeout overload builds exactly the same route and body as the short form and
            // differs only in the two extra arguments passed to Post.
            await Post("Settings/Policies/Azure/AipPolicy/" + nameof(IAipPolicyController.AuthProcessFinish), new { userId, authSessionKey }, cancellationToken, timeout);
        }

        public async Task<AipLabelUi[]> GetSensitivityLabels(int userId)
        {
            // Here userId is posted as the bare body value rather than wrapped in an object,
            // unlike the two-argument calls above.
            return await Post<AipLabelUi[]>("Settings/Policies/Azure/AipPolicy/" + nameof(IAipPolicyController.GetSensitivityLabels), userId);
        }

        public async Task<AipLabelUi[]> GetSensitivityLabels(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<AipLabelUi[]>("Settings/Policies/Azure/AipPolicy/" + nameof(IAipPolicyController.GetSensitivityLabels), userId, cancellationToken, timeout);
        }

        public async Task<RefreshTokenState> GetRefreshTokenState()
        {
            // The operation takes no arguments, so an empty anonymous object is passed as the body
            // argument that Post requires.
            return await Post<RefreshTokenState>("Settings/Policies/Azure/AipPolicy/" + nameof(IAipPolicyController.GetRefreshTokenState), new { });
        }

        public async Task<RefreshTokenState> GetRefreshTokenState(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<RefreshTokenState>("Settings/Policies/Azure/AipPolicy/" + nameof(IAipPolicyController.GetRefreshTokenState), new { }, cancellationToken, timeout);
        }
    }
}
