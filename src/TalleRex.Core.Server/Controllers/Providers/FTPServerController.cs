using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.FTP;

namespace TalleRex.Core.Server.Controllers.Providers
{
    /// <summary>
    /// FTP server controller: POST FTPServer/{action}, each action handing its arguments to the
    /// IFtpServer provider named in the Settings header. A single argument comes as the bare body
    /// (FTPServerProxy posts a site id or account name as is); several come as one object keyed by
    /// parameter name.
    /// </summary>
    [Authorize]
    [Route("[controller]/[action]")]
    public class FTPServerController : ApiControllerBase
    {
        private IFtpServer _provider;
        public FTPServerController(IServiceProvider serviceProvider) : base(serviceProvider) { }
        /// <summary>Resolved on first use and kept for the rest of this controller instance.</summary>
        private IFtpServer Provider => _provider ?? (_provider = GetProvider<IFtpServer>());

        [HttpPost]
        public void ChangeSiteState(string siteId, ServerState state)
        {
            Provider.ChangeSiteState(siteId, state);
        }

        [HttpPost]
        public ServerState GetSiteState(string siteId)
        {
            return Provider.GetSiteState(siteId);
        }

        [HttpPost]
        public bool SiteExists(string siteId)
        {
            return Provider.SiteExists(siteId);
        }

        [HttpPost]
        public FtpSite[] GetSites()
        {
            return Provider.GetSites();
        }

        [HttpPost]
        public FtpSite GetSite(string siteId)
        {
            return Provider.GetSite(siteId);
        }

        [HttpPost]
        public string CreateSite(FtpSite site)
        {
            return Provider.CreateSite(site);
        }

        [HttpPost]
        public void UpdateSite(FtpSite site)
        {
            Provider.UpdateSite(site);
        }

        [HttpPost]
        public void DeleteSite(string siteId)
        {
            Provider.DeleteSite(siteId);
        }

        [HttpPost]
        public bool AccountExists(string accountName)
        {
            return Provider.AccountExists(accountName);
        }

        [HttpPost]
        public FtpAccount[] GetAccounts()
        {
            return Provider.GetAccounts();
        }

        [HttpPost]
        public FtpAccount GetAccount(string accountName)
        {
            return Provider.GetAccount(accountName);
        }

        [HttpPost]
        public void CreateAccount(FtpAccount account)
        {
            Provider.CreateAccount(account);
        }

        [HttpPost]
        public void UpdateAccount(FtpAccount account)
        {
            Provider.UpdateAccount(account);
        }

        [HttpPost]
        public void DisableAccount(FtpAccount account)
        {
            Provider.DisableAccount(account);
        }

        [HttpPost]
        public void DeleteAccount(string accountName)
        {
            Provider.DeleteAccount(accountName);
        }

        [HttpPost]
        public bool[] GetAccountsIsEnabledList(string[] accountNames)
        {
            return Provider.GetAccountsIsEnabledList(accountNames);
        }
    }
}
