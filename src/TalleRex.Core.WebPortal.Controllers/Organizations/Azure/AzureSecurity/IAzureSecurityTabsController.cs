namespace TalleRex.Core.WebPortal.Controllers.Organizations.Azure.AzureSecurity
{

    using TalleRex.Core.WebPortal.Dto.Common;

    /// <summary>
    /// Actions of the WebPortal server's AzureSecurityTabsController, called by the client through its proxy.
    /// </summary>
    public interface IAzureSecurityTabsController
    {
        Task<TabItemUi[]?> GetAzureSecurityTabs(int orgItemId, int packageId);
    }
}
