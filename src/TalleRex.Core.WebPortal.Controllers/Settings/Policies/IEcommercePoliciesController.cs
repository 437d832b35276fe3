namespace TalleRex.Core.WebPortal.Controllers.Settings.Policies
{

    using TalleRex.Core.WebPortal.Dto.Settings.Policies.Ecommerce;

    /// <summary>
    /// Actions of the WebPortal server's EcommercePoliciesController, called by the client through its proxy.
    /// </summary>
    public interface IEcommercePoliciesController
    {
        Task<CreditLimitPolicyUi> GetCreditLimitPolicySettings(int userId);

        Task SaveCreditLimitPolicySettings(int userId, CreditLimitPolicyUi model);
    }
}
