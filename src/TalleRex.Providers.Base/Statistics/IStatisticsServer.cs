namespace TalleRex.Providers.Base.Statistics
{
    /// <summary>Web statistics service: one site per hosted web site.</summary>
    public interface IStatisticsServer
    {
        StatsServer[] GetServers();

        /// <summary>Id of the site kept for a web site name; null when there is none.</summary>
        string GetSiteId(string siteName);

        string[] GetSites();

        /// <summary>Null when the site does not exist.</summary>
        StatsSite GetSite(string siteId);

        /// <summary>Creates the site and returns its id.</summary>
        string AddSite(StatsSite site);

        void UpdateSite(StatsSite site);

        void DeleteSite(string siteId);
    }
}
