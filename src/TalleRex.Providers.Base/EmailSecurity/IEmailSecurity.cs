namespace TalleRex.Providers.Base.EmailSecurity
{
    /// <summary>Email security (spam filtering) service: protected domains, their users, destinations, lists, aliases, mail log and recipient protection reports.</summary>
    public interface IEmailSecurity
    {
        bool TestConnection(string schema, string url, string user, string password);
        EmailSecurityResult AddDomain(string domain, string password, string email, string[] destinations);
        EmailSecurityResult DeleteDomain(string domain);
        EmailSecurityResult AddEmail(string name, string domain, string password);
        EmailSecurityResult DeleteEmail(string email);
        EmailSecurityResult SetDomainUserPassword(string name, string password);
        EmailSecurityResult SetDomainDestinations(string name, string[] destinations);
        EmailSecurityUser[] GetUsers(EmailSecurityUserRole role, string domain, string[] filter);
        EmailSecurityResult GetAuthticket(string name);
        string[] GetDomainDestinations(string name);
        EmailSecurityDomainLists GetDomainLists(string domain);
        EmailSecurityResult ChangeDomainListEntry(string domain, EmailSecurityListType listType, string address, bool add);
        EmailSecurityMailLogResult SearchMailLog(EmailSecurityMailLogQuery query);
        EmailSecurityUser GetUser(int? id, string username);
        EmailSecurityResult SetDomainUser(string domain, string password, string email);
        EmailSecurityResult SetDomainAdminContact(string domain, string email);
        EmailSecurityResult GetDomainAdminContact(string domain);
        EmailSecurityResult SetDomainContact(string domain, string email);
        EmailSecurityEmailAlias[] GetEmailAlias(string domain);
        EmailSecurityResult AddEmailAlias(string domain, string localpart, string alias);
        EmailSecurityResult RemoveEmailAlias(string domain, string localpart, string alias);
        EmailSecurityResult EnableDailyRecipientProtectionReportWithServiceSettings(string domain, string recipient, string destination, EmailSecurityRecipientProtectionReportFrequencyEnum frequency);
        EmailSecurityResult DisableRecipientProtectionReport(string domain, string recipient);
        EmailSecurityRecipientProtectionReport GetRecipientProtectionReport(string domain, string recipient);
        string GetProtectionReportTemplate(string domain);
    }
}
