namespace TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;

    /// <summary>
    /// Actions of the WebPortal server's ServiceHealthController, called by the client through its proxy.
    /// </summary>
    public interface IServiceHealthController
    {
        Task<ServiceHealthUi[]> GetHealthOverviews(int itemId);
    }
}
