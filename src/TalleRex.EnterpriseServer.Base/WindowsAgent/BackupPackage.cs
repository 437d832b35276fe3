namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: what a device's Veeam server reports in one backup sync: jobs, sessions, storages, protected
/// objects and restore points, the objects and jobs still active, and the licence expiry.
/// </summary>
public class BackupPackage
{
    public BackupJob[] Jobs { get; set; }
    public BackupJobSession[] Sessions { get; set; }
    public BackupStorage[] Storages { get; set; }
    public BackupObject[] Objects { get; set; }
    public BackupRestorePoint[] RestorePoints { get; set; }
    public Guid[] ActiveObjectGuids { get; set; }
    public Guid[] RunningJobs { get; set; }
    public DateTime? LicenseExpirationDate { get; set; }
}
