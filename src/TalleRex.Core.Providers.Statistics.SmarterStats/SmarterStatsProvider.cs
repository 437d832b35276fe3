using System;
using System.Linq;
using System.Net;
using TalleRex.Base.Utilities;
using TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.ServerAdmin;
using TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.SiteAdmin;
using TalleRex.Core.Providers.Statistics.SmarterStats.Proxies.UserAdmin;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Statistics;

namespace TalleRex.Core.Providers.Statistics.SmarterStats
{
    /// <summary>
    /// SmarterStats statistics provider over the SOAP clients in Proxies (ServerAdmin, SiteAdmin and UserAdmin under
    /// the service's SmarterUrl, at the "Services/*.asmx" paths the clients' default addresses give), signed in with
    /// its Username and Password; the settings are the service settings page's (SmarterStatsSettingsUi).
    /// </summary>
    public class SmarterStatsProvider : HostingServiceProviderBase, IStatisticsServer
    {
        protected string SmarterUrl => (ProviderSettings["SmarterUrl"] ?? "").TrimEnd('/');
        protected string Username => ProviderSettings["Username"];
        protected string Password => ProviderSettings["Password"];
        protected int ServerId => ProviderSettings.GetInt("ServerId");
        protected string LogFormat => ProviderSettings["LogFormat"];
        protected string LogWildcard => ProviderSettings["LogWildcard"];
        protected int LogDeleteDays => ProviderSettings.GetInt("LogDeleteDays");
        protected string SmarterLogsPath => ProviderSettings["SmarterLogsPath"];
        protected int SmarterLogDeleteMonths => ProviderSettings.GetInt("SmarterLogDeleteMonths");
        /// <summary>The reports' address, with [domain_name] and [site_id] for the site's.</summary>
        protected string StatisticsUrl => WebUtility.HtmlDecode(ProviderSettings["StatisticsUrl"] ?? "");
        protected int TimeZoneId => ProviderSettings.GetInt("TimeZoneId");

        private SiteAdminSoapClient Sites() =>
            new(SiteAdminSoapClient.EndpointConfiguration.SiteAdminSoap, SmarterUrl + "/Services/SiteAdmin.asmx");

        private UserAdminSoapClient Users() =>
            new(UserAdminSoapClient.EndpointConfiguration.UserAdminSoap, SmarterUrl + "/Services/UserAdmin.asmx");

        private static void Check(bool result, string message, string call)
        {
            if (!result)
                throw new Exception($"SmarterStats {call} failed: {message}");
        }

        public override bool IsInstalled() => true;

        public StatsServer[] GetServers()
        {
            var client = new ServerAdminSoapClient(ServerAdminSoapClient.EndpointConfiguration.ServerAdminSoap, SmarterUrl + "/Services/ServerAdmin.asmx");
            var result = client.GetServers(Username, Password);
            Check(result.Result, result.Message, "GetServers");
            return (result.Servers ?? []).Select(s => new StatsServer { ServerId = s.ServerID, Name = s.Name, Ip = s.IP }).ToArray();
        }

        public string[] GetSites()
        {
            var result = Sites().GetSitesForServer(Username, Password, ServerId, false);
            Check(result.Result, result.Message, "GetSitesForServer");
            return (result.Sites ?? []).Select(s => s.DomainName).ToArray();
        }

        public string GetSiteId(string siteName)
        {
            var result = Sites().GetSiteByName(Username, Password, siteName);
            return result.Result && result.Site != null ? result.Site.SiteID.ToString() : null;
        }

        public StatsSite GetSite(string siteId)
        {
            if (!int.TryParse(siteId, out var id))
                return null;
            var result = Sites().GetSite(Username, Password, id);
            if (!result.Result || result.Site == null)
                return null;
            var url = StringUtils.ReplaceStringVariable(StatisticsUrl, "domain_name", result.Site.DomainName);
            return new StatsSite
            {
                Name = result.Site.DomainName,
                SiteId = siteId,
                Status = result.Site.SiteStatus,
                TimeZoneId = result.Site.TimeZoneIndex,
                StatisticsUrl = StringUtils.ReplaceStringVariable(url, "site_id", siteId),
            };
        }

        /// <summary>
        /// The host takes the new site's id from its caller: one past the highest that it holds. The site's owner is
        /// its first user (an owner if one is marked); the others are added as its users.
        /// </summary>
        public string AddSite(StatsSite site)
        {
            if (site is null)
                throw new ArgumentNullException(nameof(site));
            var client = Sites();
            var all = client.GetAllSites(Username, Password, false);
            Check(all.Result, all.Message, "GetAllSites");
            var id = (all.Sites ?? []).Select(s => s.SiteID).DefaultIfEmpty(0).Max() + 1;
            var users = site.Users ?? [];
            var owner = users.FirstOrDefault(u => u.IsOwner) ?? users.FirstOrDefault() ?? new StatsUser();
            var added = client.AddSite(Username, Password, owner.Username ?? "", owner.Password ?? "", owner.FirstName ?? "", owner.LastName ?? "",
                ServerId, id, site.Name, "", LogFormat ?? "", LogWildcard ?? "", LogDeleteDays, SmarterLogsPath ?? "", SmarterLogDeleteMonths,
                "", "", site.TimeZoneId != 0 ? site.TimeZoneId : TimeZoneId);
            Check(added.Result, added.Message, "AddSite");
            foreach (var user in users.Where(u => u != owner))
            {
                var result = Users().AddUser(Username, Password, id, user.Username, user.Password, user.FirstName ?? "", user.LastName ?? "", user.IsAdmin);
                Check(result.Result, result.Message, "AddUser");
            }
            return id.ToString();
        }

        /// <summary>Writes the site's users: each is changed, or added when the host does not hold it.</summary>
        public void UpdateSite(StatsSite site)
        {
            if (site is null)
                throw new ArgumentNullException(nameof(site));
            if (!int.TryParse(site.SiteId, out var id))
                return;
            var client = Users();
            foreach (var user in site.Users ?? [])
            {
                var result = client.UpdateUser(Username, Password, id, user.Username, user.Password, user.FirstName ?? "", user.LastName ?? "", user.IsAdmin);
                if (!result.Result)
                    result = client.AddUser(Username, Password, id, user.Username, user.Password, user.FirstName ?? "", user.LastName ?? "", user.IsAdmin);
                Check(result.Result, result.Message, "UpdateUser");
            }
        }

        public void DeleteSite(string siteId)
        {
            if (!int.TryParse(siteId, out var id))
                return;
            var result = Sites().DeleteSite(Username, Password, id, true);
            Check(result.Result, result.Message, "DeleteSite");
        }
    }
}
