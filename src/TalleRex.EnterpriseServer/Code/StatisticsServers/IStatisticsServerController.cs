
namespace TalleRex.EnterpriseServer.Code.StatisticsServers
{
    public interface IStatisticsServerController
    {
        global::System.Data.DataSet GetRawStatisticsSitesPaged(int packageId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows);
        List<TalleRex.Providers.Base.Statistics.StatsSite> GetStatisticsSites(int packageId, bool recursive);
        TalleRex.Providers.Base.Statistics.StatsServer[] GetServers(int serviceId);
        TalleRex.Providers.Base.Statistics.StatsSite GetSite(int itemId);
        Base.StatisticsServers.StatsSiteLogin GetSiteLogin(int itemId);
        int AddSite(TalleRex.Providers.Base.Statistics.StatsSite item);
        int UpdateSite(TalleRex.Providers.Base.Statistics.StatsSite item);
        int DeleteSite(int itemId);
    }
}
