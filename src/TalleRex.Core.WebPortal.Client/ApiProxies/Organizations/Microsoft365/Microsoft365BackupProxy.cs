/*
 * Sends the portal client's Microsoft 365 backup operations to one server controller, with a pair
 * of methods for each controller action. Each method builds a route from the shared controller
 * path plus the action name, which nameof takes from IMicrosoft365BackupController. It then passes
 * that route and a request body to the Post helper inherited from ProxyBase, which also received
 * the injected IHttpClientFactory and NavigationManager. A body is either the bare organization
 * item id or an anonymous object whose property names mirror the parameters. In every pair, one
 * overload takes no cancellation token or timeout and the other forwards nullable ones, and the
 * class keeps no state between calls beyond the constant path.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Microsoft365;

/// <summary>
/// Implements the same interface that ProxyBase is typed on, so the compiler demands a method here
/// for every interface member; adding an action to IMicrosoft365BackupController means adding its
/// overloads to this class as well. The primary constructor parameters are only handed to the
/// ProxyBase constructor and are not read anywhere in this class.
/// </summary>
public class Microsoft365BackupProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
	: ProxyBase<IMicrosoft365BackupController>(httpClientFactory, navigationManager), IMicrosoft365BackupController
{
	/// <summary>
	/// Route prefix shared by every action, written without a leading or trailing slash because
	/// each method inserts exactly one '/' before the action name; for example, GetM365BackupSites
	/// posts to Organizations/Microsoft365/Microsoft365Backup/GetM365BackupSites.
	/// </summary>
	private const string ControllerPath = "Organizations/Microsoft365/Microsoft365Backup";

	/// <summary>
	/// The body is the bare integer rather than an object with an OrgItemId field. The last route
	/// segment comes from nameof, so renaming the interface method also changes the URL this call
	/// posts to, with no compile error on the client side.
	/// </summary>
	public async Task<M365BackupServiceAppStatusUi?> GetM365BackupServiceAppStatus(int orgItemId)
	{
		return await Post<M365BackupServiceAppStatusUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupServiceAppStatus)}", orgItemId);
	}

	/// <summary>
	/// Same route and body as the overload above; cancellationToken and timeout go straight to
	/// Post, and either may be null, in which case the outcome is whatever Post does with an absent
	/// value.
	/// </summary>
	public async Task<M365BackupServiceAppStatusUi?> GetM365BackupServiceAppStatus(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupServiceAppStatusUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupServiceAppStatus)}", orgItemId, cancellationToken, timeout);
	}

	/// <summary>
	/// The three arguments are wrapped in an anonymous object whose property names, not the
	/// parameter names, label the fields sent, so renaming OrgItemId, StartDate or EndDate changes
	/// what the controller receives. The dates are forwarded as given, with no range check or time
	/// zone conversion, so a start later than the end still goes out unchanged.
	/// </summary>
	public async Task<BackupReportEventUi[]?> GetM365BackupHistoryEvents(int orgItemId, DateTime startDate, DateTime endDate)
	{
		return await Post<BackupReportEventUi[]?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupHistoryEvents)}", new
		{
			OrgItemId = orgItemId,
			StartDate = startDate,
			EndDate = endDate
		});
	}

	/// <summary>
	/// The anonymous body here is written out separately from the one in the overload above, so a
	/// field added to one overload has to be added to the other by hand or the two will send
	/// different payloads.
	/// </summary>
	public async Task<BackupReportEventUi[]?> GetM365BackupHistoryEvents(int orgItemId, DateTime startDate, DateTime endDate, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<BackupReportEventUi[]?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupHistoryEvents)}", new
		{
			OrgItemId = orgItemId,
			StartDate = startDate,
			EndDate = endDate
		}, cancellationToken, timeout);
	}

	/// <summary>
	/// Asks for the rows of one date and one result value; the enum is placed in the body as-is,
	/// and whether it goes out as a name or a number is left to Post.
	/// </summary>
	public async Task<M365BackupHistoryRowUi[]?> GetM365BackupHistoryObjects(int orgItemId, DateTime date, BackupReportEventResultTypeUi result)
	{
		return await Post<M365BackupHistoryRowUi[]?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupHistoryObjects)}", new
		{
			OrgItemId = orgItemId,
			Date = date,
			Result = result
		});
	}

	/// <summary>
	/// Token-aware form of the history-objects call; the same three fields are sent, with the token
	/// and timeout passed through untouched.
	/// </summary>
	public async Task<M365BackupHistoryRowUi[]?> GetM365BackupHistoryObjects(int orgItemId, DateTime date, BackupReportEventResultTypeUi result, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupHistoryRowUi[]?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupHistoryObjects)}", new
		{
			OrgItemId = orgItemId,
			Date = date,
			Result = result
		}, cancellationToken, timeout);
	}

	/// <summary>
	/// Bare id body, the same as the service app status call; the nullable result type lets Post
	/// hand back null without a compiler warning at the call site.
	/// </summary>
	public async Task<M365BackupProtectionOverviewUi?> GetM365BackupProtectionOverview(int orgItemId)
	{
		return await Post<M365BackupProtectionOverviewUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupProtectionOverview)}", orgItemId);
	}

	/// <summary>
	/// The only difference from the overload above is the forwarded cancellationToken and timeout.
	/// </summary>
	public async Task<M365BackupProtectionOverviewUi?> GetM365BackupProtectionOverview(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupProtectionOverviewUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupProtectionOverview)}", orgItemId, cancellationToken, timeout);
	}

	/// <summary>
	/// Posts to a different action from GetM365BackupProtectionOverview even though both return
	/// M365BackupProtectionOverviewUi; on this side the action name in the route is the only thing
	/// that tells them apart.
	/// </summary>
	public async Task<M365BackupProtectionOverviewUi?> GetM365BackupProtectionOverviewWithUnits(int orgItemId)
	{
		return await Post<M365BackupProtectionOverviewUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupProtectionOverviewWithUnits)}", orgItemId);
	}

	/// <summary>
	/// Token-aware form of the with-units overview; the route and bare id body match the overload
	/// above.
	/// </summary>
	public async Task<M365BackupProtectionOverviewUi?> GetM365BackupProtectionOverviewWithUnits(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupProtectionOverviewUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupProtectionOverviewWithUnits)}", orgItemId, cancellationToken, timeout);
	}

	/// <summary>
	/// workloadName and policyId are sent as strings without validation here, and null values are
	/// still placed in the body, so how they are written and handled depends on Post and the
	/// controller.
	/// </summary>
	public async Task<M365BackupProtectionUnitListUi?> GetM365BackupProtectionUnits(int orgItemId, string workloadName, string policyId)
	{
		return await Post<M365BackupProtectionUnitListUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupProtectionUnits)}", new
		{
			OrgItemId = orgItemId,
			WorkloadName = workloadName,
			PolicyId = policyId
		});
	}

	/// <summary>
	/// Same three-field body as above, with cancellation and timeout forwarded.
	/// </summary>
	public async Task<M365BackupProtectionUnitListUi?> GetM365BackupProtectionUnits(int orgItemId, string workloadName, string policyId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupProtectionUnitListUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupProtectionUnits)}", new
		{
			OrgItemId = orgItemId,
			WorkloadName = workloadName,
			PolicyId = policyId
		}, cancellationToken, timeout);
	}

	/// <summary>
	/// The whole protectionUnitIds array goes out in one request, and an empty or null array is
	/// forwarded unchanged. preference is passed through as an opaque string that this proxy never
	/// inspects.
	/// </summary>
	public async Task<M365BackupRestorePointSearchUi?> SearchM365BackupRestorePoints(int orgItemId, string[] protectionUnitIds, DateTime startDateTime, DateTime endDateTime, string preference)
	{
		return await Post<M365BackupRestorePointSearchUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.SearchM365BackupRestorePoints)}", new
		{
			OrgItemId = orgItemId,
			ProtectionUnitIds = protectionUnitIds,
			StartDateTime = startDateTime,
			EndDateTime = endDateTime,
			Preference = preference
		});
	}

	/// <summary>
	/// Token-aware search; the five body fields are rebuilt here and must stay in step with the
	/// overload above.
	/// </summary>
	public async Task<M365BackupRestorePointSearchUi?> SearchM365BackupRestorePoints(int orgItemId, string[] protectionUnitIds, DateTime startDateTime, DateTime endDateTime, string preference, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupRestorePointSearchUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.SearchM365BackupRestorePoints)}", new
		{
			OrgItemId = orgItemId,
			ProtectionUnitIds = protectionUnitIds,
			StartDateTime = startDateTime,
			EndDateTime = endDateTime,
			Preference = preference
		}, cancellationToken, timeout);
	}

	/// <summary>
	/// Starts one restore across several restore points at once. The activate flag and
	/// destinationType are forwarded exactly as passed, so any choice about them is made by the
	/// caller.
	/// </summary>
	public async Task<M365BackupRestoreSessionUi?> StartM365BackupRestore(int orgItemId, string workloadName, string[] restorePointIds, string destinationType, bool activate)
	{
		return await Post<M365BackupRestoreSessionUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.StartM365BackupRestore)}", new
		{
			OrgItemId = orgItemId,
			WorkloadName = workloadName,
			RestorePointIds = restorePointIds,
			DestinationType = destinationType,
			Activate = activate
		});
	}

	/// <summary>
	/// The token and timeout ride along with the same five-field body as the overload above.
	/// </summary>
	public async Task<M365BackupRestoreSessionUi?> StartM365BackupRestore(int orgItemId, string workloadName, string[] restorePointIds, string destinationType, bool activate, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupRestoreSessionUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.StartM365BackupRestore)}", new
		{
			OrgItemId = orgItemId,
			WorkloadName = workloadName,
			RestorePointIds = restorePointIds,
			DestinationType = destinationType,
			Activate = activate
		}, cancellationToken, timeout);
	}

	/// <summary>
	/// Unlike StartM365BackupRestore, this takes a single restorePointId plus a searchResponseId
	/// instead of an array, and both go into the body as separate fields. It returns the same
	/// session type as StartM365BackupRestore, so the caller reads either kind of restore start in
	/// the same way.
	/// </summary>
	public async Task<M365BackupRestoreSessionUi?> StartM365BackupGranularRestore(int orgItemId, string workloadName, string restorePointId, string searchResponseId, string destinationType, bool activate)
	{
		return await Post<M365BackupRestoreSessionUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.StartM365BackupGranularRestore)}", new
		{
			OrgItemId = orgItemId,
			WorkloadName = workloadName,
			RestorePointId = restorePointId,
			SearchResponseId = searchResponseId,
			DestinationType = destinationType,
			Activate = activate
		});
	}

	/// <summary>
	/// Granular restore with cancellation and timeout; the six body fields mirror the overload
	/// above.
	/// </summary>
	public async Task<M365BackupRestoreSessionUi?> StartM365BackupGranularRestore(int orgItemId, string workloadName, string restorePointId, string searchResponseId, string destinationType, bool activate, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupRestoreSessionUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.StartM365BackupGranularRestore)}", new
		{
			OrgItemId = orgItemId,
			WorkloadName = workloadName,
			RestorePointId = restorePointId,
			SearchResponseId = searchResponseId,
			DestinationType = destinationType,
			Activate = activate
		}, cancellationToken, timeout);
	}

	/// <summary>
	/// The session id travels in the body rather than the route, so every session lookup posts to
	/// the same fixed URL and only the body tells them apart.
	/// </summary>
	public async Task<M365BackupRestoreSessionUi?> GetM365BackupRestoreSession(int orgItemId, string workloadName, string restoreSessionId)
	{
		return await Post<M365BackupRestoreSessionUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupRestoreSession)}", new
		{
			OrgItemId = orgItemId,
			WorkloadName = workloadName,
			RestoreSessionId = restoreSessionId
		});
	}

	/// <summary>
	/// Token-aware session lookup; the body is the same three fields as above.
	/// </summary>
	public async Task<M365BackupRestoreSessionUi?> GetM365BackupRestoreSession(int orgItemId, string workloadName, string restoreSessionId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupRestoreSessionUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupRestoreSession)}", new
		{
			OrgItemId = orgItemId,
			WorkloadName = workloadName,
			RestoreSessionId = restoreSessionId
		}, cancellationToken, timeout);
	}

	/// <summary>
	/// Only the bare id is sent, so no paging, filter or workload value goes from this side; the
	/// result is the whole list type the controller returns.
	/// </summary>
	public async Task<M365BackupRestoreSessionListUi?> GetM365BackupRestoreSessions(int orgItemId)
	{
		return await Post<M365BackupRestoreSessionListUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupRestoreSessions)}", orgItemId);
	}

	/// <summary>
	/// The bare id again, now with the optional token and timeout.
	/// </summary>
	public async Task<M365BackupRestoreSessionListUi?> GetM365BackupRestoreSessions(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupRestoreSessionListUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupRestoreSessions)}", orgItemId, cancellationToken, timeout);
	}

	/// <summary>
	/// Sends policyId, displayName and the resourceIds array together in one request. The array
	/// goes out in the order and with the contents supplied, with duplicates or an empty array left
	/// as they are.
	/// </summary>
	public async Task<M365BackupPolicyChangeResultUi?> BulkProtectM365BackupUnits(int orgItemId, string workloadName, string policyId, string displayName, string[] resourceIds)
	{
		return await Post<M365BackupPolicyChangeResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.BulkProtectM365BackupUnits)}", new
		{
			OrgItemId = orgItemId,
			WorkloadName = workloadName,
			PolicyId = policyId,
			DisplayName = displayName,
			ResourceIds = resourceIds
		});
	}

	/// <summary>
	/// Bulk protect with cancellation and timeout; the five body fields are a copy of those above.
	/// </summary>
	public async Task<M365BackupPolicyChangeResultUi?> BulkProtectM365BackupUnits(int orgItemId, string workloadName, string policyId, string displayName, string[] resourceIds, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupPolicyChangeResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.BulkProtectM365BackupUnits)}", new
		{
			OrgItemId = orgItemId,
			WorkloadName = workloadName,
			PolicyId = policyId,
			DisplayName = displayName,
			ResourceIds = resourceIds
		}, cancellationToken, timeout);
	}

	/// <summary>
	/// The rule is chosen by ruleId and its expression is sent verbatim, so any quoting or escaping
	/// the expression needs has to be done before this call.
	/// </summary>
	public async Task<M365BackupRuleResultUi?> UpdateM365BackupInclusionRule(int orgItemId, string workloadName, string policyId, string ruleId, string expression)
	{
		return await Post<M365BackupRuleResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.UpdateM365BackupInclusionRule)}", new
		{
			OrgItemId = orgItemId,
			WorkloadName = workloadName,
			PolicyId = policyId,
			RuleId = ruleId,
			Expression = expression
		});
	}

	/// <summary>
	/// Token-aware form of the rule update; the body shape is unchanged.
	/// </summary>
	public async Task<M365BackupRuleResultUi?> UpdateM365BackupInclusionRule(int orgItemId, string workloadName, string policyId, string ruleId, string expression, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupRuleResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.UpdateM365BackupInclusionRule)}", new
		{
			OrgItemId = orgItemId,
			WorkloadName = workloadName,
			PolicyId = policyId,
			RuleId = ruleId,
			Expression = expression
		}, cancellationToken, timeout);
	}

	/// <summary>
	/// Both flags go into the body exactly as passed, and nothing in this method stops a call with
	/// confirmDeletion false or unprotectEnrolledItems true from being sent.
	/// </summary>
	public async Task<M365BackupRuleResultUi?> DeleteM365BackupInclusionRule(int orgItemId, string workloadName, string policyId, string ruleId, bool unprotectEnrolledItems, bool confirmDeletion)
	{
		return await Post<M365BackupRuleResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.DeleteM365BackupInclusionRule)}", new
		{
			OrgItemId = orgItemId,
			WorkloadName = workloadName,
			PolicyId = policyId,
			RuleId = ruleId,
			UnprotectEnrolledItems = unprotectEnrolledItems,
			ConfirmDeletion = confirmDeletion
		});
	}

	/// <summary>
	/// Rule deletion with the token and timeout forwarded; the two flags are still passed through
	/// unchecked.
	/// </summary>
	public async Task<M365BackupRuleResultUi?> DeleteM365BackupInclusionRule(int orgItemId, string workloadName, string policyId, string ruleId, bool unprotectEnrolledItems, bool confirmDeletion, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupRuleResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.DeleteM365BackupInclusionRule)}", new
		{
			OrgItemId = orgItemId,
			WorkloadName = workloadName,
			PolicyId = policyId,
			RuleId = ruleId,
			UnprotectEnrolledItems = unprotectEnrolledItems,
			ConfirmDeletion = confirmDeletion
		}, cancellationToken, timeout);
	}

	/// <summary>
	/// Returns M365BackupPolicyChangeResultUi, the same type as create, delete, activate,
	/// deactivate and bulk protect, so a rename result is read the same way as theirs.
	/// </summary>
	public async Task<M365BackupPolicyChangeResultUi?> RenameM365BackupPolicy(int orgItemId, string workloadName, string policyId, string displayName)
	{
		return await Post<M365BackupPolicyChangeResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.RenameM365BackupPolicy)}", new
		{
			OrgItemId = orgItemId,
			WorkloadName = workloadName,
			PolicyId = policyId,
			DisplayName = displayName
		});
	}

	/// <summary>
	/// Rename with cancellation and timeout; the four body fields match the overload above.
	/// </summary>
	public async Task<M365BackupPolicyChangeResultUi?> RenameM365BackupPolicy(int orgItemId, string workloadName, string policyId, string displayName, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupPolicyChangeResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.RenameM365BackupPolicy)}", new
		{
			OrgItemId = orgItemId,
			WorkloadName = workloadName,
			PolicyId = policyId,
			DisplayName = displayName
		}, cancellationToken, timeout);
	}

	/// <summary>
	/// Carries a confirmDeletion flag like the rule delete but no unprotect flag, and the flag is
	/// forwarded without being checked here.
	/// </summary>
	public async Task<M365BackupPolicyChangeResultUi?> DeleteM365BackupPolicy(int orgItemId, string workloadName, string policyId, bool confirmDeletion)
	{
		return await Post<M365BackupPolicyChangeResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.DeleteM365BackupPolicy)}", new
		{
			OrgItemId = orgItemId,
			WorkloadName = workloadName,
			PolicyId = policyId,
			ConfirmDeletion = confirmDeletion
		});
	}

	/// <summary>
	/// The token-aware policy delete sends the same four fields.
	/// </summary>
	public async Task<M365BackupPolicyChangeResultUi?> DeleteM365BackupPolicy(int orgItemId, string workloadName, string policyId, bool confirmDeletion, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupPolicyChangeResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.DeleteM365BackupPolicy)}", new
		{
			OrgItemId = orgItemId,
			WorkloadName = workloadName,
			PolicyId = policyId,
			ConfirmDeletion = confirmDeletion
		}, cancellationToken, timeout);
	}

	/// <summary>
	/// Sends the same three-field body as ActivateM365BackupPolicy; only the action name in the
	/// route differs, so swapping the nameof target would switch the operation.
	/// </summary>
	public async Task<M365BackupPolicyChangeResultUi?> DeactivateM365BackupPolicy(int orgItemId, string workloadName, string policyId)
	{
		return await Post<M365BackupPolicyChangeResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.DeactivateM365BackupPolicy)}", new
		{
			OrgItemId = orgItemId,
			WorkloadName = workloadName,
			PolicyId = policyId
		});
	}

	/// <summary>
	/// Deactivation with the optional token and timeout.
	/// </summary>
	public async Task<M365BackupPolicyChangeResultUi?> DeactivateM365BackupPolicy(int orgItemId, string workloadName, string policyId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupPolicyChangeResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.DeactivateM365BackupPolicy)}", new
		{
			OrgItemId = orgItemId,
			WorkloadName = workloadName,
			PolicyId = policyId
		}, cancellationToken, timeout);
	}

	/// <summary>
	/// The return type is declared without the nullable marker, unlike most calls here. Post is
	/// therefore given the non-nullable array type, and callers get no compiler null warning on the
	/// result.
	/// </summary>
	public async Task<M365BackupAzureSubscriptionUi[]> GetM365BackupAzureSubscriptions(int orgItemId)
	{
		return await Post<M365BackupAzureSubscriptionUi[]>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupAzureSubscriptions)}", orgItemId);
	}

	/// <summary>
	/// The subscription list again, with the token and timeout forwarded to Post.
	/// </summary>
	public async Task<M365BackupAzureSubscriptionUi[]> GetM365BackupAzureSubscriptions(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupAzureSubscriptionUi[]>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupAzureSubscriptions)}", orgItemId, cancellationToken, timeout);
	}

	/// <summary>
	/// The subscription, user, site and group lists all send the bare id body and declare
	/// non-nullable arrays; they differ only in the action name and the element type.
	/// </summary>
	public async Task<M365BackupDirectoryUserUi[]> GetM365BackupDirectoryUsers(int orgItemId)
	{
		return await Post<M365BackupDirectoryUserUi[]>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupDirectoryUsers)}", orgItemId);
	}

	/// <summary>
	/// Directory users with cancellation and timeout.
	/// </summary>
	public async Task<M365BackupDirectoryUserUi[]> GetM365BackupDirectoryUsers(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupDirectoryUserUi[]>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupDirectoryUsers)}", orgItemId, cancellationToken, timeout);
	}

	/// <summary>
	/// Same pattern as the other directory lists, with the site element type.
	/// </summary>
	public async Task<M365BackupSiteUi[]> GetM365BackupSites(int orgItemId)
	{
		return await Post<M365BackupSiteUi[]>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupSites)}", orgItemId);
	}

	/// <summary>
	/// Sites with the token and timeout passed through.
	/// </summary>
	public async Task<M365BackupSiteUi[]> GetM365BackupSites(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupSiteUi[]>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupSites)}", orgItemId, cancellationToken, timeout);
	}

	/// <summary>
	/// Group listing; the bare id body and non-nullable array follow the other three lists.
	/// </summary>
	public async Task<M365BackupDirectoryGroupUi[]> GetM365BackupDirectoryGroups(int orgItemId)
	{
		return await Post<M365BackupDirectoryGroupUi[]>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupDirectoryGroups)}", orgItemId);
	}

	/// <summary>
	/// Groups with cancellation and timeout forwarded.
	/// </summary>
	public async Task<M365BackupDirectoryGroupUi[]> GetM365BackupDirectoryGroups(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupDirectoryGroupUi[]>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupDirectoryGroups)}", orgItemId, cancellationToken, timeout);
	}

	/// <summary>
	/// The email goes into the body without any format check. The string result is returned exactly
	/// as Post gives it, and the proxy does not parse it or check that it is a URL.
	/// </summary>
	public async Task<string> GetM365BackupNotifyOAuthStartUrl(int orgItemId, string email)
	{
		return await Post<string>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupNotifyOAuthStartUrl)}", new
		{
			OrgItemId = orgItemId,
			Email = email
		});
	}

	/// <summary>
	/// Token-aware form of the notification start URL; the same two fields are sent.
	/// </summary>
	public async Task<string> GetM365BackupNotifyOAuthStartUrl(int orgItemId, string email, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<string>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupNotifyOAuthStartUrl)}", new
		{
			OrgItemId = orgItemId,
			Email = email
		}, cancellationToken, timeout);
	}

	/// <summary>
	/// The parameter order is sessionKey first, whereas most methods here start with orgItemId. The
	/// body's property names, not their order, say which value is which, so swapping the arguments
	/// at a call site would silently mislabel them.
	/// </summary>
	public async Task<M365BackupNotificationEnrolmentUi?> FinishM365BackupNotificationEnrolment(string sessionKey, int orgItemId)
	{
		return await Post<M365BackupNotificationEnrolmentUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.FinishM365BackupNotificationEnrolment)}", new
		{
			SessionKey = sessionKey,
			OrgItemId = orgItemId
		});
	}

	/// <summary>
	/// Finishing the enrolment with cancellation and timeout; the same two named fields are sent.
	/// </summary>
	public async Task<M365BackupNotificationEnrolmentUi?> FinishM365BackupNotificationEnrolment(string sessionKey, int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupNotificationEnrolmentUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.FinishM365BackupNotificationEnrolment)}", new
		{
			SessionKey = sessionKey,
			OrgItemId = orgItemId
		}, cancellationToken, timeout);
	}
	/// <summary>
	/// The body is the bare id, and the nullable result type follows the other single-object calls.
	/// </summary>
	public async Task<M365BackupPreflightResultUi?> CheckM365BackupPreflight(int orgItemId)
	{
		return await Post<M365BackupPreflightResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.CheckM365BackupPreflight)}", orgItemId);
	}

	/// <summary>
	/// The preflight check with the token and timeout forwarded.
	/// </summary>
	public async Task<M365BackupPreflightResultUi?> CheckM365BackupPreflight(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupPreflightResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.CheckM365BackupPreflight)}", orgItemId, cancellationToken, timeout);
	}

	/// <summary>
	/// Shares the bare id body with ResumeM365BackupTakeover but returns
	/// M365BackupTakeoverProgressUi rather than M365BackupTakeoverResultUi, so the two results
	/// cannot be used in place of each other by callers.
	/// </summary>
	public async Task<M365BackupTakeoverProgressUi?> GetM365BackupTakeoverProgress(int orgItemId)
	{
		return await Post<M365BackupTakeoverProgressUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupTakeoverProgress)}", orgItemId);
	}

	/// <summary>
	/// Takeover progress with cancellation and timeout.
	/// </summary>
	public async Task<M365BackupTakeoverProgressUi?> GetM365BackupTakeoverProgress(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupTakeoverProgressUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupTakeoverProgress)}", orgItemId, cancellationToken, timeout);
	}

	/// <summary>
	/// Resume sends only the id; any other detail of the takeover is left for the controller to
	/// work out.
	/// </summary>
	public async Task<M365BackupTakeoverResultUi?> ResumeM365BackupTakeover(int orgItemId)
	{
		return await Post<M365BackupTakeoverResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.ResumeM365BackupTakeover)}", orgItemId);
	}

	/// <summary>
	/// Token-aware resume, with the same bare id body.
	/// </summary>
	public async Task<M365BackupTakeoverResultUi?> ResumeM365BackupTakeover(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupTakeoverResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.ResumeM365BackupTakeover)}", orgItemId, cancellationToken, timeout);
	}

	/// <summary>
	/// Returns M365BackupBillingPolicyResultUi, the same type as ProvisionM365BackupBillingPolicy,
	/// so a listing and a provisioning result are read with the same model.
	/// </summary>
	public async Task<M365BackupBillingPolicyResultUi?> GetM365BackupBillingPolicies(int orgItemId)
	{
		return await Post<M365BackupBillingPolicyResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupBillingPolicies)}", orgItemId);
	}

	/// <summary>
	/// Billing policy lookup with the token and timeout forwarded.
	/// </summary>
	public async Task<M365BackupBillingPolicyResultUi?> GetM365BackupBillingPolicies(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupBillingPolicyResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupBillingPolicies)}", orgItemId, cancellationToken, timeout);
	}

	/// <summary>
	/// subscriptionId, resourceGroup and region are free strings. Nothing here checks them against
	/// the list that GetM365BackupAzureSubscriptions returns, so the proxy itself never rejects a
	/// mismatched value.
	/// </summary>
	public async Task<M365BackupBillingPolicyResultUi?> ProvisionM365BackupBillingPolicy(int orgItemId, string subscriptionId, string resourceGroup, string region)
	{
		return await Post<M365BackupBillingPolicyResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.ProvisionM365BackupBillingPolicy)}", new
		{
			OrgItemId = orgItemId,
			SubscriptionId = subscriptionId,
			ResourceGroup = resourceGroup,
			Region = region
		});
	}

	/// <summary>
	/// Provisioning with cancellation and timeout; the four body fields are copied from above.
	/// </summary>
	public async Task<M365BackupBillingPolicyResultUi?> ProvisionM365BackupBillingPolicy(int orgItemId, string subscriptionId, string resourceGroup, string region, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupBillingPolicyResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.ProvisionM365BackupBillingPolicy)}", new
		{
			OrgItemId = orgItemId,
			SubscriptionId = subscriptionId,
			ResourceGroup = resourceGroup,
			Region = region
		}, cancellationToken, timeout);
	}

	/// <summary>
	/// EnableM365BackupBillingService and ReactivateM365BackupPolicies both take a bare id body and
	/// return M365BackupOnboardingResultUi, telling the two apart only by action name.
	/// </summary>
	public async Task<M365BackupOnboardingResultUi?> EnableM365BackupBillingService(int orgItemId)
	{
		return await Post<M365BackupOnboardingResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.EnableM365BackupBillingService)}", orgItemId);
	}

	/// <summary>
	/// Enabling billing with the optional token and timeout.
	/// </summary>
	public async Task<M365BackupOnboardingResultUi?> EnableM365BackupBillingService(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupOnboardingResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.EnableM365BackupBillingService)}", orgItemId, cancellationToken, timeout);
	}

	/// <summary>
	/// Reactivation covers the whole organization item from this side, since no workload or policy
	/// id is sent.
	/// </summary>
	public async Task<M365BackupOnboardingResultUi?> ReactivateM365BackupPolicies(int orgItemId)
	{
		return await Post<M365BackupOnboardingResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.ReactivateM365BackupPolicies)}", orgItemId);
	}

	/// <summary>
	/// Reactivation with cancellation and timeout passed to Post.
	/// </summary>
	public async Task<M365BackupOnboardingResultUi?> ReactivateM365BackupPolicies(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupOnboardingResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.ReactivateM365BackupPolicies)}", orgItemId, cancellationToken, timeout);
	}

	/// <summary>
	/// The three-field body mirrors DeactivateM365BackupPolicy; workloadName and policyId are not
	/// validated before sending.
	/// </summary>
	public async Task<M365BackupPolicyChangeResultUi?> ActivateM365BackupPolicy(int orgItemId, string workloadName, string policyId)
	{
		return await Post<M365BackupPolicyChangeResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.ActivateM365BackupPolicy)}", new
		{
			OrgItemId = orgItemId,
			WorkloadName = workloadName,
			PolicyId = policyId
		});
	}

	/// <summary>
	/// Activation with the token and timeout forwarded.
	/// </summary>
	public async Task<M365BackupPolicyChangeResultUi?> ActivateM365BackupPolicy(int orgItemId, string workloadName, string policyId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupPolicyChangeResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.ActivateM365BackupPolicy)}", new
		{
			OrgItemId = orgItemId,
			WorkloadName = workloadName,
			PolicyId = policyId
		}, cancellationToken, timeout);
	}

	/// <summary>
	/// No policyId is sent, since the policy does not exist yet; the body carries only the
	/// workload, the display name and the initial resourceIds.
	/// </summary>
	public async Task<M365BackupPolicyChangeResultUi?> CreateM365BackupPolicy(int orgItemId, string workloadName, string displayName, string[] resourceIds)
	{
		return await Post<M365BackupPolicyChangeResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.CreateM365BackupPolicy)}", new
		{
			OrgItemId = orgItemId,
			WorkloadName = workloadName,
			DisplayName = displayName,
			ResourceIds = resourceIds
		});
	}

	/// <summary>
	/// Creation with cancellation and timeout; the four fields match the overload above.
	/// </summary>
	public async Task<M365BackupPolicyChangeResultUi?> CreateM365BackupPolicy(int orgItemId, string workloadName, string displayName, string[] resourceIds, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupPolicyChangeResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.CreateM365BackupPolicy)}", new
		{
			OrgItemId = orgItemId,
			WorkloadName = workloadName,
			DisplayName = displayName,
			ResourceIds = resourceIds
		}, cancellationToken, timeout);
	}

	/// <summary>
	/// Both arrays travel in one body, so additions and removals reach the controller in a single
	/// request. Neither array is checked here for being empty, null or overlapping.
	/// </summary>
	public async Task<M365BackupPolicyChangeResultUi?> UpdateM365BackupPolicyUnits(int orgItemId, string workloadName, string policyId, string[] addResourceIds, string[] removeUnitIds)
	{
		return await Post<M365BackupPolicyChangeResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.UpdateM365BackupPolicyUnits)}", new
		{
			OrgItemId = orgItemId,
			WorkloadName = workloadName,
			PolicyId = policyId,
			AddResourceIds = addResourceIds,
			RemoveUnitIds = removeUnitIds
		});
	}

	/// <summary>
	/// The unit update with the token and timeout; both arrays are forwarded as supplied.
	/// </summary>
	public async Task<M365BackupPolicyChangeResultUi?> UpdateM365BackupPolicyUnits(int orgItemId, string workloadName, string policyId, string[] addResourceIds, string[] removeUnitIds, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupPolicyChangeResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.UpdateM365BackupPolicyUnits)}", new
		{
			OrgItemId = orgItemId,
			WorkloadName = workloadName,
			PolicyId = policyId,
			AddResourceIds = addResourceIds,
			RemoveUnitIds = removeUnitIds
		}, cancellationToken, timeout);
	}

	/// <summary>
	/// The status comes back as the same M365BackupPolicyChangeResultUi as the policy-change calls
	/// and is keyed by jobId together with the workload and policy.
	/// </summary>
	public async Task<M365BackupPolicyChangeResultUi?> GetM365BackupBulkJobStatus(int orgItemId, string workloadName, string policyId, string jobId)
	{
		return await Post<M365BackupPolicyChangeResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupBulkJobStatus)}", new
		{
			OrgItemId = orgItemId,
			WorkloadName = workloadName,
			PolicyId = policyId,
			JobId = jobId
		});
	}

	/// <summary>
	/// Job status with cancellation and timeout forwarded.
	/// </summary>
	public async Task<M365BackupPolicyChangeResultUi?> GetM365BackupBulkJobStatus(int orgItemId, string workloadName, string policyId, string jobId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupPolicyChangeResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupBulkJobStatus)}", new
		{
			OrgItemId = orgItemId,
			WorkloadName = workloadName,
			PolicyId = policyId,
			JobId = jobId
		}, cancellationToken, timeout);
	}

	/// <summary>
	/// Rule creation sends no ruleId, while UpdateM365BackupInclusionRule requires one; apart from
	/// that field the two bodies have the same shape.
	/// </summary>
	public async Task<M365BackupRuleResultUi?> CreateM365BackupInclusionRule(int orgItemId, string workloadName, string policyId, string expression)
	{
		return await Post<M365BackupRuleResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.CreateM365BackupInclusionRule)}", new
		{
			OrgItemId = orgItemId,
			WorkloadName = workloadName,
			PolicyId = policyId,
			Expression = expression
		});
	}

	/// <summary>
	/// Token-aware rule creation; the four fields are unchanged.
	/// </summary>
	public async Task<M365BackupRuleResultUi?> CreateM365BackupInclusionRule(int orgItemId, string workloadName, string policyId, string expression, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupRuleResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.CreateM365BackupInclusionRule)}", new
		{
			OrgItemId = orgItemId,
			WorkloadName = workloadName,
			PolicyId = policyId,
			Expression = expression
		}, cancellationToken, timeout);
	}

	/// <summary>
	/// Browse takes one protectionUnitId and a queryExpression, while SearchM365BackupRestorePoints
	/// takes an array and a preference. Both still return M365BackupRestorePointSearchUi, so their
	/// results are read with the same model.
	/// </summary>
	public async Task<M365BackupRestorePointSearchUi?> BrowseM365BackupRestorePoints(int orgItemId, string protectionUnitId, DateTime startDateTime, DateTime endDateTime, string queryExpression)
	{
		return await Post<M365BackupRestorePointSearchUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.BrowseM365BackupRestorePoints)}", new
		{
			OrgItemId = orgItemId,
			ProtectionUnitId = protectionUnitId,
			StartDateTime = startDateTime,
			EndDateTime = endDateTime,
			QueryExpression = queryExpression
		});
	}

	/// <summary>
	/// Browsing with cancellation and timeout; the dates and query are forwarded without checks.
	/// </summary>
	public async Task<M365BackupRestorePointSearchUi?> BrowseM365BackupRestorePoints(int orgItemId, string protectionUnitId, DateTime startDateTime, DateTime endDateTime, string queryExpression, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupRestorePointSearchUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.BrowseM365BackupRestorePoints)}", new
		{
			OrgItemId = orgItemId,
			ProtectionUnitId = protectionUnitId,
			StartDateTime = startDateTime,
			EndDateTime = endDateTime,
			QueryExpression = queryExpression
		}, cancellationToken, timeout);
	}

	/// <summary>
	/// confirmTakeover is sent in the body next to the id, and the returned string is passed back
	/// untouched.
	/// </summary>
	public async Task<string> GetM365BackupOAuthStartUrl(int orgItemId, bool confirmTakeover)
	{
		return await Post<string>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupOAuthStartUrl)}", new
		{
			OrgItemId = orgItemId,
			ConfirmTakeover = confirmTakeover
		});
	}

	/// <summary>
	/// Start URL with the token and timeout passed through.
	/// </summary>
	public async Task<string> GetM365BackupOAuthStartUrl(int orgItemId, bool confirmTakeover, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<string>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupOAuthStartUrl)}", new
		{
			OrgItemId = orgItemId,
			ConfirmTakeover = confirmTakeover
		}, cancellationToken, timeout);
	}

	/// <summary>
	/// Sends sessionKey, orgItemId and confirmTakeover, the same three-field shape that
	/// FinishM365BackupGuidedTakeover uses. The two calls differ only in action name and in return
	/// type.
	/// </summary>
	public async Task<M365BackupServiceAppStatusUi?> FinishM365BackupServiceAppRegistration(string sessionKey, int orgItemId, bool confirmTakeover)
	{
		return await Post<M365BackupServiceAppStatusUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.FinishM365BackupServiceAppRegistration)}", new
		{
			SessionKey = sessionKey,
			OrgItemId = orgItemId,
			ConfirmTakeover = confirmTakeover
		});
	}

	/// <summary>
	/// Registration finish with cancellation and timeout.
	/// </summary>
	public async Task<M365BackupServiceAppStatusUi?> FinishM365BackupServiceAppRegistration(string sessionKey, int orgItemId, bool confirmTakeover, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupServiceAppStatusUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.FinishM365BackupServiceAppRegistration)}", new
		{
			SessionKey = sessionKey,
			OrgItemId = orgItemId,
			ConfirmTakeover = confirmTakeover
		}, cancellationToken, timeout);
	}

	/// <summary>
	/// Returns M365BackupTakeoverResultUi, the same type as ResumeM365BackupTakeover, whereas the
	/// registration finish above returns a service app status.
	/// </summary>
	public async Task<M365BackupTakeoverResultUi?> FinishM365BackupGuidedTakeover(string sessionKey, int orgItemId, bool confirmTakeover)
	{
		return await Post<M365BackupTakeoverResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.FinishM365BackupGuidedTakeover)}", new
		{
			SessionKey = sessionKey,
			OrgItemId = orgItemId,
			ConfirmTakeover = confirmTakeover
		});
	}

	/// <summary>
	/// Guided takeover finish with the token and timeout forwarded.
	/// </summary>
	public async Task<M365BackupTakeoverResultUi?> FinishM365BackupGuidedTakeover(string sessionKey, int orgItemId, bool confirmTakeover, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupTakeoverResultUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.FinishM365BackupGuidedTakeover)}", new
		{
			SessionKey = sessionKey,
			OrgItemId = orgItemId,
			ConfirmTakeover = confirmTakeover
		}, cancellationToken, timeout);
	}

	/// <summary>
	/// The body is only the bare id, and like the other start-URL calls the string result is not
	/// checked.
	/// </summary>
	public async Task<string> GetM365BackupCancelTakeoverOAuthStartUrl(int orgItemId)
	{
		return await Post<string>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupCancelTakeoverOAuthStartUrl)}", orgItemId);
	}

	/// <summary>
	/// Cancel-takeover start URL with cancellation and timeout.
	/// </summary>
	public async Task<string> GetM365BackupCancelTakeoverOAuthStartUrl(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<string>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.GetM365BackupCancelTakeoverOAuthStartUrl)}", orgItemId, cancellationToken, timeout);
	}

	/// <summary>
	/// Names the service app by serviceAppId next to the session key. The return type is the same
	/// status model that GetM365BackupServiceAppStatus returns.
	/// </summary>
	public async Task<M365BackupServiceAppStatusUi?> FinishM365BackupServiceAppTakeoverCancellation(string sessionKey, int orgItemId, string serviceAppId)
	{
		return await Post<M365BackupServiceAppStatusUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.FinishM365BackupServiceAppTakeoverCancellation)}", new
		{
			SessionKey = sessionKey,
			OrgItemId = orgItemId,
			ServiceAppId = serviceAppId
		});
	}

	/// <summary>
	/// Cancellation finish with the token and timeout; the three fields match the overload above.
	/// </summary>
	public async Task<M365BackupServiceAppStatusUi?> FinishM365BackupServiceAppTakeoverCancellation(string sessionKey, int orgItemId, string serviceAppId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupServiceAppStatusUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.FinishM365BackupServiceAppTakeoverCancellation)}", new
		{
			SessionKey = sessionKey,
			OrgItemId = orgItemId,
			ServiceAppId = serviceAppId
		}, cancellationToken, timeout);
	}
	/// <summary>
	/// confirmRemoval is forwarded unchanged, so a false value is still sent. Removal returns the
	/// same status type as registration and takeover cancellation.
	/// </summary>
	public async Task<M365BackupServiceAppStatusUi?> RemoveM365BackupServiceApp(int orgItemId, string serviceAppId, bool confirmRemoval)
	{
		return await Post<M365BackupServiceAppStatusUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.RemoveM365BackupServiceApp)}", new
		{
			OrgItemId = orgItemId,
			ServiceAppId = serviceAppId,
			ConfirmRemoval = confirmRemoval
		});
	}

	/// <summary>
	/// Removal with cancellation and timeout passed to Post; the body repeats the three fields
	/// above.
	/// </summary>
	public async Task<M365BackupServiceAppStatusUi?> RemoveM365BackupServiceApp(int orgItemId, string serviceAppId, bool confirmRemoval, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<M365BackupServiceAppStatusUi?>($"{ControllerPath}/{nameof(IMicrosoft365BackupController.RemoveM365BackupServiceApp)}", new
		{
			OrgItemId = orgItemId,
			ServiceAppId = serviceAppId,
			ConfirmRemoval = confirmRemoval
		}, cancellationToken, timeout);
	}
}
