namespace TalleRex.Core.WebPortal.Controllers.Organizations.Azure
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Organizations.Azure;

    /// <summary>
    /// Actions of the WebPortal server's AzureDomainServiceController, called by the client through its proxy.
    /// </summary>
    public interface IAzureDomainServiceController
    {
        Task<AzureDomainServiceModel> BindAzureDomainServiceControls(AzureDomainServiceModel model, int orgItemId);

        Task<AzureVirtualNetworkUi[]> GetAzureVirtualNetworks(int orgItemId, string resourceGroupName);

        Task<AzureDomainServiceModel> CreateDomainService(int orgItemId, AzureDomainServiceModel model);

        Task<AzureDomainServiceModel> RemoveDomainService(int orgItemId, AzureDomainServiceModel model);

        Task<AzureDomainServiceModel> CancelPendingCreateDomainService(int orgItemId, AzureDomainServiceModel model);

        Task<AzureDomainServiceModel> CancelPendingRemoveDomainService(int orgItemId, AzureDomainServiceModel model);
    }
}
