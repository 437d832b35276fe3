namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

/// <summary>
/// One item protected by Azure backup (a VM, agent, DPM server, SQL database, storage, file share, replicated item or Microsoft 365 unit); only the properties of its Type are set.
/// </summary>
public class AzureProtectedItem
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string VaultId { get; set; }
    public AzureProtectedItemType Type { get; set; }
    public DpmProperties Dpm { get; set; }
    public VmProperties Vm { get; set; }
    public BackupAgentProperties BackupAgent { get; set; }
    public ReplicationItemProperties ReplicationItem { get; set; }
    public SqlProperties Sql { get; set; }
    public StorageProperties Storage { get; set; }
    public AzureFileShareProperties AzureFileShare { get; set; }
    public Microsoft365BackupProperties Microsoft365Backup { get; set; }
}
