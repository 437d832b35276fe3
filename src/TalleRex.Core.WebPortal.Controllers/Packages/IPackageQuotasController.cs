namespace TalleRex.Core.WebPortal.Controllers.Packages
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Packages;

    /// <summary>
    /// Actions of the WebPortal server's PackageQuotasController, called by the client through its proxy.
    /// </summary>
    public interface IPackageQuotasController
    {
        Task<TablePagedDataUi<DataSetQuotaValueUi>> GetHostingPlanOffers(int packageId, int planId, int serverId, bool isO365Addon, int pageSize, int pageIndex, string searchInput, string searchColumn);

        Task<List<DataSetQuotaGroupUi>> GetHostingPlanQuotasWithoutOffers(int packageId, int planId, int serverId);

        Task<TablePagedDataUi<DataSetQuotaValueUi>> GetPackageOffers(int packageId, bool isO365Addon, int pageSize, int pageIndex, string searchInput, string searchColumn);

        Task<List<DataSetQuotaGroupUi>> GetPackageQuotasWithoutOffers(int packageId);

        Task<List<DataSetQuotaGroupUi>> GetQuotas(int packageId, bool excludeOverridenQuotas);

        Task<List<DataSetQuotaGroupUi>> GetQuotasForEdit(int packageId);

        Task<QuotaValueInfoUi> GetQuota(int packageId, TalleRex.Core.WebPortal.Dto.Shared.Quota.QuotaUi quota);

        Task<QuotaValueInfoUi> GetQuotaByName(int packageId, string quotaName);

        Task<List<DataSetQuotaGroupUi>> GetHostingPlanQuotasByPackageId(int packageId);

        Task<List<DataSetQuotaGroupUi>> GetHostingPlanQuotasForEdit(int packageId, int planId, int serverId);

        Task<bool> PackageHasQuota(int packageId, TalleRex.Core.WebPortal.Dto.Shared.Quota.QuotaUi quota);

        Task<IDictionary<TalleRex.Core.WebPortal.Dto.Shared.Quota.QuotaUi, bool>> PackageHasQuotas(int packageId, TalleRex.Core.WebPortal.Dto.Shared.Quota.QuotaUi[] quotas);

        Task<TalleRex.Core.WebPortal.Dto.Packages.HostingPlanQuotaUsageUi[]> GetHostingPlanQuotasUsages(int planId, int[] quotaIds);
    }
}
