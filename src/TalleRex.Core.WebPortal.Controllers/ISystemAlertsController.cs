namespace TalleRex.Core.WebPortal.Controllers
{

    using TalleRex.Core.WebPortal.Dto.SystemAlerts;

    /// <summary>
    /// Actions of the WebPortal server's SystemAlertsController, called by the client through its proxy.
    /// </summary>
    public interface ISystemAlertsController
    {
        Task<SystemAlertsResponse> GetSystemAlerts();
    }
}
