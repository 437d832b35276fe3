/*
 * Converts Azure backup data and Windows agent backup report events between the provider and
 * server model types and the web portal dashboard UI types, in both directions, as extension
 * methods on the partial WebMapper class. Each object mapper returns null for a null source.
 * Otherwise it builds a new target, copies plain fields directly and sends nested objects, enums
 * and collections to their own mapper, so a protected item converts as a tree from the top method
 * down. Enum pairs convert by numeric cast. Storage properties and restorable time ranges are
 * split into a private core that copies the plain fields and a public wrapper that fills the time
 * data afterwards, so the core must run before the wrapper sets those properties.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;
namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    /// <summary>
    /// Builds the dashboard view of a protected item. Id, Name and VaultId are copied as they are,
    /// and every nested block goes through its own converter. Dpm, Vm, BackupAgent,
    /// ReplicationItem, Sql, Storage and AzureFileShare use mappers in this class that return null
    /// for null, so a block missing on the source stays null on the result.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    public static global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.AzureProtectedItemUi? ToAzureProtectedItemUi(this global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.AzureProtectedItem? source) {
        // The NotNullIfNotNull attribute lets callers that pass a non-null item skip a null check
        // on the result; this guard is the only path that returns null.
        if (source == null)
        {
            return null;
        }
        // A fresh object is built on every call, so changing the result never touches the source
        // item.
        var target = new global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.AzureProtectedItemUi();
        target.Id = source.Id;
        target.Name = source.Name;
        target.VaultId = source.VaultId;
        // Type goes through its own converter rather than a plain copy, because the target
        // property takes the UI-side type.
        target.Type = source.Type.ToAzureProtectedItemTypeUi();
        // Each block is converted on its own, with no step depending on another, so the order of
        // these assignments does not matter.
        target.Dpm = source.Dpm.ToDpmPropertiesUi();
        target.Vm = source.Vm.ToVmPropertiesUi();
        target.BackupAgent = source.BackupAgent.ToBackupAgentPropertiesUi();
        target.ReplicationItem = source.ReplicationItem.ToReplicationItemPropertiesUi();
        target.Sql = source.Sql.ToSqlPropertiesUi();
        target.Storage = source.Storage.ToStoragePropertiesUi();
        target.AzureFileShare = source.AzureFileShare.ToAzureFileSharePropertiesUi();
        target.Microsoft365Backup = source.Microsoft365Backup.ToMicrosoft365BackupPropertiesUi();
        return target;
    }

    /// <summary>
    /// Reverse of ToAzureProtectedItemUi, field for field. Storage comes back through the wrapper
    /// ToStorageProperties, which rebuilds its time ranges in a separate step.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    public static global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.AzureProtectedItem? ToAzureProtectedItem(this global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.AzureProtectedItemUi? source) {
        if (source == null)
        {
            return null;
        }
        var target = new global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.AzureProtectedItem();
        target.Id = source.Id;
        target.Name = source.Name;
        target.VaultId = source.VaultId;
        // Type is converted back through the provider-side converter, mirroring the UI direction.
        target.Type = source.Type.ToAzureProtectedItemType();
        target.Dpm = source.Dpm.ToDpmProperties();
        target.Vm = source.Vm.ToVmProperties();
        target.BackupAgent = source.BackupAgent.ToBackupAgentProperties();
        target.ReplicationItem = source.ReplicationItem.ToReplicationItemProperties();
        target.Sql = source.Sql.ToSqlProperties();
        target.Storage = source.Storage.ToStorageProperties();
        target.AzureFileShare = source.AzureFileShare.ToAzureFileShareProperties();
        target.Microsoft365Backup = source.Microsoft365Backup.ToMicrosoft365BackupProperties();
        return target;
    }

    /// <summary>
    /// Copies Latest, Oldest and Total straight across. Both the backup agent block and the cloud
    /// and disk statistics of the DPM block use this mapper.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    public static global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.AzureRecoveryPointStatsUi? ToAzureRecoveryPointStatsUi(this global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.AzureRecoveryPointStats? source) {
        if (source == null)
        {
            return null;
        }
        var target = new global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.AzureRecoveryPointStatsUi();
        // No value is recomputed or checked against the others, so an Oldest later than Latest
        // passes through as given.
        target.Latest = source.Latest;
        target.Oldest = source.Oldest;
        target.Total = source.Total;
        return target;
    }

    /// <summary>
    /// Reverse of the statistics mapping, called when backup agent or DPM blocks go back to the
    /// provider model.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    public static global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.AzureRecoveryPointStats? ToAzureRecoveryPointStats(this global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.AzureRecoveryPointStatsUi? source) {
        if (source == null)
        {
            return null;
        }
        var target = new global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.AzureRecoveryPointStats();
        target.Latest = source.Latest;
        target.Oldest = source.Oldest;
        target.Total = source.Total;
        return target;
    }

    /// <summary>
    /// Maps one recovery point, copying Id, Date and Consistency. Consistency is assigned without
    /// conversion, so the source and UI properties must have assignment-compatible types.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    public static global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.AzureRecoveryPointUi? ToAzureRecoveryPointUi(this global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.AzureRecoveryPoint? source) {
        if (source == null)
        {
            return null;
        }
        var target = new global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.AzureRecoveryPointUi();
        target.Id = source.Id;
        target.Date = source.Date;
        target.Consistency = source.Consistency;
        return target;
    }

    /// <summary>
    /// Reverse of the recovery point mapping, with the same three fields copied unchanged.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    public static global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.AzureRecoveryPoint? ToAzureRecoveryPoint(this global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.AzureRecoveryPointUi? source) {
        if (source == null)
        {
            return null;
        }
        var target = new global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.AzureRecoveryPoint();
        target.Id = source.Id;
        target.Date = source.Date;
        target.Consistency = source.Consistency;
        return target;
    }

    /// <summary>
    /// Backup agent block sent to the UI.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    public static global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.BackupAgentPropertiesUi? ToBackupAgentPropertiesUi(this global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.BackupAgentProperties? source) {
        if (source == null)
        {
            return null;
        }
        var target = new global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.BackupAgentPropertiesUi();
        // The status goes through its converter, while the last backup time is copied unchanged.
        target.LastBackupStatus = source.LastBackupStatus.ToAzureBackupStatusUi();
        target.LastBackupTime = source.LastBackupTime;
        // The nested statistics go through ToAzureRecoveryPointStatsUi, so an agent with no
        // statistics gives a null RecoveryPointStats rather than an empty object.
        target.RecoveryPointStats = source.RecoveryPointStats.ToAzureRecoveryPointStatsUi();
        return target;
    }

    /// <summary>
    /// Reverse of the backup agent mapping; status and statistics each use their provider-side
    /// converter.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    public static global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.BackupAgentProperties? ToBackupAgentProperties(this global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.BackupAgentPropertiesUi? source) {
        if (source == null)
        {
            return null;
        }
        var target = new global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.BackupAgentProperties();
        target.LastBackupStatus = source.LastBackupStatus.ToAzureBackupStatus();
        target.LastBackupTime = source.LastBackupTime;
        target.RecoveryPointStats = source.RecoveryPointStats.ToAzureRecoveryPointStats();
        return target;
    }

    /// <summary>
    /// Converts by numeric cast, so the result is the member with the same underlying value,
    /// whatever its name. A value with no matching member still passes through as a plain number
    /// instead of failing.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
    public static global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.BackupReportEventResultTypeUi ToBackupReportEventResultTypeUi(this global::TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportEventResultType source)
    {
        // For example, a source value whose underlying integer is 2 becomes the UI value 2.
        return (global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.BackupReportEventResultTypeUi)source;
    }

    /// <summary>
    /// Reverse cast, with the same rule: the underlying number is kept and member names play no
    /// part.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
    public static global::TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportEventResultType ToBackupReportEventResultType(this global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.BackupReportEventResultTypeUi source)
    {
        // A UI value that the server enum does not define is not rejected here and reaches the
        // caller unchanged.
        return (global::TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportEventResultType)source;
    }

    /// <summary>
    /// Maps a backup report event for the dashboard. Every field except Result is copied unchanged.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    public static global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.BackupReportEventUi? ToBackupReportEventUi(this global::TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportEvent? source) {
        if (source == null)
        {
            return null;
        }
        var target = new global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.BackupReportEventUi();
        target.Id = source.Id;
        // NameFormatResourceKey and Name are both carried, so the UI receives the resource key
        // alongside the name.
        target.NameFormatResourceKey = source.NameFormatResourceKey;
        target.Name = source.Name;
        target.Start = source.Start;
        target.End = source.End;
        // Called in static form, this is the same cast-based conversion the other mappers call as
        // an extension.
        target.Result = ToBackupReportEventResultTypeUi(source.Result);
        target.AllDay = source.AllDay;
        target.EventOrder = source.EventOrder;
        target.PolicyValue = source.PolicyValue;
        return target;
    }

    /// <summary>
    /// Reverse of the event mapping. It returns a new server-side event built from the UI values.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    public static global::TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportEvent? ToBackupReportEvent(this global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.BackupReportEventUi? source) {
        if (source == null)
        {
            return null;
        }
        var target = new global::TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportEvent();
        target.Id = source.Id;
        target.NameFormatResourceKey = source.NameFormatResourceKey;
        target.Name = source.Name;
        target.Start = source.Start;
        target.End = source.End;
        // Result goes through two conversions. The cast-based ToBackupReportEventResultType keeps
        // the underlying number, and the explicit cast then turns that into
        // BackupReportObjectResult, the type this target property takes.
        target.Result = (global::TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportObjectResult)(source.Result.ToBackupReportEventResultType());
        target.AllDay = source.AllDay;
        target.EventOrder = source.EventOrder;
        target.PolicyValue = source.PolicyValue;
        return target;
    }

    /// <summary>
    /// DPM block for the UI. The cloud and disk recovery point statistics each go through the
    /// statistics mapper separately, so either can be null independently of the other.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    public static global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.DpmPropertiesUi? ToDpmPropertiesUi(this global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.DpmProperties? source) {
        if (source == null)
        {
            return null;
        }
        var target = new global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.DpmPropertiesUi();
        target.CloudRecoveryPointStats = source.CloudRecoveryPointStats.ToAzureRecoveryPointStatsUi();
        target.DiskRecoveryPointStats = source.DiskRecoveryPointStats.ToAzureRecoveryPointStatsUi();
        // The used and total disk byte counts are copied as raw values, with no unit change or
        // percentage computed here.
        target.DiskStorageUsedInBytes = source.DiskStorageUsedInBytes;
        target.TotalDiskStorageSizeInBytes = source.TotalDiskStorageSizeInBytes;
        return target;
    }

    /// <summary>
    /// Reverse of the DPM mapping, using the provider-side statistics mapper for both the cloud and
    /// disk statistics.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    public static global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.DpmProperties? ToDpmProperties(this global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.DpmPropertiesUi? source) {
        if (source == null)
        {
            return null;
        }
        var target = new global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.DpmProperties();
        target.CloudRecoveryPointStats = source.CloudRecoveryPointStats.ToAzureRecoveryPointStats();
        target.DiskRecoveryPointStats = source.DiskRecoveryPointStats.ToAzureRecoveryPointStats();
        target.DiskStorageUsedInBytes = source.DiskStorageUsedInBytes;
        target.TotalDiskStorageSizeInBytes = source.TotalDiskStorageSizeInBytes;
        return target;
    }

    /// <summary>
    /// Replication block for the UI. Only ReplicationHealth is converted; the heartbeat, RPO values
    /// and the error, cause and action texts are copied unchanged, so RpoInSeconds stays in
    /// seconds.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    public static global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.ReplicationItemPropertiesUi? ToReplicationItemPropertiesUi(this global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.ReplicationItemProperties? source) {
        if (source == null)
        {
            return null;
        }
        var target = new global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.ReplicationItemPropertiesUi();
        target.LastHeartbeat = source.LastHeartbeat;
        target.ReplicationHealth = source.ReplicationHealth.ToAzureBackupReplicationHealthUi();
        target.RpoInSeconds = source.RpoInSeconds;
        target.LastRpoCalculatedTime = source.LastRpoCalculatedTime;
        target.ErrorMessage = source.ErrorMessage;
        target.PossibleCauses = source.PossibleCauses;
        target.RecommendedAction = source.RecommendedAction;
        return target;
    }

    /// <summary>
    /// Reverse of the replication mapping, with health converted back and every other field copied
    /// unchanged.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    public static global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.ReplicationItemProperties? ToReplicationItemProperties(this global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.ReplicationItemPropertiesUi? source) {
        if (source == null)
        {
            return null;
        }
        var target = new global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.ReplicationItemProperties();
        target.LastHeartbeat = source.LastHeartbeat;
        target.ReplicationHealth = source.ReplicationHealth.ToAzureBackupReplicationHealth();
        target.RpoInSeconds = source.RpoInSeconds;
        target.LastRpoCalculatedTime = source.LastRpoCalculatedTime;
        target.ErrorMessage = source.ErrorMessage;
        target.PossibleCauses = source.PossibleCauses;
        target.RecommendedAction = source.RecommendedAction;
        return target;
    }

    /// <summary>
    /// Cast-based SQL status conversion that keeps the underlying value.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
    public static global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.SqlBackupStatusUi ToSqlBackupStatusUi(this global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.SqlBackupStatus source)
    {
        return (global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.SqlBackupStatusUi)source;
    }

    /// <summary>
    /// Reverse SQL status cast, following the same numeric rule.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
    public static global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.SqlBackupStatus ToSqlBackupStatus(this global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.SqlBackupStatusUi source)
    {
        return (global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.SqlBackupStatus)source;
    }

    /// <summary>
    /// Single SQL backup entry. All four fields are copied unchanged, and both times keep the value
    /// and kind they had on the source.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    public static global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.SqlBackupUi? ToSqlBackupUi(this global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.SqlBackup? source) {
        if (source == null)
        {
            return null;
        }
        var target = new global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.SqlBackupUi();
        target.Id = source.Id;
        target.Name = source.Name;
        target.BackupTime = source.BackupTime;
        target.BackupExpirationTime = source.BackupExpirationTime;
        return target;
    }

    /// <summary>
    /// Reverse of the SQL backup entry mapping, also copying all four fields unchanged.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    public static global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.SqlBackup? ToSqlBackup(this global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.SqlBackupUi? source) {
        if (source == null)
        {
            return null;
        }
        var target = new global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.SqlBackup();
        target.Id = source.Id;
        target.Name = source.Name;
        target.BackupTime = source.BackupTime;
        target.BackupExpirationTime = source.BackupExpirationTime;
        return target;
    }

    /// <summary>
    /// SQL block for the UI. Status goes through the cast-based ToSqlBackupStatusUi; Location, the
    /// dates, RetentionDays and IsReplica are copied unchanged.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    public static global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.SqlPropertiesUi? ToSqlPropertiesUi(this global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.SqlProperties? source) {
        if (source == null)
        {
            return null;
        }
        var target = new global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.SqlPropertiesUi();
        target.Location = source.Location;
        target.LastBackupTime = source.LastBackupTime;
        target.RetentionDays = source.RetentionDays;
        target.EarliestRestoreDate = source.EarliestRestoreDate;
        // The Backups collection is handed to AsAutoMapper270, and its result is stored as is.
        target.Backups = AsAutoMapper270(source.Backups);
        target.Status = source.Status.ToSqlBackupStatusUi();
        target.IsReplica = source.IsReplica;
        return target;
    }

    /// <summary>
    /// Reverse SQL mapping. Its collection goes through AsAutoMapper4, a different helper from the
    /// UI direction, so both helpers have to be checked when the backup entry types change.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    public static global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.SqlProperties? ToSqlProperties(this global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.SqlPropertiesUi? source) {
        if (source == null)
        {
            return null;
        }
        var target = new global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.SqlProperties();
        target.Location = source.Location;
        target.LastBackupTime = source.LastBackupTime;
        target.RetentionDays = source.RetentionDays;
        target.EarliestRestoreDate = source.EarliestRestoreDate;
        target.Backups = AsAutoMapper4(source.Backups);
        target.Status = source.Status.ToSqlBackupStatus();
        target.IsReplica = source.IsReplica;
        return target;
    }

    /// <summary>
    /// Storage block for the UI, done in one pass. The reverse direction splits into a core and a
    /// wrapper instead.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    public static global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.StoragePropertiesUi? ToStoragePropertiesUi(this global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.StorageProperties? source)
    {
        if (source == null)
        {
            return null;
        }
        var target = new global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.StoragePropertiesUi();
        target.Name = source.Name;
        // The restorable ranges go to AsAutoMapper272, and the two statuses use their cast-based
        // converters.
        target.RestorableTimeRanges = AsAutoMapper272(source.RestorableTimeRanges);
        target.ProtectionStatus = source.ProtectionStatus.ToStorageProtectionStatusUi();
        target.ProvisioningStatus = source.ProvisioningStatus.ToStorageProvisioningStatusUi();
        return target;
    }

    /// <summary>
    /// Copies Name and both statuses but leaves RestorableTimeRanges unset. ToStorageProperties
    /// calls this method and fills that property afterwards.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    private static global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.StorageProperties? ToStoragePropertiesCore(this global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.StoragePropertiesUi? source)
    {
        if (source == null)
        {
            return null;
        }
        var target = new global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.StorageProperties();
        target.Name = source.Name;
        target.ProtectionStatus = source.ProtectionStatus.ToStorageProtectionStatus();
        target.ProvisioningStatus = source.ProvisioningStatus.ToStorageProvisioningStatus();
        return target;
    }

    /// <summary>
    /// Public reverse mapping for storage. The core copies the plain fields, then the time ranges
    /// are rebuilt here so that each range's values land in the Utc-named properties.
    /// </summary>
    public static global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.StorageProperties? ToStorageProperties(this global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.StoragePropertiesUi? source)
    {
        // The null check is repeated here, as well as in the core, so target below is never null
        // when its RestorableTimeRanges is set.
        if (source == null)
        {
            return null;
        }

        // The core must run first, because the assignment that follows needs the object it
        // returns.
        var target = source.ToStoragePropertiesCore();
        // The array is built inside a lambda passed to Safe, and whatever Safe returns is stored
        // on target.
        target.RestorableTimeRanges = Safe<global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.StorageRestorableTimeRange[]?>(() =>
        {
            // A null list stays null rather than becoming an empty array, so null and empty stay
            // distinct; an empty list yields an empty array.
            if (source.RestorableTimeRanges == null)
            {
                return null;
            }
            // Each UI range becomes a new provider range in the same order, StartTime going to
            // StartTimeUtc and EndTime to EndTimeUtc. For example, three input ranges give a
            // three-element array.
            return global::System.Linq.Enumerable.ToArray(global::System.Linq.Enumerable.Select(source.RestorableTimeRanges, r => new global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.StorageRestorableTimeRange { StartTimeUtc = r.StartTime, EndTimeUtc = r.EndTime }));
        });
        return target;
    }

    /// <summary>
    /// Protection status to the UI, by numeric cast.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
    public static global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.StorageProtectionStatusUi ToStorageProtectionStatusUi(this global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.StorageProtectionStatus source)
    {
        return (global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.StorageProtectionStatusUi)source;
    }

    /// <summary>
    /// Protection status back to the provider, by numeric cast.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
    public static global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.StorageProtectionStatus ToStorageProtectionStatus(this global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.StorageProtectionStatusUi source)
    {
        return (global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.StorageProtectionStatus)source;
    }

    /// <summary>
    /// Provisioning status to the UI, converted by the same numeric cast as the other enum pairs.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
    public static global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.StorageProvisioningStatusUi ToStorageProvisioningStatusUi(this global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.StorageProvisioningStatus source)
    {
        return (global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.StorageProvisioningStatusUi)source;
    }

    /// <summary>
    /// Provisioning status back to the provider, also by numeric cast.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
    public static global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.StorageProvisioningStatus ToStorageProvisioningStatus(this global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.StorageProvisioningStatusUi source)
    {
        return (global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.StorageProvisioningStatus)source;
    }

    /// <summary>
    /// Creates an empty UI range and copies nothing; ToStorageRestorableTimeRangeUi sets StartTime
    /// and EndTime afterwards with a time zone change.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    private static global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.StorageRestorableTimeRangeUi? ToStorageRestorableTimeRangeUiCore(this global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.StorageRestorableTimeRange? source) {
        if (source == null)
        {
            return null;
        }
        var target = new global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.StorageRestorableTimeRangeUi();
        return target;
    }

    /// <summary>
    /// Converts one range for display. The core supplies the object, then both times are set from
    /// the UTC-named values shifted to local time.
    /// </summary>
    public static global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.StorageRestorableTimeRangeUi? ToStorageRestorableTimeRangeUi(this global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.StorageRestorableTimeRange? source)
    {
        if (source == null)
        {
            return null;
        }

        // Past the guard the source is non-null, so the core returns an object, and the property
        // sets below do not hit null.
        var target = source.ToStorageRestorableTimeRangeUiCore();
        // DateTime.ToLocalTime uses the process's local time zone. It treats the Utc and
        // Unspecified kinds as UTC and returns a Local kind unchanged. For example, 12:00 UTC on a
        // machine at UTC+2 becomes 14:00.
        target.StartTime = Safe<global::System.DateTime>(() => source.StartTimeUtc.ToLocalTime());
        // EndTime is converted the same way in its own Safe call, so each end of the range is
        // handled separately.
        target.EndTime = Safe<global::System.DateTime>(() => source.EndTimeUtc.ToLocalTime());
        return target;
    }

    /// <summary>
    /// VM block for the UI. The status is converted and the last backup time copied unchanged.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    public static global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.VmPropertiesUi? ToVmPropertiesUi(this global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.VmProperties? source) {
        if (source == null)
        {
            return null;
        }
        var target = new global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.VmPropertiesUi();
        target.LastBackupStatus = source.LastBackupStatus.ToAzureBackupStatusUi();
        target.LastBackupTime = source.LastBackupTime;
        // The recovery point list is handed to AsAutoMapper268, and its result is stored as is.
        target.RecoveryPoints = AsAutoMapper268(source.RecoveryPoints);
        return target;
    }

    /// <summary>
    /// Reverse VM mapping. It uses AsAutoMapper2 for the recovery points, a different helper from
    /// the one used on the way out.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    public static global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.VmProperties? ToVmProperties(this global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.VmPropertiesUi? source) {
        if (source == null)
        {
            return null;
        }
        var target = new global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.VmProperties();
        target.LastBackupStatus = source.LastBackupStatus.ToAzureBackupStatus();
        target.LastBackupTime = source.LastBackupTime;
        target.RecoveryPoints = AsAutoMapper2(source.RecoveryPoints);
        return target;
    }

    /// <summary>
    /// File share block for the UI. Besides status and time, the archive flag and the oldest and
    /// total recovery point values are copied directly as flat fields. They do not go through the
    /// statistics mapper that the agent and DPM blocks use.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    public static global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.AzureFileSharePropertiesUi? ToAzureFileSharePropertiesUi(this global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.AzureFileShareProperties? source) {
        if (source == null)
        {
            return null;
        }
        var target = new global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.AzureFileSharePropertiesUi();
        target.LastBackupStatus = source.LastBackupStatus.ToAzureBackupStatusUi();
        target.LastBackupTime = source.LastBackupTime;
        target.IsArchiveEnabled = source.IsArchiveEnabled;
        target.RecoveryPointOldest = source.RecoveryPointOldest;
        target.RecoveryPointTotal = source.RecoveryPointTotal;
        return target;
    }

    /// <summary>
    /// Reverse of the file share mapping. Only the status is converted; the remaining four fields
    /// are copied unchanged.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Riok.Mapperly", "4.3.1.0")]
    [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
    public static global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.AzureFileShareProperties? ToAzureFileShareProperties(this global::TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure.AzureFileSharePropertiesUi? source) {
        if (source == null)
        {
            return null;
        }
        var target = new global::TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.AzureFileShareProperties();
        target.LastBackupStatus = source.LastBackupStatus.ToAzureBackupStatus();
        target.LastBackupTime = source.LastBackupTime;
        target.IsArchiveEnabled = source.IsArchiveEnabled;
        target.RecoveryPointOldest = source.RecoveryPointOldest;
        target.RecoveryPointTotal = source.RecoveryPointTotal;
        return target;
    }
}
