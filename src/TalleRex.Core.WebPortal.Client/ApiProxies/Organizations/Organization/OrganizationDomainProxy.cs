/*
 * Client-side proxy for IOrganizationDomainController, covering an organization's domains: listing
 * and checking them, adding and deleting them, setting the default domain, domain type and route,
 * and the Office 365 domain steps of adding, verifying, reading and removing a domain. Every
 * method maps to one POST through the inherited Post or PostNullable helpers, on a literal route
 * under Organizations/Organization/OrganizationDomain ending in the method name. Each operation
 * has a short overload and a long one that also forwards an optional cancellation token and
 * timeout. Calls share no state in this class, so their order matters only where the server-side
 * operations depend on each other.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization
{
	public class OrganizationDomainProxy : ProxyBase<IOrganizationDomainController>, IOrganizationDomainController
	{
		/// <summary>
		/// Passes the HTTP client factory and navigation manager to ProxyBase and stores nothing
		/// itself.
		/// </summary>
		public OrganizationDomainProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
		{
		}

		/// <summary>
		/// This is the one read that uses PostNullable, so its result type allows null and callers
		/// must handle a missing Azure resource. The other reads here use Post.
		/// </summary>
		public async Task<AzureResourceUi?> GetAzureAdDomainService(int orgItemId)
		{
			return await PostNullable<AzureResourceUi>("Organizations/Organization/OrganizationDomain/GetAzureAdDomainService", orgItemId);
		}

		/// <summary>
		/// Like every long overload in this class, this forwards the nullable token and timeout
		/// unchanged to the base helper and applies no default of its own.
		/// </summary>
		public async Task<AzureResourceUi?> GetAzureAdDomainService(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			return await PostNullable<AzureResourceUi>("Organizations/Organization/OrganizationDomain/GetAzureAdDomainService", orgItemId, cancellationToken, timeout);
		}

		/// <summary>
		/// Unlike most domain operations here, the payload carries only domainId and routeId, with
		/// no organization item id.
		/// </summary>
		public async Task SetRouteForDomain(int domainId, int routeId)
		{
			await Post("Organizations/Organization/OrganizationDomain/SetRouteForDomain", new { domainId, routeId });
		}

		public async Task SetRouteForDomain(int domainId, int routeId, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			await Post("Organizations/Organization/OrganizationDomain/SetRouteForDomain", new { domainId, routeId }, cancellationToken, timeout);
		}

		/// <summary>
		/// Removal takes the organization item id and domain id, not the route id that
		/// SetRouteForDomain takes.
		/// </summary>
		public async Task DeleteRouteFromDomain(int orgItemId, int domainId)
		{
			await Post("Organizations/Organization/OrganizationDomain/DeleteRouteFromDomain", new { orgItemId, domainId });
		}

		public async Task DeleteRouteFromDomain(int orgItemId, int domainId, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			await Post("Organizations/Organization/OrganizationDomain/DeleteRouteFromDomain", new { orgItemId, domainId }, cancellationToken, timeout);
		}

		/// <summary>
		/// The domain type value travels inside the anonymous object under the member name
		/// domainTypeUi, taken from the parameter name.
		/// </summary>
		public async Task ChangeOrganizationDomainType(int orgItemId, int domainId, ExchangeAcceptedDomainTypeUi domainTypeUi)
		{
			await Post("Organizations/Organization/OrganizationDomain/ChangeOrganizationDomainType", new { orgItemId, domainId, domainTypeUi });
		}

		public async Task ChangeOrganizationDomainType(int orgItemId, int domainId, ExchangeAcceptedDomainTypeUi domainTypeUi, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			await Post("Organizations/Organization/OrganizationDomain/ChangeOrganizationDomainType", new { orgItemId, domainId, domainTypeUi }, cancellationToken, timeout);
		}

		/// <summary>
		/// Checks a single domain by id and returns a bool.
		/// </summary>
		public async Task<bool> CheckDomainUsedByHostedOrganization(int orgItemId, int domainId)
		{
			return await Post<bool>("Organizations/Organization/OrganizationDomain/CheckDomainUsedByHostedOrganization", new { orgItemId, domainId });
		}

		public async Task<bool> CheckDomainUsedByHostedOrganization(int orgItemId, int domainId, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			return await Post<bool>("Organizations/Organization/OrganizationDomain/CheckDomainUsedByHostedOrganization", new { orgItemId, domainId }, cancellationToken, timeout);
		}

		/// <summary>
		/// Batch form of the check above: it takes domain names instead of ids and returns a string
		/// array rather than a bool, so one request covers many names.
		/// </summary>
		public async Task<string[]> CheckDomainsUsedByHostedOrganization(int orgItemId, string[] domainNames)
		{
			return await Post<string[]>("Organizations/Organization/OrganizationDomain/CheckDomainsUsedByHostedOrganization", new { orgItemId, domainNames });
		}

		public async Task<string[]> CheckDomainsUsedByHostedOrganization(int orgItemId, string[] domainNames, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			return await Post<string[]>("Organizations/Organization/OrganizationDomain/CheckDomainsUsedByHostedOrganization", new { orgItemId, domainNames }, cancellationToken, timeout);
		}

		public async Task DeleteOrganizationDomain(int orgItemId, int domainId)
		{
			await Post("Organizations/Organization/OrganizationDomain/DeleteOrganizationDomain", new { orgItemId, domainId });
		}

		public async Task DeleteOrganizationDomain(int orgItemId, int domainId, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			await Post("Organizations/Organization/OrganizationDomain/DeleteOrganizationDomain", new { orgItemId, domainId }, cancellationToken, timeout);
		}

		/// <summary>
		/// Sends the same orgItemId and domainId pair as the delete and get calls, so only the
		/// route decides what the server does with it.
		/// </summary>
		public async Task SetOrganizationDefaultDomain(int orgItemId, int domainId)
		{
			await Post("Organizations/Organization/OrganizationDomain/SetOrganizationDefaultDomain", new { orgItemId, domainId });
		}

		public async Task SetOrganizationDefaultDomain(int orgItemId, int domainId, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			await Post("Organizations/Organization/OrganizationDomain/SetOrganizationDefaultDomain", new { orgItemId, domainId }, cancellationToken, timeout);
		}

		/// <summary>
		/// The new domain is identified by its name, while the later operations on an existing
		/// domain take a numeric domainId.
		/// </summary>
		public async Task AddOrganizationDomain(int orgItemId, string domainName)
		{
			await Post("Organizations/Organization/OrganizationDomain/AddOrganizationDomain", new { orgItemId, domainName });
		}

		public async Task AddOrganizationDomain(int orgItemId, string domainName, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			await Post("Organizations/Organization/OrganizationDomain/AddOrganizationDomain", new { orgItemId, domainName }, cancellationToken, timeout);
		}

		/// <summary>
		/// Sends the same payload and returns the same type as GetOrganizationDomain below. The two
		/// differ only in route.
		/// </summary>
		public async Task<OrganizationDomainNameUi> GetOrganizationDomainWithComparing(int orgItemId, int domainId)
		{
			return await Post<OrganizationDomainNameUi>("Organizations/Organization/OrganizationDomain/GetOrganizationDomainWithComparing", new { orgItemId, domainId });
		}

		public async Task<OrganizationDomainNameUi> GetOrganizationDomainWithComparing(int orgItemId, int domainId, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			return await Post<OrganizationDomainNameUi>("Organizations/Organization/OrganizationDomain/GetOrganizationDomainWithComparing", new { orgItemId, domainId }, cancellationToken, timeout);
		}

		/// <summary>
		/// The only method keyed by a package id, which is posted as a bare int rather than inside
		/// an object.
		/// </summary>
		public async Task<bool> IsMosEnabled(int packageId)
		{
			return await Post<bool>("Organizations/Organization/OrganizationDomain/IsMosEnabled", packageId);
		}

		public async Task<bool> IsMosEnabled(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			return await Post<bool>("Organizations/Organization/OrganizationDomain/IsMosEnabled", packageId, cancellationToken, timeout);
		}

		/// <summary>
		/// Reads the verification DNS data for one domain. Like the other O365 calls, it takes the
		/// organization item id and domain id.
		/// </summary>
		public async Task<O365DomainVerificationDnsUi> GetO365DomainVerificationDns(int orgItemId, int domainId)
		{
			return await Post<O365DomainVerificationDnsUi>("Organizations/Organization/OrganizationDomain/GetO365DomainVerificationDns", new { orgItemId, domainId });
		}

		public async Task<O365DomainVerificationDnsUi> GetO365DomainVerificationDns(int orgItemId, int domainId, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			return await Post<O365DomainVerificationDnsUi>("Organizations/Organization/OrganizationDomain/GetO365DomainVerificationDns", new { orgItemId, domainId }, cancellationToken, timeout);
		}

		public async Task<O365DomainInfoUi> GetO365Domain(int orgItemId, int domainId)
		{
			return await Post<O365DomainInfoUi>("Organizations/Organization/OrganizationDomain/GetO365Domain", new { orgItemId, domainId });
		}

		public async Task<O365DomainInfoUi> GetO365Domain(int orgItemId, int domainId, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			return await Post<O365DomainInfoUi>("Organizations/Organization/OrganizationDomain/GetO365Domain", new { orgItemId, domainId }, cancellationToken, timeout);
		}

		/// <summary>
		/// Returns a bool, while VerifyO365Domain returns no value, so this is the call to use when
		/// the caller needs a success flag.
		/// </summary>
		public async Task<bool> AutoVerifyO365Domain(int orgItemId, int domainId)
		{
			return await Post<bool>("Organizations/Organization/OrganizationDomain/AutoVerifyO365Domain", new { orgItemId, domainId });
		}

		public async Task<bool> AutoVerifyO365Domain(int orgItemId, int domainId, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			return await Post<bool>("Organizations/Organization/OrganizationDomain/AutoVerifyO365Domain", new { orgItemId, domainId }, cancellationToken, timeout);
		}

		public async Task<OrganizationDomainNameUi> GetOrganizationDomain(int orgItemId, int domainId)
		{
			return await Post<OrganizationDomainNameUi>("Organizations/Organization/OrganizationDomain/GetOrganizationDomain", new { orgItemId, domainId });
		}

		public async Task<OrganizationDomainNameUi> GetOrganizationDomain(int orgItemId, int domainId, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			return await Post<OrganizationDomainNameUi>("Organizations/Organization/OrganizationDomain/GetOrganizationDomain", new { orgItemId, domainId }, cancellationToken, timeout);
		}

		public async Task RemoveO365Domain(int orgItemId, int domainId)
		{
			await Post("Organizations/Organization/OrganizationDomain/RemoveO365Domain", new { orgItemId, domainId });
		}

		public async Task RemoveO365Domain(int orgItemId, int domainId, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			await Post("Organizations/Organization/OrganizationDomain/RemoveO365Domain", new { orgItemId, domainId }, cancellationToken, timeout);
		}

		/// <summary>
		/// Reads the dependency rows for a domain as an array.
		/// </summary>
		public async Task<O365DomainDependencyInfoUi[]> GetO365DomainDependencies(int orgItemId, int domainId)
		{
			return await Post<O365DomainDependencyInfoUi[]>("Organizations/Organization/OrganizationDomain/GetO365DomainDependencies", new { orgItemId, domainId });
		}

		public async Task<O365DomainDependencyInfoUi[]> GetO365DomainDependencies(int orgItemId, int domainId, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			return await Post<O365DomainDependencyInfoUi[]>("Organizations/Organization/OrganizationDomain/GetO365DomainDependencies", new { orgItemId, domainId }, cancellationToken, timeout);
		}

		public async Task AddO365Domain(int orgItemId, int domainId)
		{
			await Post("Organizations/Organization/OrganizationDomain/AddO365Domain", new { orgItemId, domainId });
		}

		public async Task AddO365Domain(int orgItemId, int domainId, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			await Post("Organizations/Organization/OrganizationDomain/AddO365Domain", new { orgItemId, domainId }, cancellationToken, timeout);
		}

		public async Task VerifyO365Domain(int orgItemId, int domainId)
		{
			await Post("Organizations/Organization/OrganizationDomain/VerifyO365Domain", new { orgItemId, domainId });
		}

		public async Task VerifyO365Domain(int orgItemId, int domainId, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			await Post("Organizations/Organization/OrganizationDomain/VerifyO365Domain", new { orgItemId, domainId }, cancellationToken, timeout);
		}

		/// <summary>
		/// Looks objects up by domain name instead of domain id, so the name string must match what
		/// the server stores for that domain.
		/// </summary>
		public async Task<OrganizationObjectUi[]> GetOrganizationObjectsByDomain(int orgItemId, string domainName)
		{
			return await Post<OrganizationObjectUi[]>("Organizations/Organization/OrganizationDomain/GetOrganizationObjectsByDomain", new { orgItemId, domainName });
		}

		public async Task<OrganizationObjectUi[]> GetOrganizationObjectsByDomain(int orgItemId, string domainName, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			return await Post<OrganizationObjectUi[]>("Organizations/Organization/OrganizationDomain/GetOrganizationObjectsByDomain", new { orgItemId, domainName }, cancellationToken, timeout);
		}

		/// <summary>
		/// The only method with no organization or package id. A single string is posted as the
		/// bare body, and the result may be null. That is declared through Post&lt;string?&gt;
		/// rather than PostNullable, unlike GetAzureAdDomainService.
		/// </summary>
		public async Task<string?> GetDomainExpirationMessage(string publicLink)
		{
			return await Post<string?>("Organizations/Organization/OrganizationDomain/GetDomainExpirationMessage", publicLink);
		}

		public async Task<string?> GetDomainExpirationMessage(string publicLink, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
			return await Post<string?>("Organizations/Organization/OrganizationDomain/GetDomainExpirationMessage", publicLink, cancellationToken, timeout);
		}
	}
}
