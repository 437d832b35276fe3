namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls
{
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Import;
    using TalleRex.Core.WebPortal.Dto.Shared;

    /// <summary>
    /// Actions of the WebPortal server's ExchangeImportController, called by the client through its proxy.
    /// </summary>
    public interface IExchangeImportController
    {
        Task<DirectoryEntryForImportUi[]> GetADUsersForImport(int orgItemId, string ouFilter, string importType);

        Task<DirectoryEntryForImportUi[]> GetADUsersForImportOrigin(int orgItemId, string importType);

        Task<MessageEventArgs> ImportAdUsers(int orgItemId, DirectoryEntryForImportUi[] accounts, int locationId, int serviceLevelId);
    }
}
