namespace TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure
{
    /// <summary>
    /// Ordinal item types.
    /// </summary>
    public enum AzureProtectedItemTypeUi
    {
        Dpm,
        Vm,
        BackupAgent,
        ReplicationItems,
        SqlDatabase,
        Storage,
        AzureFileShare,
        Microsoft365Backup,
        // The Azure Backup service's own entry, which the Azure backups dashboard leaves out of its events and objects;
        // no protected item type of the Enterprise Server (0-7) has this number, so nothing is left out until one does.
        AzureBackupService = 8,
    }

}
