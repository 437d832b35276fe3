using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Providers.Base.EmailSecurity;

namespace TalleRex.Core.Server.Controllers.Providers
{
    /// <summary>
    /// Email security controller.
    /// </summary>
    [Authorize]
    [Route("[controller]/[action]")]
    public class EmailSecurityController : ApiControllerBase
    {
        /// <summary>
        /// Holds the resolved email security provider; it stays null until Provider is first read.
        /// </summary>
        private IEmailSecurity _provider;
        /// <summary>
        /// No provider lookup happens at construction; it is deferred to the first action that uses
        /// one.
        /// </summary>
        public EmailSecurityController(IServiceProvider serviceProvider) : base(serviceProvider)
        {
        }

        /// <summary>
        /// Gets the provider.
        /// </summary>
        /// <value>
        /// The provider.
        /// </value>
        private IEmailSecurity Provider
        {
            get
            {
                // Resolves once per controller instance and reuses the result. A null result is
                // not cached and will be resolved again.
                return _provider ?? (_provider = GetProvider<IEmailSecurity>());
            }
        }

        /// <summary>
        /// Checks the settings.
        /// </summary>
        /// <param name="schema">The schema.</param>
        /// <param name="url">The URL.</param>
        /// <param name="user">The user.</param>
        /// <param name="password">The password.</param>
        /// <returns></returns>
        [HttpPost]
        public bool TestConnection(string schema, string url, string user, string password)
        {
            // The connection details come from the call itself, so this can check credentials that
            // are not yet stored.
            return Provider.TestConnection(schema, url, user, password);
        }

        /// <summary>
        /// Add Postmaster domain
        /// </summary>
        /// <param name="domain">Domain to add</param>
        /// <param name="password">Secure password for schedules management</param>
        /// <param name="email">Email to send notifications</param>
        /// <param name="destinations">List of email destinations</param>
        /// <returns></returns>
        [HttpPost]
        public EmailSecurityResult AddDomain(string domain, string password, string email, string[] destinations)
        {
            // All four values are forwarded as received; the destinations array is not checked for
            // null or empty here.
            return Provider.AddDomain(domain, password, email, destinations);
        }

        /// <summary>
        /// Deletes the domain.
        /// </summary>
        /// <param name="domain">The domain to delete</param>
        /// <returns></returns>
        [HttpPost]
        public EmailSecurityResult DeleteDomain(string domain)
        {
            return Provider.DeleteDomain(domain);
        }

        /// <summary>
        /// Add email account
        /// </summary>
        /// <param name="name">Name part of email (eg. Name@Domain)</param>
        /// <param name="domain">The domain to add</param>
        /// <param name="password">Password of email</param>
        /// <returns></returns>
        [HttpPost]
        public EmailSecurityResult AddEmail(string name, string domain, string password)
        {
            // The name and domain are sent separately, and the provider joins them into the
            // address.
            return Provider.AddEmail(name, domain, password);
        }

        /// <summary>
        /// Deletes the email account
        /// </summary>
        /// <param name="email">Email to delete</param>
        /// <returns></returns>
        [HttpPost]
        public EmailSecurityResult DeleteEmail(string email)
        {
            return Provider.DeleteEmail(email);
        }

        /// <summary>
        /// Set password for email account
        /// </summary>
        /// <param name="name">Name part of email (eg. Name@Domain)</param>
        /// <param name="password">New password of email</param>
        /// <returns></returns>
        [HttpPost]
        public EmailSecurityResult SetDomainUserPassword(string name, string password)
        {
            // Takes only the local name, with no domain argument.
            return Provider.SetDomainUserPassword(name, password);
        }

        /// <summary>
        /// Set list of domain destinations
        /// </summary>
        /// <param name="name">Name part of domain (eg. Name@Domain)</param>
        /// <param name="destinations">List of destinations</param>
        /// <returns></returns>
        [HttpPost]
        public EmailSecurityResult SetDomainDestinations(string name, string[] destinations)
        {
            return Provider.SetDomainDestinations(name, destinations);
        }

        /// <summary>
        /// Gets the email users of domain
        /// </summary>
        /// <param name="role">User roles</param>
        /// <param name="domain">Filter by domain name</param>
        /// <param name="filter">Filter by email addresses</param>
        /// <returns></returns>
        [HttpPost]
        public EmailSecurityUser[] GetUsers(EmailSecurityUserRole role, string domain, string[] filter)
        {
            // The filter array is forwarded as received, so null and empty may be treated
            // differently by the provider.
            return Provider.GetUsers(role, domain, filter);
        }

        /// <summary>
        /// Gets the auth token (just once)
        /// By calling this method you get new token with short lifetime
        /// So call this method for each new session
        /// </summary>
        /// <param name="name">Name part of email</param>
        /// <returns></returns>
        [HttpPost]
        public EmailSecurityResult GetAuthticket(string name)
        {
            // Each call yields a new short-lived token, so callers should not reuse one across
            // sessions.
            return Provider.GetAuthticket(name);
        }

        /// <summary>
        /// Gets the domain destinations list by name part of domain (eg. Domain.com)
        /// </summary>
        /// <param name="name">The domain name part</param>
        /// <returns>List of destinations</returns>
        [HttpPost]
        public string[] GetDomainDestinations(string name)
        {
            return Provider.GetDomainDestinations(name);
        }

        /// <summary>
        /// Gets the domain lists (RBL, Whitelist).
        /// </summary>
        /// <param name="domain">Domain name.</param>
        /// <returns>EmailSecurityDomainLists</returns>
        [HttpPost]
        public EmailSecurityDomainLists GetDomainLists(string domain)
        {
            return Provider.GetDomainLists(domain);
        }

