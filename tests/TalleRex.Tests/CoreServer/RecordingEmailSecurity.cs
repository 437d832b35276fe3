using TalleRex.Providers.Base.EmailSecurity;

namespace TalleRex.Tests.CoreServer;

/// <summary>An email security provider that records each call and answers what the test set for it.</summary>
public class RecordingEmailSecurity : RecordingProvider, IEmailSecurity
{
	public bool TestConnection(string schema, string url, string user, string password) => Answer<bool>(nameof(TestConnection), schema, url, user, password);
	public EmailSecurityResult AddDomain(string domain, string password, string email, string[] destinations) => Answer<EmailSecurityResult>(nameof(AddDomain), domain, password, email, destinations);
	public EmailSecurityResult DeleteDomain(string domain) => Answer<EmailSecurityResult>(nameof(DeleteDomain), domain);
	public EmailSecurityResult AddEmail(string name, string domain, string password) => Answer<EmailSecurityResult>(nameof(AddEmail), name, domain, password);
	public EmailSecurityResult DeleteEmail(string email) => Answer<EmailSecurityResult>(nameof(DeleteEmail), email);
	public EmailSecurityResult SetDomainUserPassword(string name, string password) => Answer<EmailSecurityResult>(nameof(SetDomainUserPassword), name, password);
	public EmailSecurityResult SetDomainDestinations(string name, string[] destinations) => Answer<EmailSecurityResult>(nameof(SetDomainDestinations), name, destinations);
	public EmailSecurityUser[] GetUsers(EmailSecurityUserRole role, string domain, string[] filter) => Answer<EmailSecurityUser[]>(nameof(GetUsers), role, domain, filter);
	public EmailSecurityResult GetAuthticket(string name) => Answer<EmailSecurityResult>(nameof(GetAuthticket), name);
	public string[] GetDomainDestinations(string name) => Answer<string[]>(nameof(GetDomainDestinations), name);
	public EmailSecurityDomainLists GetDomainLists(string domain) => Answer<EmailSecurityDomainLists>(nameof(GetDomainLists), domain);
	public EmailSecurityResult ChangeDomainListEntry(string domain, EmailSecurityListType listType, string address, bool add) => Answer<EmailSecurityResult>(nameof(ChangeDomainListEntry), domain, listType, address, add);
	public EmailSecurityMailLogResult SearchMailLog(EmailSecurityMailLogQuery query) => Answer<EmailSecurityMailLogResult>(nameof(SearchMailLog), query);
	public EmailSecurityUser GetUser(int? id, string username) => Answer<EmailSecurityUser>(nameof(GetUser), id, username);
	public EmailSecurityResult SetDomainUser(string domain, string password, string email) => Answer<EmailSecurityResult>(nameof(SetDomainUser), domain, password, email);
	public EmailSecurityResult SetDomainAdminContact(string domain, string email) => Answer<EmailSecurityResult>(nameof(SetDomainAdminContact), domain, email);
	public EmailSecurityResult GetDomainAdminContact(string domain) => Answer<EmailSecurityResult>(nameof(GetDomainAdminContact), domain);
	public EmailSecurityResult SetDomainContact(string domain, string email) => Answer<EmailSecurityResult>(nameof(SetDomainContact), domain, email);
	public EmailSecurityEmailAlias[] GetEmailAlias(string domain) => Answer<EmailSecurityEmailAlias[]>(nameof(GetEmailAlias), domain);
	public EmailSecurityResult AddEmailAlias(string domain, string localpart, string alias) => Answer<EmailSecurityResult>(nameof(AddEmailAlias), domain, localpart, alias);
	public EmailSecurityResult RemoveEmailAlias(string domain, string localpart, string alias) => Answer<EmailSecurityResult>(nameof(RemoveEmailAlias), domain, localpart, alias);
	public EmailSecurityResult EnableDailyRecipientProtectionReportWithServiceSettings(string domain, string recipient, string destination, EmailSecurityRecipientProtectionReportFrequencyEnum frequency) => Answer<EmailSecurityResult>(nameof(EnableDailyRecipientProtectionReportWithServiceSettings), domain, recipient, destination, frequency);
	public EmailSecurityResult DisableRecipientProtectionReport(string domain, string recipient) => Answer<EmailSecurityResult>(nameof(DisableRecipientProtectionReport), domain, recipient);
	public EmailSecurityRecipientProtectionReport GetRecipientProtectionReport(string domain, string recipient) => Answer<EmailSecurityRecipientProtectionReport>(nameof(GetRecipientProtectionReport), domain, recipient);
	public string GetProtectionReportTemplate(string domain) => Answer<string>(nameof(GetProtectionReportTemplate), domain);
}
