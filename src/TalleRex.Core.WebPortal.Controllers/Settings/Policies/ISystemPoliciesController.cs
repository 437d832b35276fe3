namespace TalleRex.Core.WebPortal.Controllers.Settings.Policies
{

    using TalleRex.Core.WebPortal.Dto.Settings.Policies.SystemPolicies;

    /// <summary>
    /// Actions of the WebPortal server's SystemPoliciesController, called by the client through its proxy.
    /// </summary>
    public interface ISystemPoliciesController
    {
        Task<OsPolicyUi> GetOsPolicySettings(int userId);

        Task<OsPolicyUi> SaveOsPolicySettings(int userId, OsPolicyUi policyModel);

        Task<IpGeolocationPolicyUi> GetIpGeolocationPolicyPolicySettings(int userId);

        Task<IpGeolocationPolicyUi> SaveIpGeolocationPolicyPolicySettings(int userId, IpGeolocationPolicyUi policyModel);
    }
}
