/*
 * Lets client code call ISystemPoliciesController for two kinds of policy, OS and IP geolocation,
 * by posting each call to "Settings/Policies/SystemPolicies/" plus the member name from nameof.
 * Getters send only userId as the body. Savers send an anonymous object holding userId and
 * policyModel and get a policy of the same type back. Each operation has an overload that also
 * passes a cancellation token and timeout to Post, and no state is kept between calls.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.SystemPolicies;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings.Policies
{
    public class SystemPoliciesProxy : ProxyBase<ISystemPoliciesController>, ISystemPoliciesController
    {
        #region Constructors

        public SystemPoliciesProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
        {
        }

        #endregion


        #region OS Policy

        public async Task<OsPolicyUi> GetOsPolicySettings(int userId)
        {
            // Posting userId bare keeps the body of the get calls a single number rather than an
            // object with a userId field.
            return await Post<OsPolicyUi>("Settings/Policies/SystemPolicies/" + nameof(ISystemPoliciesController.GetOsPolicySettings), userId);
        }

        public async Task<OsPolicyUi> GetOsPolicySettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<OsPolicyUi>("Settings/Policies/SystemPolicies/" + nameof(ISystemPoliciesController.GetOsPolicySettings), userId, cancellationToken, timeout);
        }

        public async Task<OsPolicyUi> SaveOsPolicySettings(int userId, OsPolicyUi policyModel)
        {
            // The field names userId and policyModel come from the parameter names, so renaming a
            // parameter here changes the field name in the payload.
            return await Post<OsPolicyUi>("Settings/Policies/SystemPolicies/" + nameof(ISystemPoliciesController.SaveOsPolicySettings), new { userId, policyModel });
        }

        public async Task<OsPolicyUi> SaveOsPolicySettings(int userId, OsPolicyUi policyModel, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<OsPolicyUi>("Settings/Policies/SystemPolicies/" + nameof(ISystemPoliciesController.SaveOsPolicySettings), new { userId, policyModel }, cancellationToken, timeout);
        }

        #endregion


        #region Ip Geolocation Policy

        public async Task<IpGeolocationPolicyUi> GetIpGeolocationPolicyPolicySettings(int userId)
        {
            // The doubled "Policy" in GetIpGeolocationPolicyPolicySettings is part of the
            // interface member name, and nameof copies it into the route as it stands.
            return await Post<IpGeolocationPolicyUi>("Settings/Policies/SystemPolicies/" + nameof(ISystemPoliciesController.GetIpGeolocationPolicyPolicySettings), userId);
        }

        public async Task<IpGeolocationPolicyUi> GetIpGeolocationPolicyPolicySettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<IpGeolocationPolicyUi>("Settings/Policies/SystemPolicies/" + nameof(ISystemPoliciesController.GetIpGeolocationPolicyPolicySettings), userId, cancellationToken, timeout);
        }

        public async Task<IpGeolocationPolicyUi> SaveIpGeolocationPolicyPolicySettings(int userId, IpGeolocationPolicyUi policyModel)
        {
            // This follows the same save shape as the OS policy: the body holds userId and
            // policyModel, and the returned object is whatever IpGeolocationPolicyUi Post yields.
            return await Post<IpGeolocationPolicyUi>("Settings/Policies/SystemPolicies/" + nameof(ISystemPoliciesController.SaveIpGeolocationPolicyPolicySettings), new { userId, policyModel });
        }

        public async Task<IpGeolocationPolicyUi> SaveIpGeolocationPolicyPolicySettings(int userId, IpGeolocationPolicyUi policyModel, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<IpGeolocationPolicyUi>("Settings/Policies/SystemPolicies/" + nameof(ISystemPoliciesController.SaveIpGeolocationPolicyPolicySettings), new { userId, policyModel }, cancellationToken, timeout);
        }

        #endregion
    }
}
