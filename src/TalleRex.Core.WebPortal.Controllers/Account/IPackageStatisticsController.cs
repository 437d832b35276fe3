namespace TalleRex.Core.WebPortal.Controllers.Account
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
    using TalleRex.Core.WebPortal.Dto.Packages;

    /// <summary>
    /// Actions of the WebPortal server's PackageStatisticsController, called by the client through its proxy.
    /// </summary>
    public interface IPackageStatisticsController
    {
        Task<bool> HasExch17IsConsumerQuota(int packageId);

        Task<List<QuotaValueInfoUi>> GetQuotas(int packageId);

        Task<List<int>> GetOrtItemIds(int packageId);

        Task<List<QuotaValueInfoUi>> GetOffice365OffersQuotas(OrganizationO365SettingsUi[] settings, int packageId);

        Task<PackageNestedSummaryUi> GetPackageNestedSummary(int packageId);

        Task<List<QuotaValueInfoUi>> GetServiceLevelQuotas(int packageId);
    }
}
