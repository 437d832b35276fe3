/*
 * Exposes email security operations as client calls, each posting one request to a server endpoint
 * under the EmailSecurity path and unwrapping the reply. Every operation comes as a pair: the
 * async method awaits SendPostRequestAsync inherited from ServiceProxy, and the sync method hands
 * the same call to AsyncHelpers.RunSync. Arguments go out in one of three forms: an anonymous
 * object whose property names come from the parameter names, a single bare value, or, for the mail
 * log search, the query object itself. Each method returns the reply's Data when IsSuccess is true
 * and otherwise throws the exception the result supplies, so a caller never receives a failed
 * result object. The class declares no fields, so the calls share no state of their own.
 */
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.EmailSecurity;
using System.Threading.Tasks;

namespace TalleRex.Core.Server.Client
{
    /// <summary>
    /// Each public method maps onto an endpoint whose name is the method name without the Async
    /// suffix, for example AddDomainAsync posting to EmailSecurity/AddDomain. Only duplicated code
    /// ties the two members of a pair together, so a change to a path string or payload shape must
    /// be made in both, or the sync and async forms will reach different endpoints or send
    /// different bodies.
    /// </summary>
    public class EmailSecurityProxy : ServiceProxy
    {
        /// <summary>
        /// Sends schema, url, user and password as four named properties of one object. The reply
        /// type is bool, so a successful request can still return false, and only a failed request
        /// throws.
        /// </summary>
        public bool TestConnection(string schema, string url, string user, string password)
        {
            // The request is wrapped in a lambda, so RunSync receives a function and starts the
            // task itself rather than receiving a task the caller has already started.
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(
                EnviromentHelper.GetUri("EmailSecurity/TestConnection"),
                new {schema, url, user, password},
                true));

