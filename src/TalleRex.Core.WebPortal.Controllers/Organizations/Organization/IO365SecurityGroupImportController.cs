namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization
{

    using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

    /// <summary>
    /// Actions of the WebPortal server's O365SecurityGroupImportController, called by the client through its proxy.
    /// </summary>
    public interface IO365SecurityGroupImportController
    {
        Task<OrganizationSecurityGroupUi[]> GetO365GroupsForImport(int orgItemId);

        Task ImportO365Groups(int orgItemId, ExchangeAccountUi[] importedGroups, int locationId);
    }
}
