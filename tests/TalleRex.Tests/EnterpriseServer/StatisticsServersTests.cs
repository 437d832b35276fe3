using System.Data;
using TalleRex.EnterpriseServer.Base.StatisticsServers;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.StatisticsServers;
using TalleRex.Providers.Base.Statistics;

namespace TalleRex.Tests.EnterpriseServer;

public class StatisticsServersTests
{
    /// <summary>Records the arguments it is given and answers from its fields.</summary>
    private sealed class Statistics : IStatisticsServerController
    {
        public List<StatsSite> Sites = new();
        public (int packageId, bool recursive)? SitesQuery;
        public StatsSite Added;

        public DataSet GetRawStatisticsSitesPaged(int packageId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows) => null;
        public List<StatsSite> GetStatisticsSites(int packageId, bool recursive) { SitesQuery = (packageId, recursive); return Sites; }
        public StatsServer[] GetServers(int serviceId) => null;
        public StatsSite GetSite(int itemId) => null;
        public StatsSiteLogin GetSiteLogin(int itemId) => null;
        public int AddSite(StatsSite item) { Added = item; return 42; }
        public int UpdateSite(StatsSite item) => 0;
        public int DeleteSite(int itemId) => 0;
    }

    [Fact]
    public async Task SitesOfAPackageComeBackAsAnArrayOfTheServiceList()
    {
        var service = new Statistics { Sites = { new StatsSite { SiteId = "a" }, new StatsSite { SiteId = "b" } } };

        var sites = await new esStatisticsServers(service).GetStatisticsSitesAsync(7, true);

        Assert.Equal((7, true), service.SitesQuery);
        Assert.Equal(new[] { "a", "b" }, sites.Select(s => s.SiteId));
    }

    [Fact]
    public async Task AddSiteHandsTheSiteOverAndReturnsTheNewId()
    {
        var service = new Statistics();
        var site = new StatsSite { SiteId = "new" };

        Assert.Equal(42, await new esStatisticsServers(service).AddSiteAsync(site));
        Assert.Same(site, service.Added);
    }
}
