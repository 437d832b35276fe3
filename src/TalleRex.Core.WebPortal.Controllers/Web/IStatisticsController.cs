namespace TalleRex.Core.WebPortal.Controllers.Web
{

    using TalleRex.Core.WebPortal.Dto.Web;

    /// <summary>
    /// Actions of the WebPortal server's StatisticsController, called by the client through its proxy.
    /// </summary>
    public interface IStatisticsController
    {
        Task<StatsSiteUi> GetSite(int siteId);

        Task AddSite(StatsSiteUi statsSiteUi);

        Task UpdateSite(StatsSiteUi statsSiteUi);

        Task DeleteSite(int siteId);
    }
}
