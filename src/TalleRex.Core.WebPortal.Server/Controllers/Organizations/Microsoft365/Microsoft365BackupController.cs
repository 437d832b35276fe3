/*
 * Serves the portal's Microsoft 365 backup screens as authenticated POST actions. Most actions
 * forward an organization id and their arguments to Proxies.MicrosoftOnline, then convert the
 * backend result to a UI type through WebMapper. The subscription, user and group lists and the
 * history table build their UI objects here and turn a null backend result into an empty array.
 * Service-app registration, takeover, takeover cancellation and notification enrolment use two
 * steps: a start action returns an authorize URL whose state carries the organization id and an
 * action flag, and the matching finish action takes the authorization code from session by key,
 * once only, and redeems it with the same redirect URI. Notification enrolment also keeps the
 * recipient address in session between its start and finish calls, so both must run in the same
 * session.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Microsoft365;

/// <summary>
/// Every action needs an authenticated caller and accepts POST only, even the read-only ones. The
/// route template gives each method name its own path segment, so renaming a method changes its
/// URL.
/// </summary>
[Authorize]
[ApiController]
[Route("api/Organizations/Microsoft365/[controller]/[action]")]
public class Microsoft365BackupController : ControllerBaseExt, IMicrosoft365BackupController
{
	/// <summary>
	/// Both dependencies are handed to ControllerBaseExt, and the actions reach the backend only
	/// through the inherited Proxies.
	/// </summary>
	public Microsoft365BackupController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
		: base(proxies, authorizedUser)
	{
	}

	[HttpPost]
	public async Task<M365BackupServiceAppStatusUi> GetM365BackupServiceAppStatus(int orgItemId)
	{
		// Reports the organization's service-app state. The same UI status type also carries the
		// errors that the OAuth finish actions below return.
		M365BackupServiceAppStatus val = await Proxies.MicrosoftOnline.GetM365BackupServiceAppStatusAsync(orgItemId);
		M365BackupServiceAppStatus status = val;
		return WebMapper.ToM365BackupServiceAppStatusUi(status);
	}

	[HttpPost]
	public async Task<M365BackupProtectionOverviewUi> GetM365BackupProtectionOverview(int orgItemId)
	{
		M365BackupProtectionOverview val = await Proxies.MicrosoftOnline.GetM365BackupProtectionOverviewAsync(orgItemId);
		M365BackupProtectionOverview overview = val;
		return WebMapper.ToM365BackupProtectionOverviewUi(overview);
	}

	[HttpPost]
	public async Task<M365BackupProtectionOverviewUi> GetM365BackupProtectionOverviewWithUnits(int orgItemId)
	{
		// Uses the backend call that includes protection units but the same mapper as
		// GetM365BackupProtectionOverview, so both actions return the same UI type.
		M365BackupProtectionOverview val = await Proxies.MicrosoftOnline.GetM365BackupProtectionOverviewWithUnitsAsync(orgItemId);
		M365BackupProtectionOverview overview = val;
		return WebMapper.ToM365BackupProtectionOverviewUi(overview);
	}

	[HttpPost]
	public async Task<M365BackupProtectionUnitListUi> GetM365BackupProtectionUnits(int orgItemId, string workloadName, string policyId)
	{
		// workloadName and policyId are not checked here, so null or empty values reach the
		// backend as given.
		M365BackupProtectionUnitList val = await Proxies.MicrosoftOnline.GetM365BackupProtectionUnitsAsync(orgItemId, workloadName, policyId);
		M365BackupProtectionUnitList units = val;
		return WebMapper.ToM365BackupProtectionUnitListUi(units);
	}

	[HttpPost]
	public async Task<M365BackupRestorePointSearchUi> SearchM365BackupRestorePoints(int orgItemId, string[] protectionUnitIds, DateTime startDateTime, DateTime endDateTime, string preference)
	{
		// The date range and the preference string go to the backend unchanged. The result shares
		// its UI type with BrowseM365BackupRestorePoints.
		M365BackupRestorePointSearch val = await Proxies.MicrosoftOnline.SearchM365BackupRestorePointsAsync(orgItemId, protectionUnitIds, startDateTime, endDateTime, preference);
		M365BackupRestorePointSearch search = val;
		return WebMapper.ToM365BackupRestorePointSearchUi(search);
	}

	[HttpPost]
	public async Task<M365BackupRestoreSessionUi> StartM365BackupRestore(int orgItemId, string workloadName, string[] restorePointIds, string destinationType, bool activate)
	{
		// Takes an array of restore point ids and forwards destinationType and activate as they
		// are. The returned session is the same UI type that GetM365BackupRestoreSession returns.
		M365BackupRestoreSession val = await Proxies.MicrosoftOnline.StartM365BackupRestoreAsync(orgItemId, workloadName, restorePointIds, destinationType, activate);
		M365BackupRestoreSession session = val;
		return WebMapper.ToM365BackupRestoreSessionUi(session);
	}

	[HttpPost]
	public async Task<M365BackupRestoreSessionUi> StartM365BackupGranularRestore(int orgItemId, string workloadName, string restorePointId, string searchResponseId, string destinationType, bool activate)
	{
		// Unlike StartM365BackupRestore, this takes a single restore point id plus a
		// searchResponseId, and returns the same session UI type.
		M365BackupRestoreSession val = await Proxies.MicrosoftOnline.StartM365BackupGranularRestoreAsync(orgItemId, workloadName, restorePointId, searchResponseId, destinationType, activate);
		M365BackupRestoreSession session = val;
		return WebMapper.ToM365BackupRestoreSessionUi(session);
	}

	[HttpPost]
	public async Task<M365BackupRestoreSessionUi> GetM365BackupRestoreSession(int orgItemId, string workloadName, string restoreSessionId)
	{
		M365BackupRestoreSession val = await Proxies.MicrosoftOnline.GetM365BackupRestoreSessionAsync(orgItemId, workloadName, restoreSessionId);
		M365BackupRestoreSession session = val;
		return WebMapper.ToM365BackupRestoreSessionUi(session);
	}

	[HttpPost]
	public async Task<M365BackupRestoreSessionListUi> GetM365BackupRestoreSessions(int orgItemId)
	{
		M365BackupRestoreSessionList val = await Proxies.MicrosoftOnline.GetM365BackupRestoreSessionsAsync(orgItemId);
		M365BackupRestoreSessionList sessions = val;
		return WebMapper.ToM365BackupRestoreSessionListUi(sessions);
	}

	[HttpPost]
	public async Task<M365BackupPolicyChangeResultUi> BulkProtectM365BackupUnits(int orgItemId, string workloadName, string policyId, string? displayName, string[] resourceIds)
	{
		// displayName is the only nullable argument. resourceIds is forwarded without the
		// null-to-empty substitution that CreateM365BackupPolicy applies.
		M365BackupPolicyChangeResult val = await Proxies.MicrosoftOnline.BulkProtectM365BackupUnitsAsync(orgItemId, workloadName, policyId, displayName, resourceIds);
		M365BackupPolicyChangeResult result = val;
		return WebMapper.ToM365BackupPolicyChangeResultUi(result);
	}

	[HttpPost]
	public async Task<M365BackupPolicyChangeResultUi> DeactivateM365BackupPolicy(int orgItemId, string workloadName, string policyId)
	{
		M365BackupPolicyChangeResult val = await Proxies.MicrosoftOnline.DeactivateM365BackupPolicyAsync(orgItemId, workloadName, policyId);
		M365BackupPolicyChangeResult result = val;
		return WebMapper.ToM365BackupPolicyChangeResultUi(result);
	}

	[HttpPost]
	public async Task<M365BackupRuleResultUi> UpdateM365BackupInclusionRule(int orgItemId, string workloadName, string policyId, string ruleId, string expression)
	{
		M365BackupRuleResult val = await Proxies.MicrosoftOnline.UpdateM365BackupInclusionRuleAsync(orgItemId, workloadName, policyId, ruleId, expression);
		M365BackupRuleResult result = val;
		return WebMapper.ToM365BackupRuleResultUi(result);
	}

	[HttpPost]
	public async Task<M365BackupRuleResultUi> DeleteM365BackupInclusionRule(int orgItemId, string workloadName, string policyId, string ruleId, bool unprotectEnrolledItems, bool confirmDeletion)
	{
		// Both flags are forwarded unchanged, and this action checks neither before calling the
		// backend.
		M365BackupRuleResult val = await Proxies.MicrosoftOnline.DeleteM365BackupInclusionRuleAsync(orgItemId, workloadName, policyId, ruleId, unprotectEnrolledItems, confirmDeletion);
		M365BackupRuleResult result = val;
		return WebMapper.ToM365BackupRuleResultUi(result);
	}

	[HttpPost]
	public async Task<M365BackupPolicyChangeResultUi> RenameM365BackupPolicy(int orgItemId, string workloadName, string policyId, string displayName)
	{
		M365BackupPolicyChangeResult val = await Proxies.MicrosoftOnline.RenameM365BackupPolicyAsync(orgItemId, workloadName, policyId, displayName);
		M365BackupPolicyChangeResult result = val;
		return WebMapper.ToM365BackupPolicyChangeResultUi(result);
	}

	[HttpPost]
	public async Task<M365BackupPolicyChangeResultUi> DeleteM365BackupPolicy(int orgItemId, string workloadName, string policyId, bool confirmDeletion)
	{
		M365BackupPolicyChangeResult val = await Proxies.MicrosoftOnline.DeleteM365BackupPolicyAsync(orgItemId, workloadName, policyId, confirmDeletion);
		M365BackupPolicyChangeResult result = val;
		return WebMapper.ToM365BackupPolicyChangeResultUi(result);
	}

	[HttpPost]
	public async Task<M365BackupAzureSubscriptionUi[]> GetM365BackupAzureSubscriptions(int orgItemId)
	{
		// A null array from the backend becomes an empty one, so the client never receives null.
		MosSubscription[] val = await Proxies.MicrosoftOnline.GetExistingAzureSubscriptionsAsync(orgItemId);
		MosSubscription[] subs = val;
		if (subs == null)
		{
			return Array.Empty<M365BackupAzureSubscriptionUi>();
		}
		return Enumerable.ToArray<M365BackupAzureSubscriptionUi>((from s in subs
			select new M365BackupAzureSubscriptionUi
			{
				// The D specifier with invariant culture keeps the id string independent of the
				// server's culture settings.
				Id = s.Id.ToString("D", CultureInfo.InvariantCulture),
				Name = s.FriendlyName
			}));
	}

	[HttpPost]
	public async Task<M365BackupDirectoryUserUi[]> GetM365BackupDirectoryUsers(int orgItemId)
	{
		// Page 0 with a page size of int.MaxValue asks for every organization user in a single
		// page.
		OrganizationUsersPaged val = await Proxies.Organizations.GetOrganizationUsersPagedAsync(orgItemId, (string)null, (string)null, (string)null, 0, int.MaxValue, -1, 0, (string[])null, string.Empty);
		// A null result and a null page list both yield an empty array.
		if (val?.PageUsers == null)
		{
			return Array.Empty<M365BackupDirectoryUserUi>();
		}
		// Users without an Azure object id are dropped. Email falls back to the user principal
		// name when there is no primary address, and the list is ordered by display name with the
		// default string comparer.
		return Enumerable.ToArray<M365BackupDirectoryUserUi>((from u in Enumerable.Select(Enumerable.Where(val.PageUsers, (OrganizationUser u) => !string.IsNullOrEmpty(u.AzureObjectId)), (OrganizationUser u) => new M365BackupDirectoryUserUi
			{
				ObjectId = u.AzureObjectId,
				DisplayName = u.DisplayName,
				Email = u.PrimaryEmailAddress ?? u.UserPrincipalName
			})
			orderby u.DisplayName
			select u));
	}

	[HttpPost]
	public async Task<M365BackupSiteUi[]> GetM365BackupSites(int orgItemId)
	{
		M365BackupSiteListResult val = await Proxies.MicrosoftOnline.GetM365BackupSitesAsync(orgItemId);
		M365BackupSiteListResult r = val;
		// A null result or a null Sites list becomes an empty list, which maps to an empty array.
		return WebMapper.ToArray(r?.Sites ?? new List<M365BackupSite>(), WebMapper.ToM365BackupSiteUi);
	}

	[HttpPost]
	public async Task<M365BackupDirectoryGroupUi[]> GetM365BackupDirectoryGroups(int orgItemId)
	{
		OrganizationSecurityGroup[] val = await Proxies.MicrosoftOnline.GetM365BackupDirectoryGroupsAsync(orgItemId);
		OrganizationSecurityGroup[] groups = val;
		if (groups == null)
		{
			return Array.Empty<M365BackupDirectoryGroupUi>();
		}
		// Uses the same filter and ordering as the user list: groups without an Azure object id
		// are skipped and the rest are sorted by display name.
		return Enumerable.ToArray<M365BackupDirectoryGroupUi>((from g in Enumerable.Select(Enumerable.Where(groups, (OrganizationSecurityGroup g) => !string.IsNullOrEmpty(g.AzureObjectId)), (OrganizationSecurityGroup g) => new M365BackupDirectoryGroupUi
			{
				ObjectId = g.AzureObjectId,
				DisplayName = g.DisplayName
			})
			orderby g.DisplayName
			select g));
	}

	/// <summary>
	/// Builds the admin-consent URL for notification enrolment and stores the recipient address
	/// in session so the callback can use it.
	/// </summary>
	[HttpPost]
	public async Task<string> GetM365BackupNotifyOAuthStartUrl(int orgItemId, string email)
	{
		// The address is trimmed, and a null becomes an empty string, which
		// FinishM365BackupNotificationEnrolment later rejects as blank. For org 42 the key is
		// M365BackupNotifyEmail_42, so starts for different organizations in one session keep
		// separate addresses. A second start for the same org replaces the first address.
		HttpContext.Session.SetString(NotifyEmailSessionKey(orgItemId), (email ?? string.Empty).Trim());
		// The notify flag ends up in the OAuth state, for example m365backup|42|notify.
		return await BuildM365BackupOAuthStartUrl(orgItemId, "notify");
	}

	[HttpPost]
	public async Task<M365BackupNotificationEnrolmentUi> FinishM365BackupNotificationEnrolment(string sessionKey, int orgItemId)
	{
		M365BackupServiceAppStatusUi error;
		// The auth-code check runs first. On failure the method returns before the stored address
		// is read, so that address stays in session.
		string code = TakeM365BackupAuthCode(sessionKey, out error);
		if (error != null)
		{
			return new M365BackupNotificationEnrolmentUi
			{
				ErrorMessage = error.ErrorMessage,
				Succeeded = false
			};
		}
		string email = HttpContext.Session.GetString(NotifyEmailSessionKey(orgItemId));
		// Removing the key makes the address single-use: a repeated finish for the same
		// organization reports the address as missing.
		HttpContext.Session.Remove(NotifyEmailSessionKey(orgItemId));
		if (string.IsNullOrWhiteSpace(email))
		{
			return new M365BackupNotificationEnrolmentUi
			{
				ErrorMessage = "The recipient address was not found in the session; start again.",
				Succeeded = false
			};
		}
		// The redirect URI is rebuilt exactly as BuildM365BackupOAuthStartUrl builds it. An OAuth
		// 2.0 authorization code can only be redeemed with the redirect URI used in the authorize
		// request.
		string redirectUri = (await PortalAddress.PublicBaseUrlAsync(Request)) + "/api/TenantAppOAuth";
		M365BackupNotificationEnrolmentResult val = await Proxies.MicrosoftOnline.EnrolM365BackupNotificationRecipientAsync(orgItemId, code, redirectUri, email);
		M365BackupNotificationEnrolmentResult result = val;
		return WebMapper.ToM365BackupNotificationEnrolmentUi(result);
	}

	[HttpPost]
	public async Task<M365BackupPreflightResultUi> CheckM365BackupPreflight(int orgItemId)
	{
		M365BackupPreflightResult val = await Proxies.MicrosoftOnline.CheckM365BackupPreflightAsync(orgItemId);
		M365BackupPreflightResult result = val;
		return WebMapper.ToM365BackupPreflightResultUi(result);
	}

	[HttpPost]
	public async Task<M365BackupTakeoverProgressUi> GetM365BackupTakeoverProgress(int orgItemId)
	{
		M365BackupTakeoverProgress val = await Proxies.MicrosoftOnline.GetM365BackupTakeoverProgressAsync(orgItemId);
		M365BackupTakeoverProgress progress = val;
		// A null progress from the backend is reported as stage NotStarted, so null is never
		// passed to the mapper.
		return progress switch
		{
			null => new M365BackupTakeoverProgressUi { Stage = "NotStarted" }, 
			_ => WebMapper.ToM365BackupTakeoverProgressUi(progress), 
		};
	}

	[HttpPost]
	public async Task<M365BackupTakeoverResultUi> ResumeM365BackupTakeover(int orgItemId)
	{
		M365BackupTakeoverResult val = await Proxies.MicrosoftOnline.ResumeM365BackupTakeoverAsync(orgItemId);
		M365BackupTakeoverResult result = val;
		return WebMapper.ToM365BackupTakeoverResultUi(result);
	}

	[HttpPost]
	public async Task<M365BackupBillingPolicyResultUi> GetM365BackupBillingPolicies(int orgItemId)
	{
		M365BackupBillingPolicyResult val = await Proxies.MicrosoftOnline.GetM365BackupBillingPoliciesAsync(orgItemId);
		M365BackupBillingPolicyResult result = val;
		return WebMapper.ToM365BackupBillingPolicyResultUi(result);
	}

	[HttpPost]
	public async Task<M365BackupBillingPolicyResultUi> ProvisionM365BackupBillingPolicy(int orgItemId, string? subscriptionId, string? resourceGroup, string? region)
	{
		// Each optional text is trimmed, and empty or whitespace-only values become null. The
		// region is also lower-cased with invariant rules, so " WestEurope " arrives as
		// westeurope.
		M365BackupBillingPolicyResult val = await Proxies.MicrosoftOnline.ProvisionM365BackupBillingPolicyAsync(orgItemId, string.IsNullOrWhiteSpace(subscriptionId) ? null : subscriptionId!.Trim(), string.IsNullOrWhiteSpace(resourceGroup) ? null : resourceGroup!.Trim(), string.IsNullOrWhiteSpace(region) ? null : region!.Trim().ToLowerInvariant());
		M365BackupBillingPolicyResult result = val;
		return WebMapper.ToM365BackupBillingPolicyResultUi(result);
	}

	[HttpPost]
	public async Task<M365BackupOnboardingResultUi> EnableM365BackupBillingService(int orgItemId)
	{
		M365BackupOnboardingResult val = await Proxies.MicrosoftOnline.EnableM365BackupBillingServiceAsync(orgItemId);
		M365BackupOnboardingResult result = val;
		return WebMapper.ToM365BackupOnboardingResultUi(result);
	}

	[HttpPost]
	public async Task<M365BackupOnboardingResultUi> ReactivateM365BackupPolicies(int orgItemId)
	{
		M365BackupOnboardingResult val = await Proxies.MicrosoftOnline.ReactivateM365BackupPoliciesAsync(orgItemId);
		M365BackupOnboardingResult result = val;
		return WebMapper.ToM365BackupOnboardingResultUi(result);
	}

	[HttpPost]
	public async Task<M365BackupPolicyChangeResultUi> ActivateM365BackupPolicy(int orgItemId, string workloadName, string policyId)
	{
		M365BackupPolicyChangeResult val = await Proxies.MicrosoftOnline.ActivateM365BackupPolicyAsync(orgItemId, workloadName, policyId);
		M365BackupPolicyChangeResult result = val;
		return WebMapper.ToM365BackupPolicyChangeResultUi(result);
	}

	[HttpPost]
	public async Task<M365BackupPolicyChangeResultUi> CreateM365BackupPolicy(int orgItemId, string workloadName, string displayName, string[] resourceIds)
	{
		// A null resource id list is replaced by an empty array before the call.
		M365BackupPolicyChangeResult val = await Proxies.MicrosoftOnline.CreateM365BackupPolicyAsync(orgItemId, workloadName, displayName, resourceIds ?? Array.Empty<string>());
		M365BackupPolicyChangeResult result = val;
		return WebMapper.ToM365BackupPolicyChangeResultUi(result);
	}

	[HttpPost]
	public async Task<M365BackupPolicyChangeResultUi> UpdateM365BackupPolicyUnits(int orgItemId, string workloadName, string policyId, [FromQuery] string[] addResourceIds, [FromQuery] string[] removeUnitIds)
	{
		// Both id lists bind from the query string, and a missing list becomes an empty array. A
		// call can therefore add without removing, or remove without adding.
		M365BackupPolicyChangeResult val = await Proxies.MicrosoftOnline.UpdateM365BackupPolicyUnitsAsync(orgItemId, workloadName, policyId, addResourceIds ?? Array.Empty<string>(), removeUnitIds ?? Array.Empty<string>());
		M365BackupPolicyChangeResult result = val;
		return WebMapper.ToM365BackupPolicyChangeResultUi(result);
	}

	[HttpPost]
	public async Task<M365BackupPolicyChangeResultUi> GetM365BackupBulkJobStatus(int orgItemId, string workloadName, string policyId, string jobId)
	{
		M365BackupPolicyChangeResult val = await Proxies.MicrosoftOnline.GetM365BackupBulkJobStatusAsync(orgItemId, workloadName, policyId, jobId);
		M365BackupPolicyChangeResult result = val;
		return WebMapper.ToM365BackupPolicyChangeResultUi(result);
	}

	[HttpPost]
	public async Task<M365BackupRuleResultUi> CreateM365BackupInclusionRule(int orgItemId, string workloadName, string policyId, string expression)
	{
		M365BackupRuleResult val = await Proxies.MicrosoftOnline.CreateM365BackupInclusionRuleAsync(orgItemId, workloadName, policyId, expression);
		M365BackupRuleResult result = val;
		return WebMapper.ToM365BackupRuleResultUi(result);
	}

	[HttpPost]
	public async Task<M365BackupRestorePointSearchUi> BrowseM365BackupRestorePoints(int orgItemId, string protectionUnitId, DateTime startDateTime, DateTime endDateTime, string queryExpression)
	{
		// Takes a single protection unit and a query expression, unlike the multi-unit search, but
		// maps into the same search UI type.
		M365BackupRestorePointSearch val = await Proxies.MicrosoftOnline.BrowseM365BackupRestorePointsAsync(orgItemId, protectionUnitId, startDateTime, endDateTime, queryExpression);
		M365BackupRestorePointSearch search = val;
		return WebMapper.ToM365BackupRestorePointSearchUi(search);
	}

	/// <summary>
	/// Start and finish both compute this per-organization key. They must compute it the same way
	/// for the stored address to be found.
	/// </summary>
	private static string NotifyEmailSessionKey(int orgItemId) => $"M365BackupNotifyEmail_{orgItemId}";

	/// <summary>M365 Backup OAuth session key.</summary>
	public const string M365BackupOAuthSessionKey = "M365BackupOAuthSession";

	/// <summary>State flag marking a re-attach admin consent as confirming a takeover.</summary>
	public const string M365BackupTakeoverConfirmedStateFlag = "takeoverconfirmed";

	/// <summary>State flag marking an admin consent as cancelling an in-flight takeover.</summary>
	public const string M365BackupCancelTakeoverStateFlag = "canceltakeover";

	/// <summary>State flag marking a consent as running notification enrolment.</summary>
	public const string M365BackupNotifyStateFlag = "notify";

	/// <summary>
	/// Generates the admin-consent URL. Pass <c>true</c> to confirm a re-attach that takes over a
	/// service app registered elsewhere (only called after the explicit UI consent).
	/// </summary>
	[HttpPost]
	public async Task<string> GetM365BackupOAuthStartUrl(int orgItemId, bool confirmTakeover)
	{
		// true yields the takeoverconfirmed flag. false yields the literal 0, so an ordinary
		// consent carries no named flag in its state.
		return await BuildM365BackupOAuthStartUrl(orgItemId, confirmTakeover ? "takeoverconfirmed" : "0");
	}

	/// <summary>Builds the admin-consent (authorize) URL for cancelling an in-flight takeover.</summary>
	[HttpPost]
	public async Task<string> GetM365BackupCancelTakeoverOAuthStartUrl(int orgItemId)
	{
		// Differs from the registration start only by the canceltakeover flag in the state.
		return await BuildM365BackupOAuthStartUrl(orgItemId, "canceltakeover");
	}

	private async Task<string> BuildM365BackupOAuthStartUrl(int orgItemId, string actionFlag)
	{
		// The organization's O365 settings supply the tenant app's client id and the tenant id
		// used in the URL path.
		OrganizationO365Settings settings = await Proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);
		string clientId = settings.TenantApplicationClientId;
		Guid? tenantId = settings.TenantId;
		string redirectUri = (await PortalAddress.PublicBaseUrlAsync(Request)) + "/api/TenantAppOAuth";
		// offline_access is requested alongside the Graph backup-control permission; on this
		// identity platform that scope is what returns a refresh token together with the tokens.
		string scope = "offline_access https://graph.microsoft.com/BackupRestore-Control.ReadWrite.All";
		// Pipes separate a fixed prefix, the organization id and the action flag; for example, org
		// 42 confirming a takeover gives m365backup|42|takeoverconfirmed.
		string state = $"m365backup|{orgItemId}|{actionFlag}";
		// Builds the tenant-specific authorize URL. response_type=code asks for an authorization
		// code, and response_mode=form_post has the identity platform POST the result to the
		// redirect URI. prompt=consent shows the consent screen on every start, even when consent
		// was granted before.
		return "https://login.microsoftonline.com/" + $"{tenantId}/oauth2/v2.0/authorize" + $"?client_id={clientId}&response_type=code" + $"&redirect_uri={Uri.EscapeDataString(redirectUri)}&scope={Uri.EscapeDataString(scope)}&response_mode=form_post" + $"&state={state}&prompt=consent";
	}

	/// <summary>
	/// Completes the admin-consent flow: re-attaches to an already-registered service app
	/// (post-reinstall) or creates a fresh one, then activates it for the organization.
	/// </summary>
	[HttpPost]
	public async Task<M365BackupServiceAppStatusUi> FinishM365BackupServiceAppRegistration(string sessionKey, int orgItemId, bool confirmTakeover)
	{
		M365BackupServiceAppStatusUi error;
		// On a missing session or a missing code, the UI error status itself is returned, so the
		// client sees Status Error with the message from TakeM365BackupAuthCode.
		string code = TakeM365BackupAuthCode(sessionKey, out error);
		if (error != null)
		{
			return error;
		}
		string redirectUri = (await PortalAddress.PublicBaseUrlAsync(Request)) + "/api/TenantAppOAuth";
		// confirmTakeover is forwarded with the code and with the redirect URI, which has to match
		// the one in the authorize request.
		M365BackupServiceAppStatus val = await Proxies.MicrosoftOnline.RegisterAndActivateM365BackupServiceAppAsync(orgItemId, code, redirectUri, confirmTakeover);
		M365BackupServiceAppStatus status = val;
		return WebMapper.ToM365BackupServiceAppStatusUi(status);
	}

	[HttpPost]
	public async Task<M365BackupTakeoverResultUi> FinishM365BackupGuidedTakeover(string sessionKey, int orgItemId, bool confirmTakeover)
	{
		M365BackupServiceAppStatusUi error;
		string code = TakeM365BackupAuthCode(sessionKey, out error);
		// The service-app error is reshaped into a takeover result with stage NotStarted, copying
		// only its message.
		if (error != null)
		{
			return new M365BackupTakeoverResultUi
			{ Stage = "NotStarted", ErrorMessage = error.ErrorMessage, Succeeded = false };
		}
		string redirectUri = (await PortalAddress.PublicBaseUrlAsync(Request)) + "/api/TenantAppOAuth";
		M365BackupTakeoverResult val = await Proxies.MicrosoftOnline.RunM365BackupTakeoverAsync(orgItemId, code, redirectUri, confirmTakeover, null, null, null);
		M365BackupTakeoverResult result = val;
		return WebMapper.ToM365BackupTakeoverResultUi(result);
	}

	[HttpPost]
	public async Task<M365BackupServiceAppStatusUi> FinishM365BackupServiceAppTakeoverCancellation(string sessionKey, int orgItemId, string? serviceAppId)
	{
		M365BackupServiceAppStatusUi error;
		string code = TakeM365BackupAuthCode(sessionKey, out error);
		if (error != null)
		{
			return error;
		}
		string redirectUri = (await PortalAddress.PublicBaseUrlAsync(Request)) + "/api/TenantAppOAuth";
		// serviceAppId may be null and is forwarded unchanged.
		M365BackupServiceAppStatus val = await Proxies.MicrosoftOnline.CancelM365BackupServiceAppTakeoverAsync(orgItemId, code, redirectUri, serviceAppId);
		M365BackupServiceAppStatus status = val;
		return WebMapper.ToM365BackupServiceAppStatusUi(status);
	}

	/// <summary>
	/// Reads and clears the OAuth session, returning the authorization code or a UI error status
	/// when the session is missing or the response carries no code.
	/// </summary>
	private string TakeM365BackupAuthCode(string sessionKey, out M365BackupServiceAppStatusUi? error)
	{
		error = null;
		// The entry is removed right after it is read, before any validation, so each stored
		// response can be used once. A second finish call with the same key gets "OAuth session
		// expired."
		string result = HttpContext.Session.GetString(sessionKey);
		HttpContext.Session.Remove(sessionKey);
		if (string.IsNullOrEmpty(result))
		{
			error = new M365BackupServiceAppStatusUi
			{
				Status = "Error",
				ErrorMessage = "OAuth session expired."
			};
			return null;
		}
		// The stored value is parsed as a URL-encoded query string and only its code parameter is
		// used; for example, code=abc&state=x yields abc.
		String code = System.Web.HttpUtility.ParseQueryString(result)["code"];
		if (string.IsNullOrEmpty(code))
		{
			error = new M365BackupServiceAppStatusUi
			{
				Status = "Error",
				ErrorMessage = "No authorization code found."
			};
			return null;
		}
		return code;
	}

	[HttpPost]
	public async Task<M365BackupServiceAppStatusUi> RemoveM365BackupServiceApp(int orgItemId, string serviceAppId, bool confirmRemoval)
	{
		// confirmRemoval is forwarded unchanged, and this action checks nothing before calling the
		// backend.
		M365BackupServiceAppStatus val = await Proxies.MicrosoftOnline.RemoveM365BackupServiceAppAsync(orgItemId, serviceAppId, confirmRemoval);
		M365BackupServiceAppStatus status = val;
		return WebMapper.ToM365BackupServiceAppStatusUi(status);
	}

	[HttpPost]
	public async Task<BackupReportEventUi[]> GetM365BackupHistoryEvents(int orgItemId, DateTime startDate, DateTime endDate)
	{
		BackupReportEvent[] val = await Proxies.MicrosoftOnline.GetM365BackupReportEventsAsync(orgItemId, startDate, endDate);
		BackupReportEvent[] events = val;
		// Each report event goes through the event mapper via WebMapper.ToArray.
		return WebMapper.ToArray(events, WebMapper.ToBackupReportEventUi);
	}

	[HttpPost]
	public async Task<M365BackupHistoryRowUi[]> GetM365BackupHistoryObjects(int orgItemId, DateTime date, BackupReportEventResultTypeUi result)
	{
		// The UI enum is sent as its underlying integer, so its numeric values have to line up
		// with what the backend expects.
		DataTable val = await Proxies.MicrosoftOnline.GetM365BackupReportObjectsByDateAsync(orgItemId, date, (int)result);
		DataTable table = val;
		// Rows are mapped one by one from the returned table. table.Rows is read without a null
		// check, so a null table throws here.
		return Enumerable.ToArray(Enumerable.Select<DataRow, M365BackupHistoryRowUi>(Enumerable.Cast<DataRow>(table.Rows), delegate(DataRow x)
		{
			// Id is unboxed with a direct cast, so that column must hold an int and never DBNull.
			// The plain string columns use ToString, which turns DBNull into an empty string, not
			// null.
			M365BackupHistoryRowUi m365BackupHistoryRowUi = new M365BackupHistoryRowUi
			{
				Id = (int)x["Id"],
				TypeStr = x["TypeStr"].ToString(),
				Name = x["Name"].ToString()
			};
			// Each nullable M365 column is checked against DBNull and mapped to null, so a missing
			// backend value stays distinct from an empty string.
			m365BackupHistoryRowUi.Email = ((x["M365Email"] == DBNull.Value) ? null : x["M365Email"].ToString());
			m365BackupHistoryRowUi.ResultStr = x["ResultStr"].ToString();
			m365BackupHistoryRowUi.CategoryStr = x["CategoryStr"].ToString();
			m365BackupHistoryRowUi.ProtectionStatus = ((x["M365ProtectionStatus"] == DBNull.Value) ? null : x["M365ProtectionStatus"].ToString());
			m365BackupHistoryRowUi.RestorePointCount = ((x["M365RestorePointCount"] != DBNull.Value) ? new int?((int)x["M365RestorePointCount"]) : null);
			m365BackupHistoryRowUi.LastRestorePointDateTime = ((x["M365LastRestorePointDateTime"] != DBNull.Value) ? new DateTime?((DateTime)x["M365LastRestorePointDateTime"]) : null);
			// Only the oldest-restore-point column is checked for existence first, so tables
			// without it still map. Every other column named here must be present or the indexer
			// throws.
			m365BackupHistoryRowUi.OldestRestorePointDateTime = ((x.Table.Columns.Contains("M365OldestRestorePointDateTime") && x["M365OldestRestorePointDateTime"] != DBNull.Value) ? new DateTime?((DateTime)x["M365OldestRestorePointDateTime"]) : null);
			m365BackupHistoryRowUi.Error = ((x["M365Error"] == DBNull.Value) ? null : x["M365Error"].ToString());
			return m365BackupHistoryRowUi;
		}));
	}
}
