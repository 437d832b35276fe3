/*
 * Models the Microsoft 365 Backup views of the portal: restore sessions and their artifacts,
 * policy and rule change results with per-unit outcomes, backup service app status, and the result
 * of a takeover run. Most types are plain data with a Succeeded flag and an ErrorMessage, and
 * their list properties start as empty lists. Only the restore session type has behavior: it
 * defines equality by session id, so sets and dictionaries treat two copies with the same id as
 * one.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup
{
    public class M365BackupRestoreSessionUi
    {
        public string SessionId { get; set; }
        public string Workload { get; set; }
        public string Status { get; set; }
        public System.DateTime? CreatedDateTime { get; set; }
        public System.DateTime? CompletionDateTime { get; set; }
        public string CreatedByApplication { get; set; }
        public string CreatedByUser { get; set; }
        public int TotalArtifacts { get; set; }
        public int CompletedArtifacts { get; set; }
        public int InProgressArtifacts { get; set; }
        public int FailedArtifacts { get; set; }
        public bool ActivationRequested { get; set; }
        public string ErrorMessage { get; set; }
        public bool Succeeded { get; set; }

        /// <summary>
        /// These are stored values set by whoever builds the model; nothing here derives them from
        /// Status or from the artifact counts.
        /// </summary>
        public bool IsDraft { get; set; }
        public bool IsComplete { get; set; }
        public bool IsInProgress { get; set; }
        public int PercentComplete { get; set; }

        /// <summary>
        /// Starts as an empty list, so callers can add artifacts without a null check unless a
        /// setter assigns null.
        /// </summary>
        public List<M365BackupRestoreArtifactUi> Artifacts { get; set; } = new List<M365BackupRestoreArtifactUi>();

        /// <summary>
        /// Equality follows SessionId alone, compared ordinally and case-insensitively. For
        /// example, sessions with ids A1 and a1 are equal even if their statuses differ. An object
        /// that is not this type or a subtype, or any object compared by a session whose own
        /// SessionId is null or empty, is equal only by reference.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as M365BackupRestoreSessionUi;
            // Checking only this side's SessionId still keeps the relation symmetric. A non-empty
            // id never equals a null or empty one, so the other side's fallback to reference
            // equality gives the same answer.
            if (other == null || string.IsNullOrEmpty(SessionId))
                return object.ReferenceEquals(this, obj);

            return string.Equals(SessionId, other.SessionId, System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Hashes with the same comparer that Equals uses, so ids differing only in case share a
        /// hash. With no id it falls back to the reference hash, matching the reference fallback in
        /// Equals. Because the hash follows SessionId, SessionId must not change while the session
        /// is a key in a set or dictionary.
        /// </summary>
        public override int GetHashCode()
        {
            return string.IsNullOrEmpty(SessionId)
                ? base.GetHashCode()
                : System.StringComparer.OrdinalIgnoreCase.GetHashCode(SessionId);
        }
    }

    public class M365BackupRestoreSessionListUi
    {
        public string ErrorMessage { get; set; }
        public bool Succeeded { get; set; }
        public bool MissingConsent { get; set; }
        /// <summary>
        /// Starts empty, so a result with no sessions still exposes an empty list unless a setter
        /// assigns null.
        /// </summary>
        public List<M365BackupRestoreSessionUi> Sessions { get; set; } = new List<M365BackupRestoreSessionUi>();
    }

    /// <summary>
    /// Succeeded and Failed are separate stored flags, and nothing here ties one to the other.
    /// </summary>
    public class M365BackupRestoreArtifactUi
    {
        public string Id { get; set; }
        public string Status { get; set; }
        public string DestinationType { get; set; }
        public string RestorePointId { get; set; }
        public System.DateTime? RestorePointDateTime { get; set; }
        public System.DateTime? StartDateTime { get; set; }
        public System.DateTime? CompletionDateTime { get; set; }
        public string RestoredSiteWebUrl { get; set; }
        public string RestoredSiteName { get; set; }
        public string RestoredFolderId { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public bool Succeeded { get; set; }
        public bool Failed { get; set; }
    }

    /// <summary>
    /// SucceededUnitCount, FailedUnitCount and FullyApplied are stored alongside UnitChanges rather
    /// than computed from it, so they agree only if whoever fills the model keeps them in step.
    /// </summary>
    public class M365BackupPolicyChangeResultUi
    {
        public string PolicyId { get; set; }
        public string DisplayName { get; set; }
        public string Workload { get; set; }
        public string Status { get; set; }
        public string BulkAdditionJobId { get; set; }
        public string BulkAdditionJobStatus { get; set; }
        public string ErrorMessage { get; set; }
        public bool Succeeded { get; set; }
        public int SucceededUnitCount { get; set; }
        public int FailedUnitCount { get; set; }
        public bool FullyApplied { get; set; }
        public List<M365BackupUnitChangeUi> UnitChanges { get; set; } = new List<M365BackupUnitChangeUi>();
    }

    public class M365BackupRuleResultUi
    {
        public bool Deleted { get; set; }
        public bool UnprotectedEnrolledItems { get; set; }
        public string RuleId { get; set; }
        public string PolicyId { get; set; }
        public string Workload { get; set; }
        public string Expression { get; set; }
        public string Status { get; set; }
        public string ErrorMessage { get; set; }
        public bool Succeeded { get; set; }
        public bool HasBeenApplied { get; set; }
    }

    /// <summary>
    /// ResponseCode is nullable, so a unit change can carry no response code.
    /// </summary>
    public class M365BackupUnitChangeUi
    {
        public string UnitId { get; set; }
        public string ResourceId { get; set; }
        public string Status { get; set; }
        public string FailedOperation { get; set; }
        public int? ResponseCode { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public bool Succeeded { get; set; }
    }

    public class M365BackupServiceAppStatusUi
    {
        public string ServiceAppId { get; set; }
        public string Status { get; set; }
        public System.DateTime? EffectiveDateTime { get; set; }
        public string ErrorMessage { get; set; }
        public string TenantId { get; set; }
        public string BackupServiceStatus { get; set; }
        public List<M365BackupServiceAppInfoUi> ServiceApps { get; set; } = new List<M365BackupServiceAppInfoUi>();

        /// <summary>
        /// These fields describe an existing controller app and the nullable end dates of its grace
        /// and billing periods.
        /// </summary>
        public bool TakeoverRequired { get; set; }
        public bool ActivationBlockedPendingConfirmation { get; set; }
        public string ExistingControllerAppId { get; set; }
        public string ExistingControllerStatus { get; set; }
        public System.DateTime? GracePeriodEndDateTime { get; set; }
        public System.DateTime? BillingExposureEndDateTime { get; set; }
    }

    public class M365BackupServiceAppInfoUi
    {
        public string Id { get; set; }
        public string Status { get; set; }
        public string RawStatus { get; set; }
        public System.DateTime? EffectiveDateTime { get; set; }
        public bool IsOurApp { get; set; }
    }

    /// <summary>
    /// Gathers the outcome of each takeover stage: refusal, preflight, activation, billing policy
    /// and policy protection counts. CompletedSteps starts empty, and Preflight is null until set.
    /// </summary>
    public class M365BackupTakeoverResultUi
    {
        public List<string> CompletedSteps { get; set; } = new List<string>();
        public string Stage { get; set; }
        public string RefusalReason { get; set; }
        public bool WasRefused { get; set; }
        public bool TenantIsReadOnly { get; set; }
        public M365BackupPreflightResultUi Preflight { get; set; }
        public bool PreflightFailed { get; set; }
        public bool TakeoverConfirmationRequired { get; set; }
        public string ExistingControllerAppId { get; set; }
        public string ExistingControllerStatus { get; set; }
        public bool ActivationPending { get; set; }
        public System.DateTime? ActivationEffectiveDateTime { get; set; }
        public bool MustRerunAfterGracePeriod { get; set; }
        public bool BillingPolicyCreated { get; set; }
        public string BillingPolicyApplicationId { get; set; }
        public string BillingPolicyAzureSubscriptionId { get; set; }
        public bool BillingPolicyUsable { get; set; }
        public string BackupServiceConsumer { get; set; }
        public string ServiceStatus { get; set; }
        public string DisableReason { get; set; }
        /// <summary>
        /// The policy and unit counts are stored values; IsFullyProtecting and NeedsFollowUp are
        /// not derived from them here.
        /// </summary>
        public int PoliciesActivated { get; set; }
        public int PoliciesFailed { get; set; }
        public int ProtectedUnits { get; set; }
        public int TotalUnits { get; set; }
        public string ErrorMessage { get; set; }
        public bool Succeeded { get; set; }
        public bool IsFullyProtecting { get; set; }
        public bool NeedsFollowUp { get; set; }
    }
}
