/*
 * Exposes statistics-site and statistics-server operations as awaitable methods, each passing its
 * arguments unchanged to one controller. Every call runs through Task.Run so that it leaves the
 * caller's thread. Site and server lists come back as arrays.
 */
namespace TalleRex.EnterpriseServer.ClientBuiltin;

public class esStatisticsServers
{
    readonly Controllers.esStatisticsServersController _base;

    public esStatisticsServers(Code.StatisticsServers.IStatisticsServerController statisticsServerController)
    {
        _base = new Controllers.esStatisticsServersController(statisticsServerController);
    }

    public async Task<System.Data.DataSet> GetRawStatisticsSitesPagedAsync(int packageId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
    {
        // The paging and filter values go through unchecked. How startRow and maximumRows count
        // rows is left to the controller.
        return await Task.Run(() => _base.GetRawStatisticsSitesPaged(packageId, filterColumn, filterValue, sortColumn, startRow, maximumRows));
    }

    public async Task<TalleRex.Providers.Base.Statistics.StatsSite[]> GetStatisticsSitesAsync(int packageId, bool recursive)
    {
        // ToArray is applied after the await, so the recursive or flat site list is copied into an
        // array on the continuation.
        return (await Task.Run(() => _base.GetStatisticsSites(packageId, recursive))).ToArray();
    }

    public async Task<TalleRex.Providers.Base.Statistics.StatsServer[]> GetServersAsync(int serviceId)
    {
        // No conversion is applied, because the controller's result is already returned as a
        // StatsServer array.
        return await Task.Run(() => _base.GetServers(serviceId));
    }

    public async Task<TalleRex.Providers.Base.Statistics.StatsSite> GetSiteAsync(int itemId)
    {
        return await Task.Run(() => _base.GetSite(itemId));
    }

    public async Task<Base.StatisticsServers.StatsSiteLogin> GetSiteLoginAsync(int itemId)
    {
        return await Task.Run(() => _base.GetSiteLogin(itemId));
    }

    public async Task<int> AddSiteAsync(TalleRex.Providers.Base.Statistics.StatsSite item)
    {
        // The integer result of add, update and delete is returned exactly as the controller
        // produces it.
        return await Task.Run(() => _base.AddSite(item));
    }

    public async Task<int> UpdateSiteAsync(TalleRex.Providers.Base.Statistics.StatsSite item)
    {
        return await Task.Run(() => _base.UpdateSite(item));
    }

    public async Task<int> DeleteSiteAsync(int itemId)
    {
        return await Task.Run(() => _base.DeleteSite(itemId));
    }
}
