/*
 * Groups one agent account with arrays of backup records and two GUID arrays in a single settable
 * object, along with an optional license expiry.
 */
using System;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

namespace TalleRex.Core.WebDavPortal.Server.ApiModel.Backup;

public class SyncBackupJobsModel
{
    public AgentAccount Account { get; set; }

    public BackupJob[] Jobs { get; set; }
    public BackupJobSession[] Sessions { get; set; }
    public BackupStorage[] Storages { get; set; }
    public BackupObject[] Objects { get; set; }
    public BackupRestorePoint[] RestorePoints { get; set; }
    public Guid[] ActiveObjectGuids { get; set; }
    public Guid[] RunningJobs { get; set; }

    /// <summary>
    /// Nullable, so a missing expiration date stays null instead of DateTime.MinValue.
    /// </summary>
    public DateTime? LicenseExpirationDate { get; set; }
}
