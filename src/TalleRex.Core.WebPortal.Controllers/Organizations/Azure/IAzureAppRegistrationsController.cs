namespace TalleRex.Core.WebPortal.Controllers.Organizations.Azure
{

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AppRegistrations;

    /// <summary>
    /// Actions of the WebPortal server's AzureAppRegistrationsController, called by the client through its proxy.
    /// </summary>
    public interface IAzureAppRegistrationsController
    {
        Task<TablePagedDataUi<AzureApplicationTenantLinkUi>> GetOrganizationApplicationsPaged(int orgItemId, TableSearchPagedFilter filter);

        Task SetApplicationLinkStatus(int linkId, int status);

        Task SetApplicationLinkJustification(int linkId, string justification);

        Task<byte[]> GetOrganizationAzureAppsReportFile(int orgItemId);
    }
}
