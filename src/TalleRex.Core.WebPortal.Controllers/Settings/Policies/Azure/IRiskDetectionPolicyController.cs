namespace TalleRex.Core.WebPortal.Controllers.Settings.Policies.Azure
{

    using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection;

    /// <summary>
    /// Actions of the WebPortal server's RiskDetectionPolicyController, called by the client through its proxy.
    /// </summary>
    public interface IRiskDetectionPolicyController
    {
        Task<RiskDetectionPolicyUi> GetRiskDetectionPolicySettings(int userId);

        Task SaveRiskDetectionPolicySettings(int userId, RiskDetectionPolicyUi policyModel);
    }
}
