namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization
{

    using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

    /// <summary>
    /// Actions of the WebPortal server's DomainSelectorController, called by the client through its proxy.
    /// </summary>
    public interface IDomainSelectorController
    {
        Task<OrganizationDomainNameUi[]> GetOrganizationDomains(int orgItemId, bool showOnlyMosDomains = false);
    }
}
