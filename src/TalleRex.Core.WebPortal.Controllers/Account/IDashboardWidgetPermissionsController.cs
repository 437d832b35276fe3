namespace TalleRex.Core.WebPortal.Controllers.Account
{

    using TalleRex.Core.WebPortal.Dto.Users;

    /// <summary>
    /// Actions of the WebPortal server's DashboardWidgetPermissionsController, called by the client through its proxy.
    /// </summary>
    public interface IDashboardWidgetPermissionsController
    {
        Task<DashboardWidgetPermissions> GetUserDashboardWidgetPermissions();

        Task<bool> HasDashboardWidgetPermission(string widgetName);

        Task<bool> HasAllEmployeesPermission(string widgetName);

        Task<Dictionary<string, bool>> GetWidgetVisibilityMap();

        Task<Dictionary<string, bool>> GetAllEmployeesMap();
    }
}
