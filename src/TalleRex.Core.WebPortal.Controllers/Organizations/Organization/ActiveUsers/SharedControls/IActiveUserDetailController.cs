namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls
{
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

    /// <summary>
    /// Actions of the WebPortal server's ActiveUserDetailController, called by the client through its proxy.
    /// </summary>
    public interface IActiveUserDetailController
    {
        Task<WinAgentSettingsDataModelUi[]> GetWinAgentSettingsDataList(int orgItemId);
    }
}
