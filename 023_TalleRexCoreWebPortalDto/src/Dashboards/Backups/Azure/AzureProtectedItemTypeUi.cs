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
        Microsoft365Backup
    }

}
