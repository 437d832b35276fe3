namespace TalleRex.Core.WebPortal.Controllers
{

    using TalleRex.Core.WebPortal.Dto.Menu;

    /// <summary>
    /// Actions of the WebPortal server's MenuController, called by the client through its proxy.
    /// </summary>
    public interface IMenuController
    {
        Task<BreadcrumbModel?> GetBreadcrumb(int? selectedUserId, int? packageId, int? orgId, string url);

        Task<MenuModel> GetMenu(int? selectedUserId, int? packageId, int? orgId, bool updateCache = false);

        Task ResetMenu();

        Task<MenuDefaults> GetRootDefaults();

        Task<MenuDefaults> GetDefaults(string url);

        Task<HomeIconGroup[]> GetHomeIcons(int? selectedUserId, int? packageId, int? orgId);

        Task<int?> GetPackageIdByUserId(int? selectedUserId);
    }
}
