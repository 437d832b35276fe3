namespace TalleRex.Core.WebPortal.Controllers.Settings.Policies.ManageEngineSdp
{

    using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

    /// <summary>
    /// Actions of the WebPortal server's ManageEngineSdpPolicyController, called by the client through its proxy.
    /// </summary>
    public interface IManageEngineSdpPolicyController
    {
        Task<ManageEngineSdpPolicyUi> GetPolicy(int userId);

        Task<ManageEngineSdpPolicyUi> SavePolicy(int userId, ManageEngineSdpPolicyUi policy);
    }
}
