namespace TalleRex.Core.WebPortal.Controllers.Shared.Quotas
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Packages;

    /// <summary>
    /// Actions of the WebPortal server's QuotaViewerController, called by the client through its proxy.
    /// </summary>
    public interface IQuotaViewerController
    {
        Task<PackageContextUi> GetPackageContext(Int32 packageId);

        Task<String> GetQuotaTitle(String quotaName, String quotaDescription, Boolean? isO365Addon = null, String o365UnitType = null);
    }
}
