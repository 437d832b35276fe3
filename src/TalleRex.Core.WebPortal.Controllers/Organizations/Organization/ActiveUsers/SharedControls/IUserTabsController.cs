namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls
{
    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

    /// <summary>
    /// Actions of the WebPortal server's UserTabsController, called by the client through its proxy.
    /// </summary>
    public interface IUserTabsController
    {
        Task<UserDisplayNameServiceLevel> GetUserDisplayNameServiceLevel(int orgItemId, int accountId, int packageId);

        Task<TabItemUi[]> GetUserTabs(int orgItemId, int accountId, int packageId);
    }
}
