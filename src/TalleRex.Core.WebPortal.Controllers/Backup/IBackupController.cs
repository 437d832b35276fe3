namespace TalleRex.Core.WebPortal.Controllers.Backup
{

    using TalleRex.Core.WebPortal.Dto.Backup;
    using TalleRex.Core.WebPortal.Dto.Packages;

    /// <summary>
    /// Actions of the WebPortal server's BackupController, called by the client through its proxy.
    /// </summary>
    public interface IBackupController
    {
        Task<BackupSummaryEntryUi> GetBackupContentSummary(int userId, int packageId, int serviceId, int serverId);

        Task Backup(int userId, int packageId, int serviceId, int serverId, BackupEntryUi model);

        Task Restore(int userId, int packageId, int serviceId, int serverId, BackupLocationsEntryUi model);

        Task<ImportableItemTypeNode> GetImportableItemTypes(int packageId);

        Task<string[]> GetImportableItems(int packageId, int itemTypeId);

        Task ImportItems(int packageId, List<string> selectedItems);
    }
}
