/*
 * Configures a scheduled user sync task: a preset title, a count of simultaneous tasks, a
 * schedule, an optional notification email, and boolean switches that choose what to sync and what
 * to remove.
 */
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ScheduledTasks;

public class MosO365UsersSyncTaskParametersUi
{
	public string TaskNameTitle { get; set; } = "Office 365 User Account Synchronization";

	/// <summary>
	/// Starts at 0, and no range is checked here.
	/// </summary>
	public int MaxNumberOfSimultaneousTasks { get; set; }

	public ScheduleInfoUi ScheduleInfo { get; set; } = new();

	[LocEmails]
	public string? EmailAddressToNotify { get; set; }

	public bool SyncUsers { get; set; }

	public bool SyncGroups { get; set; }

	public bool SyncLicenses { get; set; }

	public bool SyncUsersAttributesAndRoles { get; set; }

	/// <summary>
	/// A test-mode flag kept beside SyncUsersAttributesAndRoles; nothing in this class links the
	/// two.
	/// </summary>
	public bool IsSyncUsersAttributesTestMode { get; set; }

	public bool AadUserSyncPriority { get; set; }

	public bool SyncEmailAddresses { get; set; }

	public bool IsSyncUnmatchedPrimaryEmails { get; set; }

	public bool SyncDomains { get; set; }

	public bool FixSubscriptionsQuantity { get; set; }

	public bool SyncAzureBudgets { get; set; }

	public bool SyncAdministrativeUnits { get; set; }

	public bool RemoveOrphanedDLists { get; set; }

	/// <summary>
	/// DeleteUnmatchedUsers and DeleteUnmatchedGroups start false like the other switches, so
	/// removal stays off in a fresh instance.
	/// </summary>
	public bool DeleteUnmatchedUsers { get; set; }

	public bool DeleteUnmatchedGroups { get; set; }

	public bool GroupAdMasterSyncMode { get; set; }
}
