/*
 * Manages the tenant's Entra ID app registration through a Graph applications client. It finds or
 * creates the registration, sets its sign-in audience and redirect URIs, declares the required
 * application roles and delegated scopes, and grants, revokes or checks app role assignments on
 * the registration's service principal. Most entry points pick the application the same way: by
 * the given AppId when one is present, otherwise the first application returned for
 * TalleRexApplicationName. Permission sets are dictionaries keyed by resource app id, each holding
 * an array of role or scope ids. RunWithProcessException turns any failure of a wrapped action
 * into a BusinessErrorException carrying the operation code.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Aspose.Email.Mapi;
using Microsoft.Graph.Models.ODataErrors;
using TalleRex.Base.Common;
using TalleRex.Base.Extensions;
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Applications;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Extensions;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

// ReSharper disable SpecifyACultureInStringConversionExplicitly
namespace TalleRex.Core.Providers.MicrosoftOnline;

public partial class MicrosoftOnlineServices : ExchangeOnlineService,
	TalleRex.Providers.Base.MicrosoftOnlineServices.IMicrosoftOnlineServices,
	TalleRex.Providers.Base.SharePointOnlineServices.ISharePointOnlineService,
	TalleRex.Providers.Base.ExchangeOnlineServices.IExchangeOnlineServer,
	TalleRex.Providers.Base.MicrosoftOnlineServices.Teams.ITeamsService
{
	/// <summary>
	/// Logs and rethrows every failure as a BusinessErrorException. The one exception is
	/// ODataError, which is converted by its own extension and is not logged here. A
	/// BusinessErrorException thrown inside the action also reaches the last handler and is
	/// rethrown with this operation code.
	/// </summary>
	private static void RunWithProcessException(Action action, string operationCode)
	{
		try { action(); } catch (HttpRequestExceptionExt e)
		{
			Log.WriteError(operationCode, e);
			throw new BusinessErrorException(new BusinessError { Message = e.ShortMessage, Code = operationCode });
		}
		catch (AggregateException e) // Generally, Microsoft.Exchange.WebServices.Data Service request exceptions
		{
			Log.WriteError(operationCode, e);
			// The first inner HttpRequestExceptionExt supplies the short message; without one, the
			// aggregate's own message is used.
			foreach (var innerException in e.InnerExceptions)
				if (innerException is HttpRequestExceptionExt exceptionExt)
					throw new BusinessErrorException(new BusinessError { Message = exceptionExt.ShortMessage, Code = operationCode });
			throw new BusinessErrorException(new BusinessError { Message = e.Message ?? "", Code = operationCode });
		}
		catch (ODataError e) { throw e.GetBusinessErrorException(); }
		catch (Exception e)
		{
			Log.WriteError(operationCode, e);
			throw new BusinessErrorException(new BusinessError { Message = e.Message ?? "", Code = operationCode });
		}
	}

	/// <summary>
	/// Returns true only when the enterprise service principal exists and every role listed for
	/// that id in _applicationPermissions is assigned to this app's principal. Calling it may
	/// create the app's service principal as a side effect.
	/// </summary>
	private bool IsEnterpriseApplicationPrincipalExists(GraphRestApiClientApplications client,
		string enterpriseApplicationId, string appId)
	{
		var application = client.GetApplication(appId);
		var applicationServicePrincipal = client.GetOrCreateServicePrincipal(application.ApplicationId);

		return client.GetServicePrincipal(enterpriseApplicationId) is not null &&
			EnterpriseApplicationRolesConsented(client, applicationServicePrincipal, enterpriseApplicationId);
	}

	/// <summary>
	/// Provisioning runs in a fixed order: resolve or create the registration, set the common
	/// parameters, declare missing permissions, rotate the secret, refresh key credentials, consent
	/// the roles, then delete duplicates. For example, if appId is null and two same-named apps
	/// exist, the first is kept and the second is deleted at the end. The returned credentials hold
	/// the kept app's id and the secret produced by the password step.
	/// </summary>
	private TenantAppCredentials? CreateOrUpdateApplication(string tenantId, TenantAppCredentials? tenantAppCredentials,
		GraphRestApiClientApplications client, string[] webRedirectUris)
	{
		var appId = tenantAppCredentials?.AppId;
		var appSecret = tenantAppCredentials?.AppSecret ?? "";
		Application[] allTalleRexApplications = client.GetApplications(TalleRexApplicationName);
		var application = string.IsNullOrEmpty(appId) ? null : client.GetApplication(appId);
		application ??= allTalleRexApplications.FirstOrDefault();
		if (application is null)
		{
			application = new Application { DisplayName = TalleRexApplicationName };
			application = client.CreateApplication(application);

			// Waiting for the replication of application in EntraID
			System.Threading.Thread.Sleep(30000);
		}

		// From here on appId refers to the resolved or newly created application, and duplicate
		// removal keys off it.
		appId = application.ApplicationId;

		UpdateCommonApplicationParameters(application, client, webRedirectUris);

		// The declared permissions are rewritten only when some expected role or scope is absent.
		// When that happens, the whole RequiredResourceAccess list is replaced with exactly the
		// configured sets, so any extra entries are dropped.
		if (MissedApplicationRolesExists(application, _applicationPermissions) ||
			MissedApplicationRolesExists(application, _delegatedPermissions))
			client.UpdateApplication(
				new Application { RequiredResourceAccess = NewApplicationRequiredResourceAccess(_applicationPermissions, _delegatedPermissions) },
				application.Id);

		appSecret = AddOrUpdateApplicationPassword(application, appSecret, client, DaysBeforeCredentialsExpire);
		RemoveExpiredPasswords(application, client);

		UpdateApplicationKeyCredentials(application.Id, client, application.KeyCredentials);

		ApplicationApiPermissionsConsent(client, application, _applicationPermissions);
		// Uses the list fetched before creation, so a newly created app is never in it. Every
		// listed app whose id differs from appId is deleted.
		RemoveRedundantApplications(tenantId, allTalleRexApplications, appId);

		return new TenantAppCredentials { AppId = appId, AppSecret = appSecret };
	}

	private bool CheckApplicationExists(TenantAppCredentials? tenantAppCredentials,
		GraphRestApiClientApplications client)
	{
		var appId = tenantAppCredentials?.AppId;
		// appId may be null here when no credentials were passed; how the client handles that
		// decides the result.
		return client.GetApplication(appId) is not null;
	}

	private void AddApplicationApiPermissions(TenantAppCredentials? tenantAppCredentials,
		GraphRestApiClientApplications client, TenantAppPermissionsScope permissionsScope)
	{
		var appId = tenantAppCredentials?.AppId;
		Application[] allTalleRexApplications = client.GetApplications(TalleRexApplicationName);
		var application = string.IsNullOrEmpty(appId) ? null : client.GetApplication(appId);
		application ??= allTalleRexApplications.FirstOrDefault();

		// The scope selects the expected application roles. UserManagementExtra adds the
		// user-management roles on top of the read-only set, and any other scope falls back to
		// read-only.
		var applicationPermissions = permissionsScope switch
		{
			TenantAppPermissionsScope.ApplicationRequiredResourceOnly => _applicationPermissions,
			TenantAppPermissionsScope.UserManagementExtra => MergePermissions(_applicationPermissionsReadOnly,
				_applicationPermissionsUserManagementExtra),
			_ => _applicationPermissionsReadOnly
		};
		// Delegated scopes are declared only for ApplicationRequiredResourceOnly. For other scopes
		// an empty dictionary is passed, so the replacement below removes any delegated scopes.
		var delegatedPermissions = permissionsScope == TenantAppPermissionsScope.ApplicationRequiredResourceOnly ? _delegatedPermissions : new Dictionary<string, string[]>();
		// Unlike CreateOrUpdateApplication, this always replaces the declared permissions, then
		// grants the matching roles.
		client.UpdateApplication(
			new Application
			{
				RequiredResourceAccess = NewApplicationRequiredResourceAccess(applicationPermissions, delegatedPermissions)
			}, application.Id);
		ApplicationApiPermissionsConsent(client, application, applicationPermissions);
	}

	private bool CheckMatchingApplicationApiPermissions(TenantAppCredentials? tenantAppCredentials,
		GraphRestApiClientApplications client, TenantAppPermissionsScope permissionsScope)
	{
		var appId = tenantAppCredentials?.AppId;
		Application[] allTalleRexApplications = client.GetApplications(TalleRexApplicationName);
		var application = string.IsNullOrEmpty(appId) ? null : client.GetApplication(appId);
		application ??= allTalleRexApplications.FirstOrDefault();

		var applicationPermissions = permissionsScope switch
		{
			TenantAppPermissionsScope.ApplicationRequiredResourceOnly => _applicationPermissions,
			TenantAppPermissionsScope.UserManagementExtra => MergePermissions(_applicationPermissionsReadOnly,
				_applicationPermissionsUserManagementExtra),
			_ => _applicationPermissionsReadOnly
		};

		// Compares only the roles declared on the registration, not the role assignments actually
		// granted.
		return CheckMatchingApplicationApiPermissions(client, application, applicationPermissions);
	}

	private void ApplicationApiPermissionsConsent(GraphRestApiClientApplications client,
		Application application, Dictionary<string, string[]> applicationPermissions)
	{
		var applicationServicePrincipal = client.GetOrCreateServicePrincipal(application.ApplicationId);
		ApplicationRolesConsent(client, applicationServicePrincipal, applicationPermissions);
	}

	private bool CheckMatchingApplicationApiPermissions(GraphRestApiClientApplications client, Application application,
		Dictionary<string, string[]> applicationPermissions)
	{
		return CheckMatchingApplicationRoles(client, applicationPermissions, application);
	}

	/// <summary>
	/// Revokes every role assignment first, then waits for the assignment list to empty. The result
	/// of that first wait is discarded. It then clears the declared permissions and returns whether
	/// the registration reads back with none.
	/// </summary>
	private bool RemoveApplicationApiPermissions(TenantAppCredentials? tenantAppCredentials,
		GraphRestApiClientApplications client)
	{
		var appId = tenantAppCredentials?.AppId;
		Application[] allTalleRexApplications = client.GetApplications(TalleRexApplicationName);
		var application = string.IsNullOrEmpty(appId) ? null : client.GetApplication(appId);
		application ??= allTalleRexApplications.FirstOrDefault();

		ApplicationApiPermissionsRevoke(client, application);

		var applicationServicePrincipal = client.GetOrCreateServicePrincipal(application.ApplicationId, false);
		Utils.RepeatingRunAttempts(10, 3000, () => client.GetAppRoleAssignments(applicationServicePrincipal.Id).Length == 0);
		client.UpdateApplication(new Application { RequiredResourceAccess = Array.Empty<RequiredResourceAccess>() }, application.Id);

		return Utils.RepeatingRunAttempts(10, 3000, () => client.GetApplication(application.ApplicationId).RequiredResourceAccess.Length == 0);
	}

	private void ApplicationApiPermissionsRevoke(GraphRestApiClientApplications client, Application application)
	{
		var applicationServicePrincipal = client.GetOrCreateServicePrincipal(application.ApplicationId, false);
		ApplicationRolesRevoke(client, applicationServicePrincipal);
	}

	private static void UpdateCommonApplicationParameters(Application application, GraphRestApiClientApplications client,
		string[] webRedirectUris)
	{
		try
		{
			// These changes are made on the passed object itself, so the caller's Application
			// instance carries them afterwards.
			application.SignInAudience = nameof(SignInAudience.AzureADMyOrg);
			application.PublicClient = new PublicClient { RedirectUris = new[] { EwsRequiredRedirectAddress } };
			// A null or empty list leaves the existing Web settings untouched.
			if (webRedirectUris is {Length: > 0})
				application.Web = new WebApplication { RedirectUris = webRedirectUris };
			client.UpdateApplication(application, application.Id);
		}
		catch (Exception e)
		{
			// Errors are logged and swallowed, so a failed parameter update does not stop
			// provisioning.
			Log.WriteError(
				"UpdateCommonApplicationParameters. WebRedirectUris=[" + (string.Join(",", webRedirectUris ?? Array.Empty<string>())) + "]", e);
		}
	}

	private void RemoveRedundantApplications(string tenantId, Application[] allTalleRexApplications, string appId)
	{
		// Leave one Application with corresponding permissions
		foreach (var redundantApplication in allTalleRexApplications.Where(a => a.ApplicationId != appId))
			DeleteTenantApplication(tenantId, redundantApplication.ApplicationId);
	}

	/// <summary>
	/// Existing assignments are read once, before the loops. A role counts as already granted when
	/// any assignment has the same role id, compared case-insensitively and without checking the
	/// resource. Resources whose service principal cannot be found are skipped silently.
	/// </summary>
	private void ApplicationRolesConsent(GraphRestApiClientApplications client,
		ServicePrincipal applicationServicePrincipal, Dictionary<string, string[]> applicationPermissions)
	{
		var applicationAppRoleAssignments = client.GetAppRoleAssignments(applicationServicePrincipal.Id);

		foreach (var resourceAppId in applicationPermissions.Keys)
		{
			var resourceServicePrincipal = client.GetServicePrincipal(resourceAppId);
			if (resourceServicePrincipal is null) continue;

			var appRolesIds = applicationPermissions[resourceAppId];
			foreach (var role in appRolesIds)
				if (!Array.Exists(applicationAppRoleAssignments, a => a.AppRoleId.EqualsCI(role)))
					client.AddAppRoleAssignment(applicationServicePrincipal.Id, resourceServicePrincipal.Id, role);
		}
	}

	/// <summary>
	/// Set equality in both directions, case-insensitive, over role ids only; resource ids,
	/// duplicates and Scope entries are ignored. Example: expected {A, B} against declared roles
	/// {a, B} plus scope C gives true, while declared {A} alone gives false.
	/// </summary>
	private bool CheckMatchingApplicationRoles(GraphRestApiClientApplications client,
		Dictionary<string, string[]> applicationPermissions, Application application)
	{
		var appRoleAssignments = application.RequiredResourceAccess
			.SelectMany(rra => rra.ResourceAccess.Where(ra => ra.Type == "Role").Select(ra => ra.Id)).ToArray();
		var applicationRoleIds = applicationPermissions.Values.SelectMany(v => v).ToArray();
		return
			applicationRoleIds.All(roleId => appRoleAssignments.Contains(roleId,
				StringComparer.OrdinalIgnoreCase)) &&
			appRoleAssignments.All(roleId => applicationRoleIds.Contains(roleId,
				StringComparer.OrdinalIgnoreCase));
	}

	private void ApplicationRolesRevoke(GraphRestApiClientApplications client, ServicePrincipal applicationServicePrincipal)
	{
		var applicationAppRoleAssignments = client.GetAppRoleAssignments(applicationServicePrincipal.Id);
		// Assignments that were already removed (message containing "NotFound") are skipped. Any
		// other error stops the loop and propagates.
		foreach (var assignment in applicationAppRoleAssignments)
			try
			{
				client.RemoveAppRoleAssignment(applicationServicePrincipal.Id, assignment.Id);
			}
			catch (Exception e) when (e.Message.Contains("NotFound"))
			{
				// The assignment is already gone, skip it
			}
	}

	private bool EnterpriseApplicationRolesConsented(GraphRestApiClientApplications client,
		ServicePrincipal applicationServicePrincipal, string enterpriseServicePrincipalId)
	{
		var appRoleAssignments = client.GetAppRoleAssignments(applicationServicePrincipal.Id);
		// The dictionary lookup uses the service principal id passed in as the resource key. Each
		// role listed there must match an assignment's role id, compared case-insensitively.
		return _applicationPermissions
			.FirstOrDefault(p => p.Key == enterpriseServicePrincipalId).Value
			.ToList().TrueForAll(role => Array.Exists(appRoleAssignments, a => a.AppRoleId.EqualsCI(role)));
	}

	/// <summary>
	/// Returns true at the first expected id not declared under its own ResourceAppId. Both ids are
	/// compared with case-sensitive string equality and the entry Type is ignored. An empty
	/// dictionary yields false.
	/// </summary>
	private bool MissedApplicationRolesExists(Application application, Dictionary<string, string[]> applicationPermissions)
	{
		var missedRoleExists = false;
		foreach (var applicationPermission in applicationPermissions)
		foreach (var role in applicationPermission.Value)
		{
			missedRoleExists |= !Array.Exists(application.RequiredResourceAccess,
				a => a.ResourceAppId == applicationPermission.Key &&
					Array.Exists(a.ResourceAccess, r => r.Id == role));
			if (missedRoleExists)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Builds one entry per resource that appears in either dictionary, listing application roles
	/// as "Role" first and delegated ids as "Scope" after them. Example: application {R1: [a, b]}
	/// and delegated {R1: [s], R2: [t]} give R1 = a Role, b Role, s Scope and R2 = t Scope.
	/// </summary>
	private RequiredResourceAccess[] NewApplicationRequiredResourceAccess(Dictionary<string, string[]> applicationPermissions, Dictionary<string, string[]> delegatedPermissions)
	{
		return applicationPermissions.Keys.Union(delegatedPermissions.Keys).Distinct().Select(resourceAppId =>
			new RequiredResourceAccess
			{
				ResourceAppId = resourceAppId,
				ResourceAccess = (applicationPermissions.TryGetValue(resourceAppId, out var appPermission) ? appPermission.Select(r => new ResourceAccess { Id = r, Type = "Role" }) : Array.Empty<ResourceAccess>()).Concat(delegatedPermissions.TryGetValue(resourceAppId, out var delegatedPermission) ? delegatedPermission.Select(r =>new ResourceAccess { Id = r, Type = "Scope" }) : Array.Empty<ResourceAccess>()).ToArray()
			}).ToArray();
	}
}
