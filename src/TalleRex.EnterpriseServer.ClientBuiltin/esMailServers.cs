using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Code.MailServers;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.Providers.Base.Mail;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    /// <summary>
    /// API wrapper to work with mail servers: the mail domains, accounts, forwardings, groups and lists of
    /// packages. Each synchronous controller call runs on a thread-pool thread through Task.Run.
    /// </summary>
    public class esMailServers
    {
        private readonly esMailServersController _base;

        /// <summary>
        /// Initialize object
        /// </summary>
        /// <param name="mailServerController">Instance of IMailServerController</param>
        public esMailServers(IMailServerController mailServerController)
        {
            // The controller is built once per wrapper instance, so every call on this object goes
            // through the same controller and the injected IMailServerController.
            _base = new esMailServersController(mailServerController);
        }

        public async Task<MailDomain[]> GetMailDomainsAsync(int packageId, bool recursive)
        {
            // The controller's list is returned as an array.
            return (await Task.Run(() => _base.GetMailDomains(packageId, recursive))).ToArray();
        }

        public async Task<int> GetMailDomainsCountAsync(int packageId)
        {
            return await Task.Run(() => _base.GetMailDomainsCount(packageId));
        }

        public async Task<MailDomain> GetMailDomainAsync(int itemId)
        {
            return await Task.Run(() => _base.GetMailDomain(itemId));
        }

        public async Task<int> UpdateMailDomainAsync(MailDomain item)
        {
            return await Task.Run(() => _base.UpdateMailDomain(item));
        }

        public async Task<int> DeleteMailDomainAsync(int itemId)
        {
            return await Task.Run(() => _base.DeleteMailDomain(itemId));
        }

        public async Task<DomainInfo[]> GetMailDomainPointersAsync(int itemId)
        {
            // The controller's list is returned as an array.
            return (await Task.Run(() => _base.GetMailDomainPointers(itemId))).ToArray();
        }

        public async Task<int> AddMailDomainPointerAsync(int itemId, int domainId)
        {
            return await Task.Run(() => _base.AddMailDomainPointer(itemId, domainId));
        }

        public async Task<int> DeleteMailDomainPointerAsync(int itemId, int domainId)
        {
            return await Task.Run(() => _base.DeleteMailDomainPointer(itemId, domainId));
        }

        public async Task<string> GetDKIMCertAsync(MailDomain domain)
        {
            return await Task.Run(() => _base.GetDKIMCert(domain));
        }

        public async Task<string> GenerateDKIMCertAsync(MailDomain domain)
        {
            return await Task.Run(() => _base.GenerateDKIMCert(domain));
        }

        public async Task<bool> EnableDKIMSigningAsync(MailDomain domain)
        {
            return await Task.Run(() => _base.EnableDKIMSigning(domain));
        }

        public async Task<bool> DisableDKIMSigningAsync(MailDomain domain)
        {
            return await Task.Run(() => _base.DisableDKIMSigning(domain));
        }

        public async Task<MailAccount[]> GetMailAccountsAsync(int packageId, bool recursive)
        {
            // The controller's list is returned as an array.
            return (await Task.Run(() => _base.GetMailAccounts(packageId, recursive))).ToArray();
        }

        public async Task<int> GetMailAccountsCountAsync(int packageId)
        {
            return await Task.Run(() => _base.GetMailAccountsCount(packageId));
        }

        public async Task<MailAccount> GetMailAccountAsync(int itemId)
        {
            return await Task.Run(() => _base.GetMailAccount(itemId));
        }

        public async Task<int> AddMailAccountAsync(MailAccount item)
        {
            return await Task.Run(() => _base.AddMailAccount(item));
        }

        public async Task<int> UpdateMailAccountAsync(MailAccount item)
        {
            return await Task.Run(() => _base.UpdateMailAccount(item));
        }

        public async Task<int> DeleteMailAccountAsync(int itemId)
        {
            return await Task.Run(() => _base.DeleteMailAccount(itemId));
        }

        public async Task<MailAlias[]> GetMailForwardingsAsync(int packageId, bool recursive)
        {
            // The controller's list is returned as an array.
            return (await Task.Run(() => _base.GetMailForwardings(packageId, recursive))).ToArray();
        }

        public async Task<int> GetMailForwardingsCountAsync(int packageId)
        {
            return await Task.Run(() => _base.GetMailForwardingsCount(packageId));
        }

        public async Task<MailAlias> GetMailForwardingAsync(int itemId)
        {
            return await Task.Run(() => _base.GetMailForwarding(itemId));
        }

        public async Task<int> AddMailForwardingAsync(MailAlias item)
        {
            return await Task.Run(() => _base.AddMailForwarding(item));
        }

        public async Task<int> UpdateMailForwardingAsync(MailAlias item)
        {
            return await Task.Run(() => _base.UpdateMailForwarding(item));
        }

        public async Task<int> DeleteMailForwardingAsync(int itemId)
        {
            return await Task.Run(() => _base.DeleteMailForwarding(itemId));
        }

        public async Task<MailGroup[]> GetMailGroupsAsync(int packageId, bool recursive)
        {
            // The controller's list is returned as an array.
            return (await Task.Run(() => _base.GetMailGroups(packageId, recursive))).ToArray();
        }

        public async Task<int> GetMailGroupsCountAsync(int packageId)
        {
            return await Task.Run(() => _base.GetMailGroupsCount(packageId));
        }

        public async Task<MailGroup> GetMailGroupAsync(int itemId)
        {
            return await Task.Run(() => _base.GetMailGroup(itemId));
        }

        public async Task<int> AddMailGroupAsync(MailGroup item)
        {
            return await Task.Run(() => _base.AddMailGroup(item));
        }

        public async Task<int> UpdateMailGroupAsync(MailGroup item)
        {
            return await Task.Run(() => _base.UpdateMailGroup(item));
        }

        public async Task<int> DeleteMailGroupAsync(int itemId)
        {
            return await Task.Run(() => _base.DeleteMailGroup(itemId));
        }

        public async Task<MailList[]> GetMailListsAsync(int packageId, bool recursive)
        {
            // The controller's list is returned as an array.
            return (await Task.Run(() => _base.GetMailLists(packageId, recursive))).ToArray();
        }

        public async Task<int> GetMailListsCountAsync(int packageId)
        {
            return await Task.Run(() => _base.GetMailListsCount(packageId));
        }

        public async Task<MailList> GetMailListAsync(int itemId)
        {
            return await Task.Run(() => _base.GetMailList(itemId));
        }

        public async Task<int> AddMailListAsync(MailList item)
        {
            return await Task.Run(() => _base.AddMailList(item));
        }

        public async Task<int> UpdateMailListAsync(MailList item)
        {
            return await Task.Run(() => _base.UpdateMailList(item));
        }

        public async Task<int> DeleteMailListAsync(int itemId)
        {
            return await Task.Run(() => _base.DeleteMailList(itemId));
        }
    }
}
