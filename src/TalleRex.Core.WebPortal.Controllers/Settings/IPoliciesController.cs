namespace TalleRex.Core.WebPortal.Controllers.Settings
{

    using TalleRex.Core.WebPortal.Dto.Settings;

    /// <summary>
    /// Actions of the WebPortal server's PoliciesController, called by the client through its proxy.
    /// </summary>
    public interface IPoliciesController
    {
        Task<IEnumerable<SettingPolicyGoupUi>> GetPoliciesAll(int? selectedUserId);
    }
}
