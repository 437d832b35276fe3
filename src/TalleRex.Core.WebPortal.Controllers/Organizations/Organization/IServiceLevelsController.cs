namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization
{

    using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

    /// <summary>
    /// Actions of the WebPortal server's ServiceLevelsController, called by the client through its proxy.
    /// </summary>
    public interface IServiceLevelsController
    {
        Task<ServiceLevelUi[]> GetServiceLevels();

        Task<int> AddServiceLevel(ServiceLevelUi serviceLevel);

        Task<ServiceLevelUi> GetServiceLevel(int serviceLevelId);

        Task DeleteServiceLevel(int serviceLevelId);

        Task UpdateServiceLevel(ServiceLevelUi serviceLevel);
    }
}
