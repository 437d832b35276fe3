namespace TalleRex.Core.WebPortal.Controllers.Account
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Packages;

    /// <summary>
    /// Actions of the WebPortal server's PackageAddonsController, called by the client through its proxy.
    /// </summary>
    public interface IPackageAddonsController
    {
        Task<List<HostingPlanInfoUi>> GetUserAvailableHostingPlans(int userId, int ownerId);

        Task<List<HostingPlanInfoUi>> GetUserAvailableHostingAddons(int userId);

        Task<PackageAddonInfoUi[]> GetPackageAddons(int packageId);

        Task<PackageAddonInfoUi> GetPackageAddon(int packageAddonId);

        Task<PackageResultUi> UpdatePackageAddon(PackageAddonInfoUi packageAddonUi);

        Task<PackageResultUi> AddPackageAddon(PackageAddonInfoUi packageAddonUi);

        Task DeletePackageAddonWithUserId(int packageAddonId, int deletedByUserId);

        Task DeleteSimilarPackageAddonsWithUserId(int packageAddonId, int deletedByUserId);

        Task StartSetFullQuotaTask(int packageId);

        Task<bool> IsAddonTicketRequired();
    }
}
