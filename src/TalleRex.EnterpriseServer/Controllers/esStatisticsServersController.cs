
namespace TalleRex.EnterpriseServer.Controllers
{
    public class esStatisticsServersController
    {
        private readonly Code.StatisticsServers.IStatisticsServerController _statisticsServerController;

        public esStatisticsServersController(Code.StatisticsServers.IStatisticsServerController statisticsServerController)
        {
            _statisticsServerController = statisticsServerController;
        }

        public System.Data.DataSet GetRawStatisticsSitesPaged(int packageId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return _statisticsServerController.GetRawStatisticsSitesPaged(packageId, filterColumn, filterValue, sortColumn, startRow, maximumRows);
        }

        public List<TalleRex.Providers.Base.Statistics.StatsSite> GetStatisticsSites(int packageId, bool recursive)
        {
            return _statisticsServerController.GetStatisticsSites(packageId, recursive);
        }

        public TalleRex.Providers.Base.Statistics.StatsServer[] GetServers(int serviceId)
        {
            return _statisticsServerController.GetServers(serviceId);
        }

        public TalleRex.Providers.Base.Statistics.StatsSite GetSite(int itemId)
        {
            return _statisticsServerController.GetSite(itemId);
        }

        public Base.StatisticsServers.StatsSiteLogin GetSiteLogin(int itemId)
        {
            return _statisticsServerController.GetSiteLogin(itemId);
        }

        public int AddSite(TalleRex.Providers.Base.Statistics.StatsSite item)
        {
            return _statisticsServerController.AddSite(item);
        }

        public int UpdateSite(TalleRex.Providers.Base.Statistics.StatsSite item)
        {
            return _statisticsServerController.UpdateSite(item);
        }

        public int DeleteSite(int itemId)
        {
            return _statisticsServerController.DeleteSite(itemId);
        }
    }
}
