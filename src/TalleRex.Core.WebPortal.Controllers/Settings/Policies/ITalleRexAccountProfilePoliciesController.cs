namespace TalleRex.Core.WebPortal.Controllers.Settings.Policies
{

    using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

    /// <summary>
    /// Actions of the WebPortal server's TalleRexAccountProfilePoliciesController, called by the client through its proxy.
    /// </summary>
    public interface ITalleRexAccountProfilePoliciesController
    {
        Task<AccountProfilePolicyUi> GetCustomerAccountProfilePolicySettings(int userId);

        Task<AccountProfilePolicyUi> GetCustomerAccountProfilePolicyHostSettings(int userId);

        Task<AccountProfilePolicyUi> SaveCustomerAccountProfilePolicySettings(int userId, AccountProfilePolicyUi policyModel);

        Task<ResellerPolicyUi> GetResellerAccountProfilePolicySettings(int userId);

        Task<AccountProfilePolicyUi> GetResellerAccountProfilePolicyHostSettings(int userId);

        Task<ResellerPolicyUi> SaveResellerAccountProfilePolicySettings(int userId, ResellerPolicyUi policyModel);

        Task<PeerAccountProfilePolicyUi> GetPeerAccountProfilePolicySettings(int userId);

        Task<PeerAccountProfilePolicyUi> SavePeerAccountProfilePolicySettings(int userId, PeerAccountProfilePolicyUi policyModel);

        Task<Boolean> IsHostingPlansHiddenForResellers();

        Task<Boolean> IsPeerRolesHiddenForResellers();

        Task<Boolean> IsHostingAddOnsHiddenForResellers();

        Task<Boolean> IsSpaceAddOnsQuotaOverrideHiddenForResellers();

        Task<Boolean> IsListChildCustomersInParentCustomerLists();
    }
}