            // This is a throw expression: when IsSuccess is false, GetException supplies the
            // exception and nothing is returned. When it is true, Data is returned unchanged, even
            // if it holds the type's default value. Every method in the class ends this way.
            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        /// <summary>
        /// Builds the same request as TestConnection but awaits it. Because the method is async,
        /// the exception from a failed result is stored in the returned task and is raised when
        /// that task is awaited, not at the call.
        /// </summary>
        public async Task<bool> TestConnectionAsync(string schema, string url, string user, string password)
        {
            var result = await SendPostRequestAsync<bool, object>(
                EnviromentHelper.GetUri("EmailSecurity/TestConnection"),
                new {schema, url, user, password},
                true);

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        /// <summary>
        /// destinations travels as one array-valued property beside domain, password and email. The
        /// method checks no argument, so a null or empty array reaches the request exactly as
        /// given.
        /// </summary>
        public EmailSecurityResult AddDomain(string domain, string password, string email, string[] destinations)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<EmailSecurityResult, object>(
                EnviromentHelper.GetUri("EmailSecurity/AddDomain"),
                new {domain, password, email, destinations},
                true));

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        public async Task<EmailSecurityResult> AddDomainAsync(string domain, string password, string email, string[] destinations)
        {
            var result = await SendPostRequestAsync<EmailSecurityResult, object>(
                EnviromentHelper.GetUri("EmailSecurity/AddDomain"),
                new {domain, password, email, destinations},
                true);

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        /// <summary>
        /// The domain string itself is the request body, not a property of an object. Wrapping it
        /// in an anonymous object, as the multi-argument methods do, would change the shape of the
        /// body the endpoint receives.
        /// </summary>
        public EmailSecurityResult DeleteDomain(string domain)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<EmailSecurityResult, object>(
                EnviromentHelper.GetUri("EmailSecurity/DeleteDomain"),
                domain,
                true));

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        public async Task<EmailSecurityResult> DeleteDomainAsync(string domain)
        {
            var result = await SendPostRequestAsync<EmailSecurityResult, object>(
                EnviromentHelper.GetUri("EmailSecurity/DeleteDomain"),
                domain,
                true);

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        /// <summary>
        /// name and domain go out as separate properties and are not joined into one address here.
        /// Compare DeleteEmail, which takes a single email string.
        /// </summary>
        public EmailSecurityResult AddEmail(string name, string domain, string password)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<EmailSecurityResult, object>(
                EnviromentHelper.GetUri("EmailSecurity/AddEmail"),
                new {name, domain, password},
                true));

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        public async Task<EmailSecurityResult> AddEmailAsync(string name, string domain, string password)
        {
            var result = await SendPostRequestAsync<EmailSecurityResult, object>(
                EnviromentHelper.GetUri("EmailSecurity/AddEmail"),
                new {name, domain, password},
                true);

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        /// <summary>
        /// Unlike AddEmail, this sends one email string as the bare body, so the caller must pass
        /// the address in the form the endpoint expects. No split into name and domain happens
        /// here.
        /// </summary>
        public EmailSecurityResult DeleteEmail(string email)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<EmailSecurityResult, object>(
                EnviromentHelper.GetUri("EmailSecurity/DeleteEmail"),
                email,
                true));

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        public async Task<EmailSecurityResult> DeleteEmailAsync(string email)
        {
            var result = await SendPostRequestAsync<EmailSecurityResult, object>(
                EnviromentHelper.GetUri("EmailSecurity/DeleteEmail"),
                email,
                true);

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        /// <summary>
        /// Sends name and password as two named properties. Renaming either parameter also renames
        /// the property in the anonymous object, which changes the body this method posts.
        /// </summary>
        public EmailSecurityResult SetDomainUserPassword(string name, string password)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<EmailSecurityResult, object>(
                EnviromentHelper.GetUri("EmailSecurity/SetDomainUserPassword"),
                new {name, password},
                true));

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        public async Task<EmailSecurityResult> SetDomainUserPasswordAsync(string name, string password)
        {
            var result = await SendPostRequestAsync<EmailSecurityResult, object>(
                EnviromentHelper.GetUri("EmailSecurity/SetDomainUserPassword"),
                new {name, password},
                true);

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        /// <summary>
        /// Takes the destination list only as a whole array, with no single-entry form.
        /// GetDomainDestinations reads the list for the same name back as a string array.
        /// </summary>
        public EmailSecurityResult SetDomainDestinations(string name, string[] destinations)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<EmailSecurityResult, object>(
                EnviromentHelper.GetUri("EmailSecurity/SetDomainDestinations"),
                new {name, destinations},
                true));

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        public async Task<EmailSecurityResult> SetDomainDestinationsAsync(string name, string[] destinations)
        {
            var result = await SendPostRequestAsync<EmailSecurityResult, object>(
                EnviromentHelper.GetUri("EmailSecurity/SetDomainDestinations"),
                new {name, destinations},
                true);

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        /// <summary>
        /// role, domain and filter are sent together as one object, and role carries the enum
        /// value. Nothing here replaces a missing reply with an empty array, so Data may be null
        /// even when IsSuccess is true.
        /// </summary>
        public EmailSecurityUser[] GetUsers(EmailSecurityUserRole role, string domain, string[] filter)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<EmailSecurityUser[], object>(
                EnviromentHelper.GetUri("EmailSecurity/GetUsers"),
                new {role, domain, filter},
                true));

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        /// <summary>
        /// Posts the same body as GetUsers, including the filter array. Any filtering of the users
        /// is left to the endpoint, because no filtering happens in this method.
        /// </summary>
        public async Task<EmailSecurityUser[]> GetUsersAsync(EmailSecurityUserRole role, string domain, string[] filter)
        {
            var result = await SendPostRequestAsync<EmailSecurityUser[], object>(
                EnviromentHelper.GetUri("EmailSecurity/GetUsers"),
                new {role, domain, filter},
                true);

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        /// <summary>
        /// Sends name as the bare body and returns the reply as an EmailSecurityResult, not as a
        /// separate ticket type.
        /// </summary>
        public EmailSecurityResult GetAuthticket(string name)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<EmailSecurityResult, object>(
                EnviromentHelper.GetUri("EmailSecurity/GetAuthticket"),
                name,
                true));

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        public async Task<EmailSecurityResult> GetAuthticketAsync(string name)
        {
            var result = await SendPostRequestAsync<EmailSecurityResult, object>(
                EnviromentHelper.GetUri("EmailSecurity/GetAuthticket"),
                name,
                true);

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        /// <summary>
        /// Posts name as the bare body and returns the string array from the reply as is.
        /// </summary>
        public string[] GetDomainDestinations(string name)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<string[], object>(
                EnviromentHelper.GetUri("EmailSecurity/GetDomainDestinations"),
                name,
                true));

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        public async Task<string[]> GetDomainDestinationsAsync(string name)
        {
            var result = await SendPostRequestAsync<string[], object>(
                EnviromentHelper.GetUri("EmailSecurity/GetDomainDestinations"),
                name,
                true);

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        /// <summary>
        /// Reads the lists for one domain as a single EmailSecurityDomainLists object.
        /// ChangeDomainListEntry alters one entry of those lists at a time.
        /// </summary>
        public EmailSecurityDomainLists GetDomainLists(string domain)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<EmailSecurityDomainLists, object>(
                EnviromentHelper.GetUri("EmailSecurity/GetDomainLists"),
                domain,
                true));

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        public async Task<EmailSecurityDomainLists> GetDomainListsAsync(string domain)
        {
            var result = await SendPostRequestAsync<EmailSecurityDomainLists, object>(
                EnviromentHelper.GetUri("EmailSecurity/GetDomainLists"),
                domain,
                true);

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        /// <summary>
        /// The add flag travels in the body beside listType and address, so one endpoint serves
        /// both directions of the change. For example, a call with add false and the same domain,
        /// listType and address sends a body that differs only in that flag.
        /// </summary>
        public EmailSecurityResult ChangeDomainListEntry(string domain, EmailSecurityListType listType, string address, bool add)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<EmailSecurityResult, object>(
                EnviromentHelper.GetUri("EmailSecurity/ChangeDomainListEntry"),
                new {domain, listType, address, add},
                true));

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        public async Task<EmailSecurityResult> ChangeDomainListEntryAsync(string domain, EmailSecurityListType listType, string address, bool add)
        {
            var result = await SendPostRequestAsync<EmailSecurityResult, object>(
                EnviromentHelper.GetUri("EmailSecurity/ChangeDomainListEntry"),
                new {domain, listType, address, add},
                true);

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        /// <summary>
        /// The query object is passed directly as the body, so the request shape follows the
        /// EmailSecurityMailLogQuery type. Adding a property to that type adds it to what this
        /// method sends.
        /// </summary>
        public EmailSecurityMailLogResult SearchMailLog(EmailSecurityMailLogQuery query)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<EmailSecurityMailLogResult, object>(
                EnviromentHelper.GetUri("EmailSecurity/SearchMailLog"),
                query,
                true));

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        public async Task<EmailSecurityMailLogResult> SearchMailLogAsync(EmailSecurityMailLogQuery query)
        {
            var result = await SendPostRequestAsync<EmailSecurityMailLogResult, object>(
                EnviromentHelper.GetUri("EmailSecurity/SearchMailLog"),
                query,
                true);

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        /// <summary>
        /// id is nullable, so a call may identify the user by username alone. A null id is carried
        /// as a null property, and the method does not check that at least one of id and username
        /// is set.
        /// </summary>
        public EmailSecurityUser GetUser(int? id, string username)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<EmailSecurityUser, object>(
                EnviromentHelper.GetUri("EmailSecurity/GetUser"),
                new {id, username},
                true));

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        public async Task<EmailSecurityUser> GetUserAsync(int? id, string username)
        {
            var result = await SendPostRequestAsync<EmailSecurityUser, object>(
                EnviromentHelper.GetUri("EmailSecurity/GetUser"),
                new {id, username},
                true);

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        /// <summary>
        /// Sends domain, password and email as one object. SetDomainUserPassword changes only the
        /// password, through its own endpoint and with a name property instead of domain.
        /// </summary>
        public EmailSecurityResult SetDomainUser(string domain, string password, string email)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<EmailSecurityResult, object>(
                EnviromentHelper.GetUri("EmailSecurity/SetDomainUser"),
                new {domain, password, email},
                true));

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        public async Task<EmailSecurityResult> SetDomainUserAsync(string domain, string password, string email)
        {
            var result = await SendPostRequestAsync<EmailSecurityResult, object>(
                EnviromentHelper.GetUri("EmailSecurity/SetDomainUser"),
                new {domain, password, email},
                true);

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        /// <summary>
        /// Sends the same domain-and-email shape as SetDomainContact. Only the endpoint path tells
        /// the two apart, so swapping the path strings would silently set the other contact.
        /// </summary>
        public EmailSecurityResult SetDomainAdminContact(string domain, string email)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<EmailSecurityResult, object>(
                EnviromentHelper.GetUri("EmailSecurity/SetDomainAdminContact"),
                new {domain, email},
                true));

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        public async Task<EmailSecurityResult> SetDomainAdminContactAsync(string domain, string email)
        {
            var result = await SendPostRequestAsync<EmailSecurityResult, object>(
                EnviromentHelper.GetUri("EmailSecurity/SetDomainAdminContact"),
                new {domain, email},
                true);

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        /// <summary>
        /// Posts the domain as the bare body. The contact comes back inside an EmailSecurityResult,
        /// not as a plain string.
        /// </summary>
        public EmailSecurityResult GetDomainAdminContact(string domain)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<EmailSecurityResult, object>(
                EnviromentHelper.GetUri("EmailSecurity/GetDomainAdminContact"),
                domain,
                true));

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        public async Task<EmailSecurityResult> GetDomainAdminContactAsync(string domain)
        {
            var result = await SendPostRequestAsync<EmailSecurityResult, object>(
                EnviromentHelper.GetUri("EmailSecurity/GetDomainAdminContact"),
                domain,
                true);

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        /// <summary>
        /// Same body as SetDomainAdminContact, posted to its own SetDomainContact endpoint. Keep
        /// the two paths distinct.
        /// </summary>
        public EmailSecurityResult SetDomainContact(string domain, string email)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<EmailSecurityResult, object>(
                EnviromentHelper.GetUri("EmailSecurity/SetDomainContact"),
                new {domain, email},
                true));

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        public async Task<EmailSecurityResult> SetDomainContactAsync(string domain, string email)
        {
            var result = await SendPostRequestAsync<EmailSecurityResult, object>(
                EnviromentHelper.GetUri("EmailSecurity/SetDomainContact"),
                new {domain, email},
                true);

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        /// <summary>
        /// Returns the aliases of a domain as an array read straight from the reply's Data. No
        /// empty-array substitution happens here.
        /// </summary>
        public EmailSecurityEmailAlias[] GetEmailAlias(string domain)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<EmailSecurityEmailAlias[], object>(
                EnviromentHelper.GetUri("EmailSecurity/GetEmailAlias"),
                domain,
                true));

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        public async Task<EmailSecurityEmailAlias[]> GetEmailAliasAsync(string domain)
        {
            var result = await SendPostRequestAsync<EmailSecurityEmailAlias[], object>(
                EnviromentHelper.GetUri("EmailSecurity/GetEmailAlias"),
                domain,
                true);

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        /// <summary>
        /// Sends domain, localpart and alias as named properties. RemoveEmailAlias posts the
        /// identical shape, so the same three values added here can be passed there to name the
        /// same alias.
        /// </summary>
        public EmailSecurityResult AddEmailAlias(string domain, string localpart, string alias)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<EmailSecurityResult, object>(
                EnviromentHelper.GetUri("EmailSecurity/AddEmailAlias"),
                new {domain, localpart, alias},
                true));

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        public async Task<EmailSecurityResult> AddEmailAliasAsync(string domain, string localpart, string alias)
        {
            var result = await SendPostRequestAsync<EmailSecurityResult, object>(
                EnviromentHelper.GetUri("EmailSecurity/AddEmailAlias"),
                new {domain, localpart, alias},
                true);

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        /// <summary>
        /// Mirrors AddEmailAlias with the same body and a different endpoint path. Nothing else
        /// distinguishes the two calls.
        /// </summary>
        public EmailSecurityResult RemoveEmailAlias(string domain, string localpart, string alias)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<EmailSecurityResult, object>(
                EnviromentHelper.GetUri("EmailSecurity/RemoveEmailAlias"),
                new {domain, localpart, alias},
                true));

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        public async Task<EmailSecurityResult> RemoveEmailAliasAsync(string domain, string localpart, string alias)
        {
            var result = await SendPostRequestAsync<EmailSecurityResult, object>(
                EnviromentHelper.GetUri("EmailSecurity/RemoveEmailAlias"),
                new {domain, localpart, alias},
                true);

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        /// <summary>
        /// frequency goes in the body next to domain, recipient and destination. The endpoint path
        /// stays the same for every frequency value, so the value sent is the only thing that
        /// varies the schedule requested.
        /// </summary>
        public EmailSecurityResult EnableDailyRecipientProtectionReportWithServiceSettings(string domain, string recipient, string destination, EmailSecurityRecipientProtectionReportFrequencyEnum frequency)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<EmailSecurityResult, object>(
                EnviromentHelper.GetUri("EmailSecurity/EnableDailyRecipientProtectionReportWithServiceSettings"),
                new {domain, recipient, destination, frequency},
                true));

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        public async Task<EmailSecurityResult> EnableDailyRecipientProtectionReportWithServiceSettingsAsync(string domain, string recipient, string destination, EmailSecurityRecipientProtectionReportFrequencyEnum frequency)
        {
            var result = await SendPostRequestAsync<EmailSecurityResult, object>(
                EnviromentHelper.GetUri("EmailSecurity/EnableDailyRecipientProtectionReportWithServiceSettings"),
                new {domain, recipient, destination, frequency},
                true);

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        /// <summary>
        /// Posts domain and recipient, the same pair GetRecipientProtectionReport uses to look up
        /// that report.
        /// </summary>
        public EmailSecurityResult DisableRecipientProtectionReport(string domain, string recipient)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<EmailSecurityResult, object>(
                EnviromentHelper.GetUri("EmailSecurity/DisableRecipientProtectionReport"),
                new {domain, recipient},
                true));

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        public async Task<EmailSecurityResult> DisableRecipientProtectionReportAsync(string domain, string recipient)
        {
            var result = await SendPostRequestAsync<EmailSecurityResult, object>(
                EnviromentHelper.GetUri("EmailSecurity/DisableRecipientProtectionReport"),
                new {domain, recipient},
                true);

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        /// <summary>
        /// Reads the report settings for one domain and recipient pair and returns the reply's Data
        /// as an EmailSecurityRecipientProtectionReport.
        /// </summary>
        public EmailSecurityRecipientProtectionReport GetRecipientProtectionReport(string domain, string recipient)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<EmailSecurityRecipientProtectionReport, object>(
                EnviromentHelper.GetUri("EmailSecurity/GetRecipientProtectionReport"),
                new {domain, recipient},
                true));

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        public async Task<EmailSecurityRecipientProtectionReport> GetRecipientProtectionReportAsync(string domain, string recipient)
        {
            var result = await SendPostRequestAsync<EmailSecurityRecipientProtectionReport, object>(
                EnviromentHelper.GetUri("EmailSecurity/GetRecipientProtectionReport"),
                new {domain, recipient},
                true);

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        /// <summary>
        /// Returns the template as the string held in the reply's Data. A successful reply with no
        /// content yields whatever Data holds, possibly null, with no fallback text here.
        /// </summary>
        public string GetProtectionReportTemplate(string domain)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("EmailSecurity/GetProtectionReportTemplate"),
                domain,
                true));

            return result.IsSuccess ? result.Data : throw result.GetException();
        }

        /// <summary>
        /// Awaited form of GetProtectionReportTemplate, posting the same bare domain body to the
        /// same endpoint.
        /// </summary>
        public async Task<string> GetProtectionReportTemplateAsync(string domain)
        {
            var result = await SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("EmailSecurity/GetProtectionReportTemplate"),
                domain,
                true);

            return result.IsSuccess ? result.Data : throw result.GetException();
        }
    }
}
