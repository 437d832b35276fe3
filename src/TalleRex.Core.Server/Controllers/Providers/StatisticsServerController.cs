/*
 * Publishes the provider's statistics-server and site operations as HTTP actions that require an
 * authenticated caller and accept only POST. Each action forwards its arguments unchanged to an
 * IStatisticsServer, which is resolved on first use and cached for the controller instance.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Providers.Base.Statistics;
using System;



namespace TalleRex.Core.Server.Controllers.Providers
{
    [Authorize]
    [Route("[controller]/[action]")]
    public class StatisticsServerController : ApiControllerBase
    {
        private IStatisticsServer _provider;
        public StatisticsServerController(IServiceProvider serviceProvider) : base(serviceProvider) { }
        /// <summary>
        /// As in the other provider controllers, a null result from GetProvider is not cached, so
        /// resolution is retried on the next read.
        /// </summary>
        private IStatisticsServer Provider => _provider ?? (_provider = GetProvider<IStatisticsServer>());

        [HttpPost]
        public StatsServer[] GetServers()
        {
            return Provider.GetServers();
        }

        [HttpPost]
        public string GetSiteId(string siteName)
        {
            return Provider.GetSiteId(siteName);
        }

        [HttpPost]
        public string[] GetSites()
        {
            return Provider.GetSites();
        }

        [HttpPost]
        public StatsSite GetSite(string siteId)
        {
            return Provider.GetSite(siteId);
        }

        [HttpPost]
        public string AddSite(StatsSite site)
        {
            // The provider's string is returned unchanged; the controller neither checks it nor
            // sets a Created status.
            return Provider.AddSite(site);
        }

        [HttpPost]
        public void UpdateSite(StatsSite site)
        {
            Provider.UpdateSite(site);
        }

        /// <summary>
        /// Sites are addressed here by a siteId string that is forwarded without parsing.
        /// </summary>
        [HttpPost]
        public void DeleteSite(string siteId)
        {
            Provider.DeleteSite(siteId);
        }
    }
}
