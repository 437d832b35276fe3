/*
 * Converts backup-report data between server-side models and the web portal's UI objects, covering
 * Azure backup settings, backup jobs, sessions, storage, restore points, report history and
 * policies, and Veeam O365 jobs, sessions, logs and objects. Mapperly supplies the bodies of the
 * partial methods, copying properties that match by name; the attributes list the properties left
 * out on either side. Most methods come in pairs, one for each direction, and the two halves of a
 * pair do not always skip the same members. The one hand-written method adds a value that Mapperly
 * cannot copy by name.
 */
using TalleRex.Base;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.VeeamO365;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.VeeamO365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;
using Riok.Mapperly.Abstractions;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    /// <summary>
    /// ItemIdNew exists only on the UI object, so it is dropped when settings are built from it.
    /// </summary>
    [MapperIgnoreSource(nameof(AzureBackupsProtectedItemsSettingsUi.ItemIdNew))]
    public static partial AzureBackupsProtectedItemsSettings? ToAzureBackupsProtectedItemsSettings(AzureBackupsProtectedItemsSettingsUi? source);

    /// <summary>
    /// Converts the Veeam metric enum to the report metric enum; the return type is not nullable,
    /// so there is no null case.
    /// </summary>
    public static partial BackupReportMetric ToBackupReportMetric(VeeamBackupMetricType source);

    public static partial VeeamBackupMetricType ToVeeamBackupMetricType(BackupReportMetric source);

    /// <summary>
    /// Links on the UI object are left unset here and are not taken from the session.
    /// </summary>
    [MapperIgnoreTarget(nameof(BackupJobSessionUi.Links))]
    public static partial BackupJobSessionUi? ToBackupJobSessionUi(this BackupJobSession? source);

    /// <summary>
    /// LogXml is mapped explicitly, pairing the two LogXml properties by name.
    /// </summary>
    [MapProperty(nameof(BackupJobSessionUi.LogXml), nameof(BackupJobSession.LogXml))]
    [MapperIgnoreSource(nameof(BackupJobSessionUi.Links))]    
    public static partial BackupJobSession? ToBackupJobSession(BackupJobSessionUi? source);

    public static partial BackupStorageUi? ToBackupStorageUi(this BackupStorage? source);

    public static partial BackupStorage? ToBackupStorage(BackupStorageUi? source);

    /// <summary>
    /// LatestResultReason is listed as ignored on both the job and its UI object, so it is not
    /// copied in this direction.
    /// </summary>
    [MapperIgnoreTarget(nameof(BackupJob.LatestResultReason))]
    [MapperIgnoreSource(nameof(BackupJobUi.LatestResultReason))]
    public static partial BackupJobUi? ToBackupJobUi(this BackupJob? source);

    /// <summary>
    /// The reverse mapping skips LatestResultReason in the same way, so the value is not carried in
    /// either direction.
    /// </summary>
    [MapperIgnoreSource(nameof(BackupJobUi.LatestResultReason))]
    [MapperIgnoreTarget(nameof(BackupJob.LatestResultReason))]
    public static partial BackupJob? ToBackupJob(BackupJobUi? source);

    /// <summary>
    /// Private core mapping; ObjectName and Links are left empty for the public wrapper to
    /// complete.
    /// </summary>
    [MapperIgnoreTarget(nameof(BackupRestorePointUi.ObjectName))]
    [MapperIgnoreTarget(nameof(BackupRestorePointUi.Links))]
    private static partial BackupRestorePointUi? ToBackupRestorePointUiCore(BackupRestorePointWithObject? source);

    /// <summary>
    /// Checks for null first, then maps the core fields and copies ObjectName from the nested
    /// Object. A non-null source therefore always gives a non-null target. If Object is null,
    /// ObjectName stays null.
    /// </summary>
    public static BackupRestorePointUi? ToBackupRestorePointUi(BackupRestorePointWithObject? source)
    {
        if(source == null)
            return null;

        var target = ToBackupRestorePointUiCore(source);
        target.ObjectName = source.Object?.ObjectName;
        return target;
    }

    /// <summary>
    /// Overload for a restore point with no attached object; ObjectName and Links stay unset.
    /// </summary>
    [MapperIgnoreTarget(nameof(BackupRestorePointUi.ObjectName))]
    [MapperIgnoreTarget(nameof(BackupRestorePointUi.Links))]
    public static partial BackupRestorePointUi? ToBackupRestorePointUi(BackupRestorePoint? source);

    /// <summary>
    /// History items map in both directions with no members skipped.
    /// </summary>
    public static partial BackupReportObjectHistoryItemUi? ToBackupReportObjectHistoryItemUi(this BackupReportObjectHistoryItem? source);

    public static partial BackupReportObjectHistoryItem? ToBackupReportObjectHistoryItem(this BackupReportObjectHistoryItemUi? source);

    /// <summary>
    /// Reason-code and status-code enums are converted one to one in both directions.
    /// </summary>
    public static partial BackupReportObjectReasonCodeUi ToBackupReportObjectReasonCodeUi(BackupReportObjectReasonCode source);

    public static partial BackupReportObjectReasonCode ToBackupReportObjectReasonCode(BackupReportObjectReasonCodeUi source);

    public static partial BackupReportObjectStatusCodeUi ToBackupReportObjectStatusCodeUi(BackupReportObjectStatusCode source);

    public static partial BackupReportObjectStatusCode ToBackupReportObjectStatusCode(BackupReportObjectStatusCodeUi source);

    /// <summary>
    /// Report policies map both ways with no members skipped.
    /// </summary>
    public static partial BackupReportPolicyUi? ToBackupReportPolicyUi(this BackupReportPolicy? source);

    public static partial BackupReportPolicy? ToBackupReportPolicy(BackupReportPolicyUi? source);

    /// <summary>
    /// Session logs, object statuses, objects and session statuses for Veeam O365 map one to one in
    /// both directions.
    /// </summary>
    public static partial VeeamO365JobSessionLog? ToVeeamO365JobSessionLog(VeeamO365JobSessionLogUi? source);

    public static partial VeeamO365JobSessionLogUi? ToVeeamO365JobSessionLogUi(VeeamO365JobSessionLog? source);

    public static partial VeeamO365JobSessionObjectStatus ToVeeamO365JobSessionObjectStatus(VeeamO365JobSessionObjectStatusUi source);

    public static partial VeeamO365JobSessionObjectStatusUi ToVeeamO365JobSessionObjectStatusUi(VeeamO365JobSessionObjectStatus source);

    public static partial VeeamO365JobSessionObject? ToVeeamO365JobSessionObject(VeeamO365JobSessionObjectUi? source);

    public static partial VeeamO365JobSessionObjectUi? ToVeeamO365JobSessionObjectUi(VeeamO365JobSessionObject? source);

    public static partial VeeamO365JobSessionStatus ToVeeamO365JobSessionStatus(VeeamO365JobSessionStatusUi source);

    public static partial VeeamO365JobSessionStatusUi ToVeeamO365JobSessionStatusUi(VeeamO365JobSessionStatus source);

    /// <summary>
    /// Id, CreationDate, UpdateDate and Job are not set on the new session. JobName and VeeamJobId,
    /// which exist only on the UI object, are dropped.
    /// </summary>
    [MapperIgnoreTarget(nameof(VeeamO365JobSession.Id))]
    [MapperIgnoreTarget(nameof(VeeamO365JobSession.CreationDate))]
    [MapperIgnoreTarget(nameof(VeeamO365JobSession.UpdateDate))]
    [MapperIgnoreSource(nameof(VeeamO365JobSessionUi.JobName))]
    [MapperIgnoreSource(nameof(VeeamO365JobSessionUi.VeeamJobId))]
    [MapperIgnoreTarget(nameof(VeeamO365JobSession.Job))]
    public static partial VeeamO365JobSession? ToVeeamO365JobSession(VeeamO365JobSessionUi? source);

    /// <summary>
    /// In the UI direction, JobName and VeeamJobId are left at their defaults, and the session's
    /// identity, timestamps and Job are not read.
    /// </summary>
    [MapperIgnoreTarget(nameof(VeeamO365JobSessionUi.JobName))]
    [MapperIgnoreTarget(nameof(VeeamO365JobSessionUi.VeeamJobId))]
    [MapperIgnoreSource(nameof(VeeamO365JobSession.Id))]
    [MapperIgnoreSource(nameof(VeeamO365JobSession.CreationDate))]
    [MapperIgnoreSource(nameof(VeeamO365JobSession.UpdateDate))]
    [MapperIgnoreSource(nameof(VeeamO365JobSession.Job))]
    public static partial VeeamO365JobSessionUi? ToVeeamO365JobSessionUi(VeeamO365JobSession? source);

    /// <summary>
    /// The job's Id and timestamps are not set from the UI. SubsciptionWarningStatus is dropped.
    /// </summary>
    [MapperIgnoreTarget(nameof(VeeamO365Job.Id))]
    [MapperIgnoreTarget(nameof(VeeamO365Job.CreationDate))]
    [MapperIgnoreTarget(nameof(VeeamO365Job.UpdateDate))]
    [MapperIgnoreSource(nameof(VeeamO365JobUi.SubsciptionWarningStatus))]
    public static partial VeeamO365Job? ToVeeamO365Job(VeeamO365JobUi? source);

    /// <summary>
    /// The reverse mapping leaves out the same members, so identity, timestamps and warning status
    /// are not copied in either direction.
    /// </summary>
    [MapperIgnoreSource(nameof(VeeamO365Job.Id))]
    [MapperIgnoreSource(nameof(VeeamO365Job.CreationDate))]
    [MapperIgnoreSource(nameof(VeeamO365Job.UpdateDate))]
    [MapperIgnoreTarget(nameof(VeeamO365JobUi.SubsciptionWarningStatus))]
    public static partial VeeamO365JobUi? ToVeeamO365JobUi(VeeamO365Job? source);

    /// <summary>
    /// Object-type enums for Veeam O365 convert one to one in both directions.
    /// </summary>
    public static partial VeeamO365ObjectType ToVeeamO365ObjectType(VeeamO365ObjectTypeUi source);

    public static partial VeeamO365ObjectTypeUi ToVeeamO365ObjectTypeUi(VeeamO365ObjectType source);
}
