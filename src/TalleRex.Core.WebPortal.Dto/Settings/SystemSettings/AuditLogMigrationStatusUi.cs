using System;

namespace TalleRex.Core.WebPortal.Dto.Settings.SystemSettings
{
    /// <summary>
    /// Wizard-facing projection of the persisted / in-memory audit-log migration state. The
    /// model carries the raw state string instead of the BLL enum so the Dto layer doesn't
    /// take a reference on the BLL-internal migrator type.
    /// </summary>
    public class AuditLogMigrationStatusUi
    {
        public string AuditLogDbName { get; set; }

        /// <summary>
        /// Not nullable: it reads 0 until a value is set, unlike LastRunAuditLogId.
        /// </summary>
        public long LastCopiedAuditLogId { get; set; }

        /// <summary>
        /// Nullable so an unknown count stays distinct from zero rows remaining.
        /// </summary>
        public long? RowsRemaining { get; set; }

        public DateTime? StartedUtc { get; set; }

        public DateTime? CompletedUtc { get; set; }

        public DateTime? LastErrorUtc { get; set; }

        public string LastErrorMessage { get; set; }

        /// <summary>
        /// Defaults to "NotStarted", so a status built before any state is loaded reads as not
        /// started.
        /// </summary>
        public string State { get; set; } = "NotStarted";

        public bool IsRunning { get; set; }

        /// <summary>
        /// Audit-log row id of the last migrator run this status describes.
        /// Null on a state the migrator hasn't reached yet.
        /// </summary>
        public long? LastRunAuditLogId { get; set; }

        /// <summary>
        /// Audit-log Date of <see cref="LastRunAuditLogId"/>, for the wizard's "Date:" line
        /// so the user can read the same timestamp in the source and target grids.
        /// </summary>
        public DateTime? LastRunDate { get; set; }

        /// <summary>
        /// Audit-log Severity of <see cref="LastRunAuditLogId"/>, for the wizard's "Severity:"
        /// line.
        /// </summary>
        public int? LastRunSeverityId { get; set; }
    }
}
