namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization
{

    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ManageEngine;

    /// <summary>
    /// Actions of the WebPortal server's ManageEngineSdpController, called by the client through its proxy.
    /// </summary>
    public interface IManageEngineSdpController
    {
        Task<IEnumerable<ManageEngineSdpConnectWiseMappingUi>> GetManageEngineSdpConnectWiseMapping(int orgItemId);

        Task AddManageEngineSdpConnectWiseMapping(ManageEngineSdpConnectWiseMappingUi mappingUi);

        Task UpdateManageEngineSdpConnectWiseMapping(ManageEngineSdpConnectWiseMappingUi mappingUi);

        Task RemoveManageEngineSdpConnectWiseMapping(int orgItemId, int mappingId);
    }
}
