/*
 * Client-side implementation of IDomainController that turns each interface call into an HTTP POST
 * to the matching Account/Domain action, using request helpers inherited from ProxyBase. Every
 * method builds its route as "Account/Domain/" plus nameof of itself, so the last route segment
 * always equals the method name. A single argument is sent as the body as is, while several
 * arguments are first packed into one anonymous object. Each operation comes as a pair: the short
 * form passes only route and payload, and the long form also hands the optional cancellation token
 * and timeout to the same helper. Calls that return a value use Post<T> or PostNullable<T>, and
 * calls with no result use the non-generic Post.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Domain;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Account
{
    /// <summary>
    /// The primary constructor takes the HTTP client factory and navigation manager only to pass
    /// them to ProxyBase, and the class declares no fields of its own, so every method here depends
    /// only on its arguments and the base helpers.
    /// </summary>
    public class DomainProxy(
        IHttpClientFactory httpClientFactory,
        NavigationManager navigationManager) : ProxyBase<IDomainController>(httpClientFactory, navigationManager), IDomainController
    {
        /// <summary>
        /// The domain id alone is the request body, and the reply goes through PostNullable, so
        /// callers must expect a null result and check it before reading the DomainUi.
        /// </summary>
        public async Task<DomainUi?> GetDomain(int domainId)
        {
            return await PostNullable<DomainUi>($"Account/Domain/{nameof(GetDomain)}", domainId);
        }

        /// <summary>
        /// Same request as the one-argument overload; a null cancellationToken or timeout is handed
        /// unchanged to PostNullable, which decides what null means.
        /// </summary>
        public async Task<DomainUi?> GetDomain(int domainId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<DomainUi>($"Account/Domain/{nameof(GetDomain)}", domainId, cancellationToken, timeout);
        }

        /// <summary>
        /// The result type is nullable, so callers check for null before using the status, just as
        /// with GetDomain.
        /// </summary>
        public async Task<DomainStatusUi?> GetDomainStatus(int domainId)
        {
            return await PostNullable<DomainStatusUi?>($"Account/Domain/{nameof(GetDomainStatus)}", domainId);
        }

        public async Task<DomainStatusUi?> GetDomainStatus(int domainId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<DomainStatusUi?>($"Account/Domain/{nameof(GetDomainStatus)}", domainId, cancellationToken, timeout);
        }

        /// <summary>
        /// Uses Post rather than PostNullable, so the declared result is a non-nullable array; for
        /// example packageId 5 is sent to Account/Domain/GetMyDomains with the body 5.
        /// </summary>
        public async Task<DomainUi[]> GetMyDomains(int packageId)
        {
            return await Post<DomainUi[]>($"Account/Domain/{nameof(GetMyDomains)}", packageId);
        }

        public async Task<DomainUi[]> GetMyDomains(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<DomainUi[]>($"Account/Domain/{nameof(GetMyDomains)}", packageId, cancellationToken, timeout);
        }

        /// <summary>
        /// Same shape as GetMyDomains; only the route segment taken from nameof differs.
        /// </summary>
        public async Task<DomainUi[]> GetResellerDomains(int packageId)
        {
            return await Post<DomainUi[]>($"Account/Domain/{nameof(GetResellerDomains)}", packageId);
        }

        public async Task<DomainUi[]> GetResellerDomains(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<DomainUi[]>($"Account/Domain/{nameof(GetResellerDomains)}", packageId, cancellationToken, timeout);
        }

        /// <summary>
        /// The package id is again the whole body, and the reply is read as an array of DomainUi
        /// like the other list calls.
        /// </summary>
        public async Task<DomainUi[]> GetDomainsForInstantAlias(int packageId)
        {
            return await Post<DomainUi[]>($"Account/Domain/{nameof(GetDomainsForInstantAlias)}", packageId);
        }

        public async Task<DomainUi[]> GetDomainsForInstantAlias(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<DomainUi[]>($"Account/Domain/{nameof(GetDomainsForInstantAlias)}", packageId, cancellationToken, timeout);
        }

        /// <summary>
        /// Although it takes one domainId, it expects an array of DomainUi back, unlike GetDomain,
        /// which expects a single object.
        /// </summary>
        public async Task<DomainUi[]> GetDomainsByDomainId(int domainId)
        {
            return await Post<DomainUi[]>($"Account/Domain/{nameof(GetDomainsByDomainId)}", domainId);
        }

        public async Task<DomainUi[]> GetDomainsByDomainId(int domainId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<DomainUi[]>($"Account/Domain/{nameof(GetDomainsByDomainId)}", domainId, cancellationToken, timeout);
        }

        /// <summary>
        /// The website id is the only payload, and the reply has the same DomainUi array shape as
        /// the package-based lists.
        /// </summary>
        public async Task<DomainUi[]> GetWebSitePointers(int websiteId)
        {
            return await Post<DomainUi[]>($"Account/Domain/{nameof(GetWebSitePointers)}", websiteId);
        }

        public async Task<DomainUi[]> GetWebSitePointers(int websiteId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<DomainUi[]>($"Account/Domain/{nameof(GetWebSitePointers)}", websiteId, cancellationToken, timeout);
        }
        
        /// <summary>
        /// The three arguments go into one anonymous object whose member names come from the
        /// parameter names, so packageId 7, a filter and recursive true become members packageId,
        /// filter and recursive; renaming a parameter renames the member that is sent.
        /// </summary>
        public async Task<TablePagedDataUi<DomainUi>> GetDomainsPagedList(int packageId, TableSearchPagedFilter filter, bool recursive)
        {
            return await Post<TablePagedDataUi<DomainUi>>($"Account/Domain/{nameof(GetDomainsPagedList)}", new { packageId, filter, recursive });
        }

        /// <summary>
        /// Builds the same three-member object as the overload above and also forwards the
        /// cancellation token and timeout.
        /// </summary>
        public async Task<TablePagedDataUi<DomainUi>> GetDomainsPagedList(int packageId, TableSearchPagedFilter filter, bool recursive, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TablePagedDataUi<DomainUi>>($"Account/Domain/{nameof(GetDomainsPagedList)}", new { packageId, filter, recursive }, cancellationToken, timeout);
        }

        /// <summary>
        /// Goes through PostNullable, so a null DomainWebSiteUi is a possible result that callers
        /// need to handle.
        /// </summary>
        public async Task<DomainWebSiteUi?> GetFirstDomainWebSite(int domainId)
        {
            return await PostNullable<DomainWebSiteUi>($"Account/Domain/{nameof(GetFirstDomainWebSite)}", domainId);
        }

        public async Task<DomainWebSiteUi?> GetFirstDomainWebSite(int domainId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<DomainWebSiteUi?>($"Account/Domain/{nameof(GetFirstDomainWebSite)}", domainId, cancellationToken, timeout);
        }

        /// <summary>
        /// This is the only domain lookup here keyed by a string rather than a numeric id; the name
        /// string itself is posted as the body.
        /// </summary>
        public async Task<O365DomainUi?> GetO365Domain(string domainName)
        {
            return await PostNullable<O365DomainUi>($"Account/Domain/{nameof(GetO365Domain)}", domainName);
        }

        public async Task<O365DomainUi?> GetO365Domain(string domainName, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<O365DomainUi?>($"Account/Domain/{nameof(GetO365Domain)}", domainName, cancellationToken, timeout);
        }

        /// <summary>
        /// Post&lt;bool&gt; reads the reply as a plain true or false, and the return type has no
        /// null case.
        /// </summary>
        public async Task<bool> IsDomainRegistered(int domainId)
        {
            return await Post<bool>($"Account/Domain/{nameof(IsDomainRegistered)}", domainId);
        }

        public async Task<bool> IsDomainRegistered(int domainId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<bool>($"Account/Domain/{nameof(IsDomainRegistered)}", domainId, cancellationToken, timeout);
        }

        /// <summary>
        /// No result is expected, so the non-generic Post is used, and the whole DomainUi object is
        /// the body.
        /// </summary>
        public async Task UpdateDomain(DomainUi domain)
        {
            await Post($"Account/Domain/{nameof(UpdateDomain)}", domain);
        }

        public async Task UpdateDomain(DomainUi domain, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post($"Account/Domain/{nameof(UpdateDomain)}", domain, cancellationToken, timeout);
        }

        /// <summary>
        /// Only the id is posted; this call and DetachDomain below differ only in the route segment
        /// taken from nameof.
        /// </summary>
        public async Task DeleteDomain(int domainId)
        {
            await Post($"Account/Domain/{nameof(DeleteDomain)}", domainId);
        }

        public async Task DeleteDomain(int domainId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post($"Account/Domain/{nameof(DeleteDomain)}", domainId, cancellationToken, timeout);
        }

        /// <summary>
        /// Same payload as DeleteDomain but a different action name in the route.
        /// </summary>
        public async Task DetachDomain(int domainId)
        {
            await Post($"Account/Domain/{nameof(DetachDomain)}", domainId);
        }

        public async Task DetachDomain(int domainId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post($"Account/Domain/{nameof(DetachDomain)}", domainId, cancellationToken, timeout);
        }
        
        /// <summary>
        /// Both ids are ints, so swapping the arguments still compiles but sends each id under the
        /// other's member name.
        /// </summary>
        public async Task CreateDomainInstantAlias(int domainIdForInstantAliasId, int domainId)
        {
            await Post($"Account/Domain/{nameof(CreateDomainInstantAlias)}", new { domainIdForInstantAliasId, domainId });
        }

        public async Task CreateDomainInstantAlias(int domainIdForInstantAliasId, int domainId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post($"Account/Domain/{nameof(CreateDomainInstantAlias)}", new { domainIdForInstantAliasId, domainId }, cancellationToken, timeout);
        }
        
        /// <summary>
        /// A single domain id is the whole body, with no result read back.
        /// </summary>
        public async Task DeleteDomainInstantAlias(int domainId)
        {
            await Post($"Account/Domain/{nameof(DeleteDomainInstantAlias)}", domainId);
        }

        public async Task DeleteDomainInstantAlias(int domainId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post($"Account/Domain/{nameof(DeleteDomainInstantAlias)}", domainId, cancellationToken, timeout);
        }

        /// <summary>
        /// Returns the int read from the reply; packageId and options are combined into one object
        /// with members packageId and options.
        /// </summary>
        public async Task<int> AddDomain(int packageId, AddDomainUi options)
        {
            return await Post<int>($"Account/Domain/{nameof(AddDomain)}", new { packageId, options });
        }

        public async Task<int> AddDomain(int packageId, AddDomainUi options, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<int>($"Account/Domain/{nameof(AddDomain)}", new { packageId, options }, cancellationToken, timeout);
        }

        /// <summary>
        /// Same payload shape and int result as AddDomain, but a separate action name in the route.
        /// </summary>
        public async Task<int> AddDomainWithBackgroundProvisioning(int packageId, AddDomainWithProvisioningModelUi options)
        {
            return await Post<int>($"Account/Domain/{nameof(AddDomainWithBackgroundProvisioning)}", new { packageId, options });
        }

        public async Task<int> AddDomainWithBackgroundProvisioning(int packageId, AddDomainWithProvisioningModelUi options, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<int>($"Account/Domain/{nameof(AddDomainWithBackgroundProvisioning)}", new { packageId, options }, cancellationToken, timeout);
        }

        /// <summary>
        /// The domain id, route id and email string travel together as three members of one posted
        /// object.
        /// </summary>
        public async Task EnableEmailSecurity(int domainId, int securityRouteId, string securityEmail)
        {
            await Post($"Account/Domain/{nameof(EnableEmailSecurity)}", new { domainId, securityRouteId, securityEmail });
        }

        public async Task EnableEmailSecurity(int domainId, int securityRouteId, string securityEmail, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post($"Account/Domain/{nameof(EnableEmailSecurity)}", new { domainId, securityRouteId, securityEmail }, cancellationToken, timeout);
        }

        /// <summary>
        /// Only the domain id is needed to post this request, unlike EnableEmailSecurity, which
        /// also sends a route id and an address.
        /// </summary>
        public async Task DisableEmailSecurity(int domainId)
        {
            await Post($"Account/Domain/{nameof(DisableEmailSecurity)}", domainId);
        }

        public async Task DisableEmailSecurity(int domainId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post($"Account/Domain/{nameof(DisableEmailSecurity)}", domainId, cancellationToken, timeout);
        }

        /// <summary>
        /// The password is put in the request object next to domainId, so it is part of the posted
        /// body and not of the route.
        /// </summary>
        public async Task ChangeEmailSecurityPassword(int domainId, string password)
        {
            await Post($"Account/Domain/{nameof(ChangeEmailSecurityPassword)}", new { domainId, password });
        }

        public async Task ChangeEmailSecurityPassword(int domainId, string password, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post($"Account/Domain/{nameof(ChangeEmailSecurityPassword)}", new { domainId, password }, cancellationToken, timeout);
        }

        /// <summary>
        /// The reply is read as a non-nullable string array, with the package id as the only
        /// payload.
        /// </summary>
        public async Task<string[]> GetSharedSslDomains(int packageId)
        {
            return await Post<string[]>($"Account/Domain/{nameof(GetSharedSslDomains)}", packageId);
        }

        public async Task<string[]> GetSharedSslDomains(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<string[]>($"Account/Domain/{nameof(GetSharedSslDomains)}", packageId, cancellationToken, timeout);
        }
    }
}
