namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: an object (VM, computer or share) that a device's Veeam backups protect.
/// </summary>
public class BackupObject
{
    public string ObjectName { get; set; }
}
