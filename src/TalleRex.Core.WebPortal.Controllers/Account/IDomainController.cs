namespace TalleRex.Core.WebPortal.Controllers.Account
{

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Domain;

    /// <summary>
    /// Actions of the WebPortal server's DomainController, called by the client through its proxy.
    /// </summary>
    public interface IDomainController
    {
        Task<DomainUi?> GetDomain(int domainId);

        Task<DomainStatusUi?> GetDomainStatus(int domainId);

        Task<DomainUi[]> GetMyDomains(int packageId);

        Task<DomainUi[]> GetResellerDomains(int packageId);

        Task<DomainUi[]> GetDomainsForInstantAlias(int packageId);

        Task<DomainUi[]> GetDomainsByDomainId(int domainId);

        Task<DomainUi[]> GetWebSitePointers(int websiteId);

        Task<TablePagedDataUi<DomainUi>> GetDomainsPagedList(int packageId, TableSearchPagedFilter filter, bool recursive);

        Task<DomainWebSiteUi?> GetFirstDomainWebSite(int domainId);

        Task<O365DomainUi?> GetO365Domain(string domainName);

        Task<bool> IsDomainRegistered(int domainId);

        Task UpdateDomain(DomainUi domain);

        Task DeleteDomain(int domainId);

        Task DetachDomain(int domainId);

        Task CreateDomainInstantAlias(int domainIdForInstantAliasId, int domainId);

        Task DeleteDomainInstantAlias(int domainId);

        Task<int> AddDomain(int packageId, AddDomainUi options);

        Task<int> AddDomainWithBackgroundProvisioning(int packageId, AddDomainWithProvisioningModelUi options);

        Task EnableEmailSecurity(int domainId, int securityRouteId, string securityEmail);

        Task DisableEmailSecurity(int domainId);

        Task ChangeEmailSecurityPassword(int domainId, string password);

        Task<string[]> GetSharedSslDomains(int packageId);
    }
}
