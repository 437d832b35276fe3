using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Code.MailServers;
using TalleRex.Providers.Base.Mail;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esMailServers: holds the service that esMailServers hands it and passes each call on to the
/// service that does the work, with the arguments as given.
/// </summary>
public class esMailServersController
{
    private readonly IMailServerController _mailServerController;

    public esMailServersController(IMailServerController mailServerController)
    {
        _mailServerController = mailServerController;
    }

    public List<MailDomain> GetMailDomains(int packageId, bool recursive) => _mailServerController.GetMailDomains(packageId, recursive);

    public int GetMailDomainsCount(int packageId) => _mailServerController.GetMailDomainsCount(packageId);

    public MailDomain GetMailDomain(int itemId) => _mailServerController.GetMailDomain(itemId);

    public int UpdateMailDomain(MailDomain item) => _mailServerController.UpdateMailDomain(item);

    public int DeleteMailDomain(int itemId) => _mailServerController.DeleteMailDomain(itemId);

    public List<DomainInfo> GetMailDomainPointers(int itemId) => _mailServerController.GetMailDomainPointers(itemId);

    public int AddMailDomainPointer(int itemId, int domainId) => _mailServerController.AddMailDomainPointer(itemId, domainId);

    public int DeleteMailDomainPointer(int itemId, int domainId) => _mailServerController.DeleteMailDomainPointer(itemId, domainId);

    public string GetDKIMCert(MailDomain domain) => _mailServerController.GetDKIMCert(domain);

    public string GenerateDKIMCert(MailDomain domain) => _mailServerController.GenerateDKIMCert(domain);

    public bool EnableDKIMSigning(MailDomain domain) => _mailServerController.EnableDKIMSigning(domain);

    public bool DisableDKIMSigning(MailDomain domain) => _mailServerController.DisableDKIMSigning(domain);

    public List<MailAccount> GetMailAccounts(int packageId, bool recursive) => _mailServerController.GetMailAccounts(packageId, recursive);

    public int GetMailAccountsCount(int packageId) => _mailServerController.GetMailAccountsCount(packageId);

    public MailAccount GetMailAccount(int itemId) => _mailServerController.GetMailAccount(itemId);

    public int AddMailAccount(MailAccount item) => _mailServerController.AddMailAccount(item);

    public int UpdateMailAccount(MailAccount item) => _mailServerController.UpdateMailAccount(item);

    public int DeleteMailAccount(int itemId) => _mailServerController.DeleteMailAccount(itemId);

    public List<MailAlias> GetMailForwardings(int packageId, bool recursive) => _mailServerController.GetMailForwardings(packageId, recursive);

    public int GetMailForwardingsCount(int packageId) => _mailServerController.GetMailForwardingsCount(packageId);

    public MailAlias GetMailForwarding(int itemId) => _mailServerController.GetMailForwarding(itemId);

    public int AddMailForwarding(MailAlias item) => _mailServerController.AddMailForwarding(item);

    public int UpdateMailForwarding(MailAlias item) => _mailServerController.UpdateMailForwarding(item);

    public int DeleteMailForwarding(int itemId) => _mailServerController.DeleteMailForwarding(itemId);

    public List<MailGroup> GetMailGroups(int packageId, bool recursive) => _mailServerController.GetMailGroups(packageId, recursive);

    public int GetMailGroupsCount(int packageId) => _mailServerController.GetMailGroupsCount(packageId);

    public MailGroup GetMailGroup(int itemId) => _mailServerController.GetMailGroup(itemId);

    public int AddMailGroup(MailGroup item) => _mailServerController.AddMailGroup(item);

    public int UpdateMailGroup(MailGroup item) => _mailServerController.UpdateMailGroup(item);

    public int DeleteMailGroup(int itemId) => _mailServerController.DeleteMailGroup(itemId);

    public List<MailList> GetMailLists(int packageId, bool recursive) => _mailServerController.GetMailLists(packageId, recursive);

    public int GetMailListsCount(int packageId) => _mailServerController.GetMailListsCount(packageId);

    public MailList GetMailList(int itemId) => _mailServerController.GetMailList(itemId);

    public int AddMailList(MailList item) => _mailServerController.AddMailList(item);

    public int UpdateMailList(MailList item) => _mailServerController.UpdateMailList(item);

    public int DeleteMailList(int itemId) => _mailServerController.DeleteMailList(itemId);
}
