namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization
{

    using TalleRex.Core.WebPortal.Dto.Azure;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

    /// <summary>
    /// Actions of the WebPortal server's OrganizationDomainController, called by the client through its proxy.
    /// </summary>
    public interface IOrganizationDomainController
    {
        Task<AzureResourceUi?> GetAzureAdDomainService(int orgItemId);

        Task SetRouteForDomain(int domainId, int routeId);

        Task DeleteRouteFromDomain(int orgItemId, int domainId);

        Task ChangeOrganizationDomainType(int orgItemId, int domainId, ExchangeAcceptedDomainTypeUi domainTypeUi);

        Task<bool> CheckDomainUsedByHostedOrganization(int orgItemId, int domainId);

        Task<string[]> CheckDomainsUsedByHostedOrganization(int orgItemId, string[] domainNames);

        Task DeleteOrganizationDomain(int orgItemId, int domainId);

        Task SetOrganizationDefaultDomain(int orgItemId, int domainId);

        Task AddOrganizationDomain(int orgItemId, string domainName);

        Task<OrganizationDomainNameUi> GetOrganizationDomainWithComparing(int orgItemId, int domainId);

        Task<bool> IsMosEnabled(int packageId);

        Task<O365DomainVerificationDnsUi> GetO365DomainVerificationDns(int orgItemId, int domainId);

        Task<O365DomainInfoUi> GetO365Domain(int orgItemId, int domainId);

        Task<bool> AutoVerifyO365Domain(int orgItemId, int domainId);

        Task<OrganizationDomainNameUi> GetOrganizationDomain(int orgItemId, int domainId);

        Task RemoveO365Domain(int orgItemId, int domainId);

        Task<O365DomainDependencyInfoUi[]> GetO365DomainDependencies(int orgItemId, int domainId);

        Task AddO365Domain(int orgItemId, int domainId);

        Task VerifyO365Domain(int orgItemId, int domainId);

        Task<OrganizationObjectUi[]> GetOrganizationObjectsByDomain(int orgItemId, string domainName);

        Task<string?> GetDomainExpirationMessage(string publicLink);
    }
}
