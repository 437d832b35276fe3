using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Providers.Base.Mail;

namespace TalleRex.Core.Server.Controllers.Providers
{
    /// <summary>
    /// Mail server controller: POST MailServer/{action}, each action handing its arguments to the
    /// IMailServer provider named in the Settings header. A single argument comes as the bare body
    /// (MailServerProxy posts a domain, account, alias, group or list name as is, or the whole
    /// item); domain aliases come as one object keyed by parameter name.
    /// </summary>
    [Authorize]
    [Route("[controller]/[action]")]
    public class MailServerController : ApiControllerBase
    {
        private IMailServer _provider;
        public MailServerController(IServiceProvider serviceProvider) : base(serviceProvider) { }
        /// <summary>Resolved on first use and kept for the rest of this controller instance.</summary>
        private IMailServer Provider => _provider ?? (_provider = GetProvider<IMailServer>());

        [HttpPost]
        public bool DomainExists(string domainName)
        {
            return Provider.DomainExists(domainName);
        }

        [HttpPost]
        public MailDomain GetDomain(string domainName)
        {
            return Provider.GetDomain(domainName);
        }

        [HttpPost]
        public string[] GetDomains()
        {
            return Provider.GetDomains();
        }

        [HttpPost]
        public void CreateDomain(MailDomain domain)
        {
            Provider.CreateDomain(domain);
        }

        [HttpPost]
        public void UpdateDomain(MailDomain domain)
        {
            Provider.UpdateDomain(domain);
        }

        [HttpPost]
        public void DeleteDomain(string domainName)
        {
            Provider.DeleteDomain(domainName);
        }

        [HttpPost]
        public string GetDKIMCert(string domainName)
        {
            return Provider.GetDKIMCert(domainName);
        }

        [HttpPost]
        public string GenerateDKIMCert(string domainName)
        {
            return Provider.GenerateDKIMCert(domainName);
        }

        [HttpPost]
        public bool SetEnableDKIMSigning(string domainName)
        {
            return Provider.SetEnableDKIMSigning(domainName);
        }

        [HttpPost]
        public bool SetDisableDKIMSigning(string domainName)
        {
            return Provider.SetDisableDKIMSigning(domainName);
        }

        [HttpPost]
        public bool DomainAliasExists(string domainName, string aliasName)
        {
            return Provider.DomainAliasExists(domainName, aliasName);
        }

        [HttpPost]
        public string[] GetDomainAliases(string domainName)
        {
            return Provider.GetDomainAliases(domainName);
        }

        [HttpPost]
        public void AddDomainAlias(string domainName, string aliasName)
        {
            Provider.AddDomainAlias(domainName, aliasName);
        }

        [HttpPost]
        public void DeleteDomainAlias(string domainName, string aliasName)
        {
            Provider.DeleteDomainAlias(domainName, aliasName);
        }

        [HttpPost]
        public bool AccountExists(string accountName)
        {
            return Provider.AccountExists(accountName);
        }

        [HttpPost]
        public MailAccount[] GetAccounts(string domainName)
        {
            return Provider.GetAccounts(domainName);
        }

        [HttpPost]
        public MailAccount GetAccount(string accountName)
        {
            return Provider.GetAccount(accountName);
        }

        [HttpPost]
        public void CreateAccount(MailAccount account)
        {
            Provider.CreateAccount(account);
        }

        [HttpPost]
        public void UpdateAccount(MailAccount account)
        {
            Provider.UpdateAccount(account);
        }

        [HttpPost]
        public void DeleteAccount(string accountName)
        {
            Provider.DeleteAccount(accountName);
        }

        [HttpPost]
        public bool MailAliasExists(string mailAliasName)
        {
            return Provider.MailAliasExists(mailAliasName);
        }

        [HttpPost]
        public MailAlias[] GetMailAliases(string domainName)
        {
            return Provider.GetMailAliases(domainName);
        }

        [HttpPost]
        public MailAlias GetMailAlias(string mailAliasName)
        {
            return Provider.GetMailAlias(mailAliasName);
        }

        [HttpPost]
        public void CreateMailAlias(MailAlias mailAlias)
        {
            Provider.CreateMailAlias(mailAlias);
        }

        [HttpPost]
        public void UpdateMailAlias(MailAlias mailAlias)
        {
            Provider.UpdateMailAlias(mailAlias);
        }

        [HttpPost]
        public void DeleteMailAlias(string mailAliasName)
        {
            Provider.DeleteMailAlias(mailAliasName);
        }

        [HttpPost]
        public bool GroupExists(string groupName)
        {
            return Provider.GroupExists(groupName);
        }

        [HttpPost]
        public MailGroup[] GetGroups(string domainName)
        {
            return Provider.GetGroups(domainName);
        }

        [HttpPost]
        public MailGroup GetGroup(string groupName)
        {
            return Provider.GetGroup(groupName);
        }

        [HttpPost]
        public void CreateGroup(MailGroup group)
        {
            Provider.CreateGroup(group);
        }

        [HttpPost]
        public void UpdateGroup(MailGroup group)
        {
            Provider.UpdateGroup(group);
        }

        [HttpPost]
        public void DeleteGroup(string groupName)
        {
            Provider.DeleteGroup(groupName);
        }

        [HttpPost]
        public bool ListExists(string listName)
        {
            return Provider.ListExists(listName);
        }

        [HttpPost]
        public MailList[] GetLists(string domainName)
        {
            return Provider.GetLists(domainName);
        }

        [HttpPost]
        public MailList GetList(string listName)
        {
            return Provider.GetList(listName);
        }

        [HttpPost]
        public void CreateList(MailList list)
        {
            Provider.CreateList(list);
        }

        [HttpPost]
        public void UpdateList(MailList list)
        {
            Provider.UpdateList(list);
        }

        [HttpPost]
        public void DeleteList(string listName)
        {
            Provider.DeleteList(listName);
        }
    }
}
