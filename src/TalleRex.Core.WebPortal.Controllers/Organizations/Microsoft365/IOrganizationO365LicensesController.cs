namespace TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;

    /// <summary>
    /// Actions of the WebPortal server's OrganizationO365LicensesController, called by the client through its proxy.
    /// </summary>
    public interface IOrganizationO365LicensesController
    {
        Task<O365LicenseStatisticsUi> GetO365LicenseStatistics(int orgItemId);
    }
}