        /// <summary>
        /// Changes the domain list entry.
        /// </summary>
        /// <param name="domain">Domain name.</param>
        /// <param name="listType">Type of the list.</param>
        /// <param name="address">Address.</param>
        /// <param name="add">If set to <c>true</c> [add].</param>
        /// <returns></returns>
        [HttpPost]
        public EmailSecurityResult ChangeDomainListEntry(string domain, EmailSecurityListType listType, string address, bool add)
        {
            // A single action serves both adding and removing; the add flag chooses which one
            // happens.
            return Provider.ChangeDomainListEntry(domain, listType, address, add);
        }

        /// <summary>
        /// Search the specified mail log records of the client by params and returns the result.
        /// </summary>
        /// <param name="query">The query parameters.</param>
        /// <returns>The search result.</returns>
        [HttpPost]
        public EmailSecurityMailLogResult SearchMailLog(EmailSecurityMailLogQuery query)
        {
            // The whole query object is forwarded; paging and filtering are applied by the
            // provider.
            return Provider.SearchMailLog(query);
        }

        /// <summary>
        /// Gets the email security user by "Id" or "Username".
        /// </summary>
        /// <param name="id">Id of user.</param>
        /// <param name="username">Username of user.</param>
        [HttpPost]
        public EmailSecurityUser GetUser(int? id, string username)
        {
            // The id is nullable so the lookup can go by username alone; both values are forwarded
            // as received.
            return Provider.GetUser(id, username);
        }

        /// <summary>
        /// Update or create one associated domain to enable Domain Key authentication for outgoing email.
        /// </summary>
        /// <param name="domain">The domain to add</param>
        /// <param name="password">Secure password for schedules management</param>
        /// <param name="email">Email to send notifications</param>
        [HttpPost]
        public EmailSecurityResult SetDomainUser(string domain, string password, string email)
        {
            // Creates the domain user or updates an existing one, so calling it twice with the
            // same values has no added effect.
            return Provider.SetDomainUser(domain, password, email);
        }

        /// <summary>
        /// Set the email address for the domain administrators.
        /// If the email address is blank, the administrator account of the domain is set to inactive,
        /// otherwise it's active by default.
        /// </summary>
        [HttpPost]
        public EmailSecurityResult SetDomainAdminContact(string domain, string email)
        {
            return Provider.SetDomainAdminContact(domain, email);
        }

        /// <summary>
        /// Get the email address for the domain administrators.
        /// </summary>
        [HttpPost]
        public EmailSecurityResult GetDomainAdminContact(string domain)
        {
            return Provider.GetDomainAdminContact(domain);
        }

        /// <summary>
        /// Set the email address for domain administrators of the sub domain and its children.
        /// </summary>
        /// <param name="email"></param>
        [HttpPost]
        public EmailSecurityResult SetDomainContact(string domain, string email)
        {
            // Unlike SetDomainAdminContact, this applies to the sub domain and its children.
            return Provider.SetDomainContact(domain, email);
        }

        /// <summary>
        /// Gets the email alias.
        /// </summary>
        [HttpPost]
        public EmailSecurityEmailAlias[] GetEmailAlias(string domain)
        {
            // The provider's collection is copied into an array. The null-conditional call keeps a
            // null result as null instead of turning it into an empty array.
            return Provider.GetEmailAlias(domain)?.ToArray();
        }

        /// <summary>
        /// Adds the email alias.
        /// </summary>
        [HttpPost]
        public EmailSecurityResult AddEmailAlias(string domain, string localpart, string alias)
        {
            return Provider.AddEmailAlias(domain, localpart, alias);
        }

        /// <summary>
        /// Remove the email alais.
        /// </summary>
        [HttpPost]
        public EmailSecurityResult RemoveEmailAlias(string domain, string localpart, string alias)
        {
            // Needs the same domain, local part and alias values used in AddEmailAlias to find the
            // entry to remove.
            return Provider.RemoveEmailAlias(domain, localpart, alias);
        }

        /// <summary>
        /// Enables the daily recipient protection report.
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public EmailSecurityResult EnableDailyRecipientProtectionReportWithServiceSettings(string domain, string recipient, string destination, EmailSecurityRecipientProtectionReportFrequencyEnum frequency)
        {
            // The frequency is forwarded as an enum, so the binder rejects names it cannot parse
            // before the provider is called.
            return Provider.EnableDailyRecipientProtectionReportWithServiceSettings(domain, recipient, destination, frequency);
        }

        /// <summary>
        /// Disables the daily recipient protection report.
        /// </summary>
        [HttpPost]
        public EmailSecurityResult DisableRecipientProtectionReport(string domain, string recipient)
        {
            // Identified by domain and recipient only, so no frequency or destination is needed to
            // disable the report.
            return Provider.DisableRecipientProtectionReport(domain, recipient);
        }

        /// <summary>
        /// Gets the daily recipient protection report.
        /// </summary>
        /// <param name="domain"></param>
        /// <param name="recipient"></param>
        [HttpPost]
        public EmailSecurityRecipientProtectionReport GetRecipientProtectionReport(string domain, string recipient)
        {
            return Provider.GetRecipientProtectionReport(domain, recipient);
        }

        /// <summary>
        /// Gets the protection report template.
        /// </summary>
        [HttpPost]
        public string GetProtectionReportTemplate(string domain)
        {
            // Returns the provider's template string unchanged.
            return Provider.GetProtectionReportTemplate(domain);
        }
    }
}
