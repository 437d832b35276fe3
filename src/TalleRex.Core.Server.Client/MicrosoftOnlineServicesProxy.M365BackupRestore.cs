/*
 * Exposes Microsoft 365 backup and restore operations on the client proxy by forwarding each call
 * as a POST to a matching MicrosoftOnlineServices route. Every operation comes as a pair, a
 * blocking method and an async Task method, that build the same request. The route string goes
 * through EnviromentHelper.GetUri, the arguments are packed into a request object, and the base
 * ServiceProxy's SendPostRequestAsync sends it with true as its third argument and a default
 * CancellationToken. Each method then checks IsSuccess, throws the exception from GetException on
 * failure, and otherwise returns the Data payload. The methods keep no state of their own beyond
 * what they inherit, and none of them calls another, so this class imposes no call order.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.Base;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;

namespace TalleRex.Core.Server.Client;

public partial class MicrosoftOnlineServicesProxy : TalleRex.Base.BaseProxy.Base.ServiceProxy
{
	/// <summary>
	/// Blocking variant. The request is built inside a lambda handed to AsyncHelpers.RunSync, which
	/// returns the ApiResponse itself rather than a Task. Both booleans, including confirmDeletion,
	/// are forwarded unchanged. Nothing here rejects a false confirmation or empty identifiers, so
	/// whether such values stop the deletion is not decided in this method.
	/// </summary>
	public M365BackupRuleResult DeleteM365BackupInclusionRule(OrganizationO365Settings o365Settings, string workloadName, string policyId, string ruleId, bool unprotectEnrolledItems, bool confirmDeletion)
	{
		// The member names of this anonymous object set the shape of the request. They must stay
		// identical to those in the async twin below, or the two variants will send different
		// bodies to the same route.
		ApiResponse<M365BackupRuleResult> apiResponse = AsyncHelpers.RunSync<ApiResponse<M365BackupRuleResult>>(() => this.SendPostRequestAsync<M365BackupRuleResult, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteM365BackupInclusionRule"), (object)new
		{
			o365Settings = o365Settings,
			workloadName = workloadName,
			policyId = policyId,
			ruleId = ruleId,
			unprotectEnrolledItems = unprotectEnrolledItems,
			confirmDeletion = confirmDeletion
		}, true, new CancellationToken()));
		// On failure the exception from GetException is thrown and Data is never read. On success
		// Data is returned without a null check, so the caller receives whatever the response
		// carried.
		if (!apiResponse.IsSuccess)
			throw apiResponse.GetException();
		return apiResponse.Data;
	}

	/// <summary>
	/// Async twin of the method above, with the same route and the same body, awaited instead of
	/// run through RunSync. The token is a freshly constructed default CancellationToken, which can
	/// never be cancelled, so a caller has no way to abort the request through this method.
	/// </summary>
	public async Task<M365BackupRuleResult> DeleteM365BackupInclusionRuleAsync(OrganizationO365Settings o365Settings, string workloadName, string policyId, string ruleId, bool unprotectEnrolledItems, bool confirmDeletion)
	{
		ApiResponse<M365BackupRuleResult> apiResponse = await this.SendPostRequestAsync<M365BackupRuleResult, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteM365BackupInclusionRule"), (object)new
		{
			o365Settings = o365Settings,
			workloadName = workloadName,
			policyId = policyId,
			ruleId = ruleId,
			unprotectEnrolledItems = unprotectEnrolledItems,
			confirmDeletion = confirmDeletion
		}, true, new CancellationToken());
		if (!apiResponse.IsSuccess)
			throw apiResponse.GetException();
		return apiResponse.Data;
	}

	/// <summary>
	/// Sends the workload and policy identifiers with the new displayName. The name is not trimmed
	/// or validated here, so an empty or null string is posted exactly as given.
	/// </summary>
	public M365BackupPolicyChangeResult RenameM365BackupPolicy(OrganizationO365Settings o365Settings, string workloadName, string policyId, string displayName)
	{
		ApiResponse<M365BackupPolicyChangeResult> apiResponse = AsyncHelpers.RunSync<ApiResponse<M365BackupPolicyChangeResult>>(() => this.SendPostRequestAsync<M365BackupPolicyChangeResult, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/RenameM365BackupPolicy"), (object)new
		{
			o365Settings = o365Settings,
			workloadName = workloadName,
			policyId = policyId,
			displayName = displayName
		}, true, new CancellationToken()));
		if (!apiResponse.IsSuccess)
			throw apiResponse.GetException();
		return apiResponse.Data;
	}

	/// <summary>
	/// Mirrors RenameM365BackupPolicy. When editing either method, keep the route string and the
	/// body members of both in step.
	/// </summary>
	public async Task<M365BackupPolicyChangeResult> RenameM365BackupPolicyAsync(OrganizationO365Settings o365Settings, string workloadName, string policyId, string displayName)
	{
		ApiResponse<M365BackupPolicyChangeResult> apiResponse = await this.SendPostRequestAsync<M365BackupPolicyChangeResult, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/RenameM365BackupPolicy"), (object)new
		{
			o365Settings = o365Settings,
			workloadName = workloadName,
			policyId = policyId,
			displayName = displayName
		}, true, new CancellationToken());
		if (!apiResponse.IsSuccess)
			throw apiResponse.GetException();
		return apiResponse.Data;
	}

	/// <summary>
	/// Deleting a whole policy sends confirmDeletion but, unlike DeleteM365BackupInclusionRule, has
	/// no unprotectEnrolledItems flag. It returns the same M365BackupPolicyChangeResult type as
	/// rename and activate, so a change to that type affects all three operations.
	/// </summary>
	public M365BackupPolicyChangeResult DeleteM365BackupPolicy(OrganizationO365Settings o365Settings, string workloadName, string policyId, bool confirmDeletion)
	{
		ApiResponse<M365BackupPolicyChangeResult> apiResponse = AsyncHelpers.RunSync<ApiResponse<M365BackupPolicyChangeResult>>(() => this.SendPostRequestAsync<M365BackupPolicyChangeResult, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteM365BackupPolicy"), (object)new
		{
			o365Settings = o365Settings,
			workloadName = workloadName,
			policyId = policyId,
			confirmDeletion = confirmDeletion
		}, true, new CancellationToken()));
		if (!apiResponse.IsSuccess)
			throw apiResponse.GetException();
		return apiResponse.Data;
	}

	/// <summary>
	/// Async counterpart of DeleteM365BackupPolicy. It builds the same four-member body, and throws
	/// rather than returning a response whose IsSuccess is false.
	/// </summary>
	public async Task<M365BackupPolicyChangeResult> DeleteM365BackupPolicyAsync(OrganizationO365Settings o365Settings, string workloadName, string policyId, bool confirmDeletion)
	{
		ApiResponse<M365BackupPolicyChangeResult> apiResponse = await this.SendPostRequestAsync<M365BackupPolicyChangeResult, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteM365BackupPolicy"), (object)new
		{
			o365Settings = o365Settings,
			workloadName = workloadName,
			policyId = policyId,
			confirmDeletion = confirmDeletion
		}, true, new CancellationToken());
		if (!apiResponse.IsSuccess)
			throw apiResponse.GetException();
		return apiResponse.Data;
	}

	/// <summary>
	/// Granular restore names its source with a single restorePointId plus a searchResponseId.
	/// StartM365BackupRestore instead takes an array of restore point ids, though both return
	/// M365BackupRestoreSession. destinationType is a free string and activate a flag, and both are
	/// passed through untouched, with no check against a list of allowed destinations.
	/// </summary>
	public M365BackupRestoreSession StartM365BackupGranularRestore(OrganizationO365Settings o365Settings, string workloadName, string restorePointId, string searchResponseId, string destinationType, bool activate)
	{
		ApiResponse<M365BackupRestoreSession> apiResponse = AsyncHelpers.RunSync<ApiResponse<M365BackupRestoreSession>>(() => this.SendPostRequestAsync<M365BackupRestoreSession, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/StartM365BackupGranularRestore"), (object)new
		{
			o365Settings = o365Settings,
			workloadName = workloadName,
			restorePointId = restorePointId,
			searchResponseId = searchResponseId,
			destinationType = destinationType,
			activate = activate
		}, true, new CancellationToken()));
		if (!apiResponse.IsSuccess)
			throw apiResponse.GetException();
		return apiResponse.Data;
	}

	/// <summary>
	/// Async twin of StartM365BackupGranularRestore. It uses the same six body members in the same
	/// order, and its failure handling ends in the same throw.
	/// </summary>
	public async Task<M365BackupRestoreSession> StartM365BackupGranularRestoreAsync(OrganizationO365Settings o365Settings, string workloadName, string restorePointId, string searchResponseId, string destinationType, bool activate)
	{
		ApiResponse<M365BackupRestoreSession> apiResponse = await this.SendPostRequestAsync<M365BackupRestoreSession, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/StartM365BackupGranularRestore"), (object)new
		{
			o365Settings = o365Settings,
			workloadName = workloadName,
			restorePointId = restorePointId,
			searchResponseId = searchResponseId,
			destinationType = destinationType,
			activate = activate
		}, true, new CancellationToken());
		if (!apiResponse.IsSuccess)
			throw apiResponse.GetException();
		return apiResponse.Data;
	}

	/// <summary>
	/// Unlike most operations here, this one takes no workloadName or policy identifier. It posts
	/// authCode, redirectUri and email alongside the settings, each forwarded as a plain string
	/// without format checks.
	/// </summary>
	public M365BackupNotificationEnrolmentResult EnrolM365BackupNotificationRecipient(OrganizationO365Settings o365Settings, string authCode, string redirectUri, string email)
	{
		ApiResponse<M365BackupNotificationEnrolmentResult> apiResponse = AsyncHelpers.RunSync<ApiResponse<M365BackupNotificationEnrolmentResult>>(() => this.SendPostRequestAsync<M365BackupNotificationEnrolmentResult, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/EnrolM365BackupNotificationRecipient"), (object)new
		{
			o365Settings = o365Settings,
			authCode = authCode,
			redirectUri = redirectUri,
			email = email
		}, true, new CancellationToken()));
		if (!apiResponse.IsSuccess)
			throw apiResponse.GetException();
		return apiResponse.Data;
	}

	/// <summary>
	/// Async counterpart of EnrolM365BackupNotificationRecipient. It keeps the same four body
	/// members so both variants reach the enrolment route with one shape.
	/// </summary>
	public async Task<M365BackupNotificationEnrolmentResult> EnrolM365BackupNotificationRecipientAsync(OrganizationO365Settings o365Settings, string authCode, string redirectUri, string email)
	{
		ApiResponse<M365BackupNotificationEnrolmentResult> apiResponse = await this.SendPostRequestAsync<M365BackupNotificationEnrolmentResult, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/EnrolM365BackupNotificationRecipient"), (object)new
		{
			o365Settings = o365Settings,
			authCode = authCode,
			redirectUri = redirectUri,
			email = email
		}, true, new CancellationToken());
		if (!apiResponse.IsSuccess)
			throw apiResponse.GetException();
		return apiResponse.Data;
	}

	/// <summary>
	/// The only operation whose body is the settings object itself rather than an anonymous
	/// wrapper. The request therefore has the shape of OrganizationO365Settings, not an object with
	/// an o365Settings member. A null settings argument is cast and passed on without a check.
	/// </summary>
	public M365BackupPreflightResult CheckM365BackupPreflight(OrganizationO365Settings o365Settings)
	{
		ApiResponse<M365BackupPreflightResult> apiResponse = AsyncHelpers.RunSync<ApiResponse<M365BackupPreflightResult>>(() => this.SendPostRequestAsync<M365BackupPreflightResult, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CheckM365BackupPreflight"), (object)o365Settings, true, new CancellationToken()));
		if (!apiResponse.IsSuccess)
			throw apiResponse.GetException();
		return apiResponse.Data;
	}

	/// <summary>
	/// Async twin. It must also send the settings object unwrapped, because wrapping it here alone
	/// would give the two preflight variants different request shapes.
	/// </summary>
	public async Task<M365BackupPreflightResult> CheckM365BackupPreflightAsync(OrganizationO365Settings o365Settings)
	{
		ApiResponse<M365BackupPreflightResult> apiResponse = await this.SendPostRequestAsync<M365BackupPreflightResult, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CheckM365BackupPreflight"), (object)o365Settings, true, new CancellationToken());
		if (!apiResponse.IsSuccess)
			throw apiResponse.GetException();
		return apiResponse.Data;
	}

	/// <summary>
	/// Takes the same three values as GetM365BackupProtectionUnits but targets the activation
	/// route. It returns a policy change result rather than a list.
	/// </summary>
	public M365BackupPolicyChangeResult ActivateM365BackupPolicy(OrganizationO365Settings o365Settings, string workloadName, string policyId)
	{
		ApiResponse<M365BackupPolicyChangeResult> apiResponse = AsyncHelpers.RunSync<ApiResponse<M365BackupPolicyChangeResult>>(() => this.SendPostRequestAsync<M365BackupPolicyChangeResult, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/ActivateM365BackupPolicy"), (object)new
		{
			o365Settings = o365Settings,
			workloadName = workloadName,
			policyId = policyId
		}, true, new CancellationToken()));
		if (!apiResponse.IsSuccess)
			throw apiResponse.GetException();
		return apiResponse.Data;
	}

	/// <summary>
	/// Async counterpart of ActivateM365BackupPolicy. It builds the same three-member body and
	/// applies the same IsSuccess check before returning Data.
	/// </summary>
	public async Task<M365BackupPolicyChangeResult> ActivateM365BackupPolicyAsync(OrganizationO365Settings o365Settings, string workloadName, string policyId)
	{
		ApiResponse<M365BackupPolicyChangeResult> apiResponse = await this.SendPostRequestAsync<M365BackupPolicyChangeResult, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/ActivateM365BackupPolicy"), (object)new
		{
			o365Settings = o365Settings,
			workloadName = workloadName,
			policyId = policyId
		}, true, new CancellationToken());
		if (!apiResponse.IsSuccess)
			throw apiResponse.GetException();
		return apiResponse.Data;
	}

	/// <summary>
	/// Lists the protection units for one workload and policy. The returned
	/// M365BackupProtectionUnitList is handed back as received, with no filtering or paging in this
	/// method.
	/// </summary>
	public M365BackupProtectionUnitList GetM365BackupProtectionUnits(OrganizationO365Settings o365Settings, string workloadName, string policyId)
	{
		ApiResponse<M365BackupProtectionUnitList> apiResponse = AsyncHelpers.RunSync<ApiResponse<M365BackupProtectionUnitList>>(() => this.SendPostRequestAsync<M365BackupProtectionUnitList, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetM365BackupProtectionUnits"), (object)new
		{
			o365Settings = o365Settings,
			workloadName = workloadName,
			policyId = policyId
		}, true, new CancellationToken()));
		if (!apiResponse.IsSuccess)
			throw apiResponse.GetException();
		return apiResponse.Data;
	}

	/// <summary>
	/// Async twin of GetM365BackupProtectionUnits. Like every async method in this class, it cannot
	/// be cancelled by the caller because it always passes a new default token.
	/// </summary>
	public async Task<M365BackupProtectionUnitList> GetM365BackupProtectionUnitsAsync(OrganizationO365Settings o365Settings, string workloadName, string policyId)
	{
		ApiResponse<M365BackupProtectionUnitList> apiResponse = await this.SendPostRequestAsync<M365BackupProtectionUnitList, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetM365BackupProtectionUnits"), (object)new
		{
			o365Settings = o365Settings,
			workloadName = workloadName,
			policyId = policyId
		}, true, new CancellationToken());
		if (!apiResponse.IsSuccess)
			throw apiResponse.GetException();
		return apiResponse.Data;
	}

	/// <summary>
	/// Search spans several protection units at once, so protectionUnitIds is forwarded as an
	/// array, and a null or empty array passes through unchecked. startDateTime and endDateTime go
	/// out as given, with no ordering check or time zone conversion here. A start of 2 pm and an
	/// end of 1 pm on the same day therefore reach the route unchanged, as does preference.
	/// </summary>
	public M365BackupRestorePointSearch SearchM365BackupRestorePoints(OrganizationO365Settings o365Settings, string[] protectionUnitIds, DateTime startDateTime, DateTime endDateTime, string preference)
	{
		ApiResponse<M365BackupRestorePointSearch> apiResponse = AsyncHelpers.RunSync<ApiResponse<M365BackupRestorePointSearch>>(() => this.SendPostRequestAsync<M365BackupRestorePointSearch, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/SearchM365BackupRestorePoints"), (object)new
		{
			o365Settings = o365Settings,
			protectionUnitIds = protectionUnitIds,
			startDateTime = startDateTime,
			endDateTime = endDateTime,
			preference = preference
		}, true, new CancellationToken()));
		if (!apiResponse.IsSuccess)
			throw apiResponse.GetException();
		return apiResponse.Data;
	}

	/// <summary>
	/// Async twin of SearchM365BackupRestorePoints. It sends the same five members, including the
	/// unconverted DateTime values.
	/// </summary>
	public async Task<M365BackupRestorePointSearch> SearchM365BackupRestorePointsAsync(OrganizationO365Settings o365Settings, string[] protectionUnitIds, DateTime startDateTime, DateTime endDateTime, string preference)
	{
		ApiResponse<M365BackupRestorePointSearch> apiResponse = await this.SendPostRequestAsync<M365BackupRestorePointSearch, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/SearchM365BackupRestorePoints"), (object)new
		{
			o365Settings = o365Settings,
			protectionUnitIds = protectionUnitIds,
			startDateTime = startDateTime,
			endDateTime = endDateTime,
			preference = preference
		}, true, new CancellationToken());
		if (!apiResponse.IsSuccess)
			throw apiResponse.GetException();
		return apiResponse.Data;
	}

	/// <summary>
	/// Browse narrows the lookup to a single protectionUnitId and sends a queryExpression string
	/// where search sends preference. It reuses M365BackupRestorePointSearch as its result type, so
	/// changing that type affects callers of both search and browse.
	/// </summary>
	public M365BackupRestorePointSearch BrowseM365BackupRestorePoints(OrganizationO365Settings o365Settings, string protectionUnitId, DateTime startDateTime, DateTime endDateTime, string queryExpression)
	{
		ApiResponse<M365BackupRestorePointSearch> apiResponse = AsyncHelpers.RunSync<ApiResponse<M365BackupRestorePointSearch>>(() => this.SendPostRequestAsync<M365BackupRestorePointSearch, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/BrowseM365BackupRestorePoints"), (object)new
		{
			o365Settings = o365Settings,
			protectionUnitId = protectionUnitId,
			startDateTime = startDateTime,
			endDateTime = endDateTime,
			queryExpression = queryExpression
		}, true, new CancellationToken()));
		if (!apiResponse.IsSuccess)
			throw apiResponse.GetException();
		return apiResponse.Data;
	}

	/// <summary>
	/// Async twin of BrowseM365BackupRestorePoints. The query expression is forwarded verbatim,
	/// without escaping or parsing in this class.
	/// </summary>
	public async Task<M365BackupRestorePointSearch> BrowseM365BackupRestorePointsAsync(OrganizationO365Settings o365Settings, string protectionUnitId, DateTime startDateTime, DateTime endDateTime, string queryExpression)
	{
		ApiResponse<M365BackupRestorePointSearch> apiResponse = await this.SendPostRequestAsync<M365BackupRestorePointSearch, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/BrowseM365BackupRestorePoints"), (object)new
		{
			o365Settings = o365Settings,
			protectionUnitId = protectionUnitId,
			startDateTime = startDateTime,
			endDateTime = endDateTime,
			queryExpression = queryExpression
		}, true, new CancellationToken());
		if (!apiResponse.IsSuccess)
			throw apiResponse.GetException();
		return apiResponse.Data;
	}

	/// <summary>
	/// Whole restore accepts several restorePointIds in one call. For example, an array of two ids
	/// still yields a single M365BackupRestoreSession result, as the return type shows. The array,
	/// destinationType and activate are sent as given, so a null array is not caught here.
	/// </summary>
	public M365BackupRestoreSession StartM365BackupRestore(OrganizationO365Settings o365Settings, string workloadName, string[] restorePointIds, string destinationType, bool activate)
	{
		ApiResponse<M365BackupRestoreSession> apiResponse = AsyncHelpers.RunSync<ApiResponse<M365BackupRestoreSession>>(() => this.SendPostRequestAsync<M365BackupRestoreSession, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/StartM365BackupRestore"), (object)new
		{
			o365Settings = o365Settings,
			workloadName = workloadName,
			restorePointIds = restorePointIds,
			destinationType = destinationType,
			activate = activate
		}, true, new CancellationToken()));
		if (!apiResponse.IsSuccess)
			throw apiResponse.GetException();
		return apiResponse.Data;
	}

	/// <summary>
	/// Async twin of StartM365BackupRestore and the last operation in the class. Like the rest, it
	/// surfaces failure only by throwing the exception from GetException, never by returning a
	/// failed response to the caller.
	/// </summary>
	public async Task<M365BackupRestoreSession> StartM365BackupRestoreAsync(OrganizationO365Settings o365Settings, string workloadName, string[] restorePointIds, string destinationType, bool activate)
	{
		ApiResponse<M365BackupRestoreSession> apiResponse = await this.SendPostRequestAsync<M365BackupRestoreSession, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/StartM365BackupRestore"), (object)new
		{
			o365Settings = o365Settings,
			workloadName = workloadName,
			restorePointIds = restorePointIds,
			destinationType = destinationType,
			activate = activate
		}, true, new CancellationToken());
		if (!apiResponse.IsSuccess)
			throw apiResponse.GetException();
		return apiResponse.Data;
	}
}
