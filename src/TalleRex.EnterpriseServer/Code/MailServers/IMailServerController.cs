using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.Providers.Base.Mail;

namespace TalleRex.EnterpriseServer.Code.MailServers;

/// <summary>
/// Service that esMailServersController passes its calls to; the Enterprise Server's business logic implements it.
/// Mail items (domains, accounts, forwardings, groups, lists) are service items of a package; the int results are
/// the new item id or 0 on success, and a negative BusinessErrorCodes value on failure.
/// </summary>
public interface IMailServerController
{
    List<MailDomain> GetMailDomains(int packageId, bool recursive);

    int GetMailDomainsCount(int packageId);

    MailDomain GetMailDomain(int itemId);

    int UpdateMailDomain(MailDomain item);

    int DeleteMailDomain(int itemId);

    List<DomainInfo> GetMailDomainPointers(int itemId);

    int AddMailDomainPointer(int itemId, int domainId);

    int DeleteMailDomainPointer(int itemId, int domainId);

    string GetDKIMCert(MailDomain domain);

    string GenerateDKIMCert(MailDomain domain);

    bool EnableDKIMSigning(MailDomain domain);

    bool DisableDKIMSigning(MailDomain domain);

    List<MailAccount> GetMailAccounts(int packageId, bool recursive);

    int GetMailAccountsCount(int packageId);

    MailAccount GetMailAccount(int itemId);

    int AddMailAccount(MailAccount item);

    int UpdateMailAccount(MailAccount item);

    int DeleteMailAccount(int itemId);

    List<MailAlias> GetMailForwardings(int packageId, bool recursive);

    int GetMailForwardingsCount(int packageId);

    MailAlias GetMailForwarding(int itemId);

    int AddMailForwarding(MailAlias item);

    int UpdateMailForwarding(MailAlias item);

    int DeleteMailForwarding(int itemId);

    List<MailGroup> GetMailGroups(int packageId, bool recursive);

    int GetMailGroupsCount(int packageId);

    MailGroup GetMailGroup(int itemId);

    int AddMailGroup(MailGroup item);

    int UpdateMailGroup(MailGroup item);

    int DeleteMailGroup(int itemId);

    List<MailList> GetMailLists(int packageId, bool recursive);

    int GetMailListsCount(int packageId);

    MailList GetMailList(int itemId);

    int AddMailList(MailList item);

    int UpdateMailList(MailList item);

    int DeleteMailList(int itemId);
}
