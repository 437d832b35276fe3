using TalleRex.Providers.Base.Mail;

namespace TalleRex.Tests.CoreServer;

/// <summary>A mail server provider that records each call and answers what the test set for it.</summary>
public class RecordingMailServer : RecordingProvider, IMailServer
{
	public bool DomainExists(string domainName) => Answer<bool>(nameof(DomainExists), domainName);
	public MailDomain GetDomain(string domainName) => Answer<MailDomain>(nameof(GetDomain), domainName);
	public string[] GetDomains() => Answer<string[]>(nameof(GetDomains));
	public void CreateDomain(MailDomain domain) => Record(nameof(CreateDomain), domain);
	public void UpdateDomain(MailDomain domain) => Record(nameof(UpdateDomain), domain);
	public void DeleteDomain(string domainName) => Record(nameof(DeleteDomain), domainName);
	public string GetDKIMCert(string domainName) => Answer<string>(nameof(GetDKIMCert), domainName);
	public string GenerateDKIMCert(string domainName) => Answer<string>(nameof(GenerateDKIMCert), domainName);
	public bool SetEnableDKIMSigning(string domainName) => Answer<bool>(nameof(SetEnableDKIMSigning), domainName);
	public bool SetDisableDKIMSigning(string domainName) => Answer<bool>(nameof(SetDisableDKIMSigning), domainName);
	public bool DomainAliasExists(string domainName, string aliasName) => Answer<bool>(nameof(DomainAliasExists), domainName, aliasName);
	public string[] GetDomainAliases(string domainName) => Answer<string[]>(nameof(GetDomainAliases), domainName);
	public void AddDomainAlias(string domainName, string aliasName) => Record(nameof(AddDomainAlias), domainName, aliasName);
	public void DeleteDomainAlias(string domainName, string aliasName) => Record(nameof(DeleteDomainAlias), domainName, aliasName);
	public bool AccountExists(string accountName) => Answer<bool>(nameof(AccountExists), accountName);
	public MailAccount[] GetAccounts(string domainName) => Answer<MailAccount[]>(nameof(GetAccounts), domainName);
	public MailAccount GetAccount(string accountName) => Answer<MailAccount>(nameof(GetAccount), accountName);
	public void CreateAccount(MailAccount account) => Record(nameof(CreateAccount), account);
	public void UpdateAccount(MailAccount account) => Record(nameof(UpdateAccount), account);
	public void DeleteAccount(string accountName) => Record(nameof(DeleteAccount), accountName);
	public bool MailAliasExists(string mailAliasName) => Answer<bool>(nameof(MailAliasExists), mailAliasName);
	public MailAlias[] GetMailAliases(string domainName) => Answer<MailAlias[]>(nameof(GetMailAliases), domainName);
	public MailAlias GetMailAlias(string mailAliasName) => Answer<MailAlias>(nameof(GetMailAlias), mailAliasName);
	public void CreateMailAlias(MailAlias mailAlias) => Record(nameof(CreateMailAlias), mailAlias);
	public void UpdateMailAlias(MailAlias mailAlias) => Record(nameof(UpdateMailAlias), mailAlias);
	public void DeleteMailAlias(string mailAliasName) => Record(nameof(DeleteMailAlias), mailAliasName);
	public bool GroupExists(string groupName) => Answer<bool>(nameof(GroupExists), groupName);
	public MailGroup[] GetGroups(string domainName) => Answer<MailGroup[]>(nameof(GetGroups), domainName);
	public MailGroup GetGroup(string groupName) => Answer<MailGroup>(nameof(GetGroup), groupName);
	public void CreateGroup(MailGroup group) => Record(nameof(CreateGroup), group);
	public void UpdateGroup(MailGroup group) => Record(nameof(UpdateGroup), group);
	public void DeleteGroup(string groupName) => Record(nameof(DeleteGroup), groupName);
	public bool ListExists(string listName) => Answer<bool>(nameof(ListExists), listName);
	public MailList[] GetLists(string domainName) => Answer<MailList[]>(nameof(GetLists), domainName);
	public MailList GetList(string listName) => Answer<MailList>(nameof(GetList), listName);
	public void CreateList(MailList list) => Record(nameof(CreateList), list);
	public void UpdateList(MailList list) => Record(nameof(UpdateList), list);
	public void DeleteList(string listName) => Record(nameof(DeleteList), listName);
}
