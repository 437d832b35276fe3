/*
 * Reads application registrations, service principals, OAuth2 permission grants and app role
 * assignments from Microsoft Graph through the inherited Client, and turns them into report rows:
 * credential expirations, consent reports, consent signals, registration hygiene and a tenant-wide
 * consent audit with risk levels. Each Graph call runs the async request inside Task.Run and
 * blocks on Result or Wait, so every public method is synchronous. Collection reads walk all pages
 * with a PageIterator whose callback appends each item to a local list. Per-application reports
 * find the app's own service principal to learn which scopes and app roles it holds, then resolve
 * each requested permission id to a name through the resource's service principal, cached in a
 * dictionary created anew for each public call. The audit and consent-state reports instead load
 * all service principals and all grants once, group the grants by client id, and skip
 * Microsoft-owned principals that have no delegated grants.
 */
using Azure.Identity;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

/// <summary>
/// Application expirations
/// </summary>
public class MicrosoftGraphApiClientApplications : MicrosoftGraphApiClient
{
    /// <summary>
    /// Passes the credentials and tenant straight to the base client; no other setup happens here,
    /// and no state is kept between calls beyond what the base holds.
    /// </summary>
    public MicrosoftGraphApiClientApplications(string clientId, string clientSecret, string tenantId) : base(clientId, clientSecret, tenantId)
    {
    }
    /// <summary>
    /// Gets all ServicePrincipals with Credentials
    /// </summary>
    /// <returns></returns>
    public ICollection<ServicePrincipal> GetServicePrincipalsWithCredentials()
    {
        // Filled only by the page iterator callback below, so it is complete only after
        // IterateAsync has finished.
        List<ServicePrincipal> servicePrincipals = new();

        // Blocks for the first page of all service principals with every default property; the
        // null-forgiving operator relies on Graph returning a body.
        var response = Task.Run(async () => await Client.ServicePrincipals.GetAsync()).Result;

        // The callback returns true for each item, which tells the iterator to keep following
        // next-page links until the collection ends; returning false would stop early and truncate
        // the list.
        var pageIterator = PageIterator<ServicePrincipal, ServicePrincipalCollectionResponse>
            .CreatePageIterator(Client, response!, (application) =>
            {
                servicePrincipals.Add(application);
                return true; // continue iterating to all applications page
            });
        // Must complete before the filter below runs, because the list is only populated by the
        // callback during iteration.
        Task.Run(async () => await pageIterator.IterateAsync()).Wait();


        // Keeps principals that have a display name and at least one key or password credential;
        // empty credential arrays are treated the same as null ones, so such a principal is
        // dropped.
        return servicePrincipals.ToList().Where(p => p.DisplayName != null && 
                                                    ((p.KeyCredentials != null && p.KeyCredentials.Any()) ||
                                                     (p.PasswordCredentials != null && p.PasswordCredentials.Any()))
        ).ToList();
    }

    /// <summary>
    /// Gets all Application Registrations with Credentials
    /// </summary>
    /// <returns></returns>
    public ICollection<Application> GetApplicationsWithCredentials()
    {
        List<Application> applications = new();


        // Same pattern as for service principals: first page without $select, then every following
        // page through the iterator.
        var response = Task.Run(async () => await Client.Applications.GetAsync()).Result;

        var pageIterator = PageIterator<Application, ApplicationCollectionResponse>
            .CreatePageIterator(Client, response!, (application) =>
            {
                applications.Add(application);
                return true;
            });
        Task.Run(async () => await pageIterator.IterateAsync()).Wait();


        // Same filter as for service principals: only named applications with at least one
        // certificate or secret are returned.
        return applications.ToList().Where(p => p.DisplayName != null &&
                                               ((p.KeyCredentials != null && p.KeyCredentials.Any()) ||
                                                (p.PasswordCredentials != null && p.PasswordCredentials.Any()))).ToList();
    }

    /// <summary>
    /// Gets the ApplicationExpiration from Enterprise Applications
    /// </summary>
    /// <returns></returns>
    public ICollection<ApplicationExpiration> GetEnterpriseApplicationsExpirations()
    {

        // Only key credentials whose Usage equals "Sign" exactly (a case-sensitive comparison) and
        // that have an end date become rows, and password credentials are not reported here.
        // SelectMany flattens the per-principal sequences, so a principal with two signing
        // certificates yields two rows and one holding only secrets yields none.
        return GetServicePrincipalsWithCredentials()
            .Where(p => 
            p.KeyCredentials != null && p.KeyCredentials.Any()).Select(
            p => p.KeyCredentials.Where(credential => credential != null && credential.Usage == "Sign" && credential.EndDateTime.HasValue).Select(
                c => new ApplicationExpiration()
                {
                    AppDisplayName = p.DisplayName,
                    ApplicationId = p.AppId,
                    ResourceType = ApplicationResourceType.EnterpriseApplication,
                    ExpirationType = ApplicationExpirationType.SigningCertificate,
                    ExpirationDate = c.EndDateTime.Value.UtcDateTime,
                    DisplayName = c.DisplayName
                })).SelectMany(e => e).ToArray();
    }

    /// <summary>
    /// Gets the ApplicationExpirations from the App Registrations
    /// </summary>
    /// <returns></returns>
    public ICollection<ApplicationExpiration> GetApplicationRegistrationsExpirations()
    {
        // Materialised once so both the certificate and the password queries below enumerate the
        // same fetched list rather than calling Graph twice.
        var applications = GetApplicationsWithCredentials();

        // Certificate rows (any Usage, unlike enterprise applications) and password rows are built
        // separately, each requiring an end date, and Union merges them while dropping items that
        // ApplicationExpiration's equality treats as the same. An app with one certificate and two
        // dated secrets yields up to three rows.
        return applications.Where(p =>
            p.KeyCredentials != null && p.KeyCredentials.Any()).Select(
            p => p.KeyCredentials.Where(credential => credential != null && credential.EndDateTime.HasValue).Select(
                c => new ApplicationExpiration()
                {
                    AppDisplayName = p.DisplayName,
                    ApplicationId = p.AppId,
                    ResourceType = ApplicationResourceType.Application,
                    ExpirationType = ApplicationExpirationType.Certificate,
                    ExpirationDate = c.EndDateTime.Value.UtcDateTime,
                    DisplayName = c.DisplayName
                })).SelectMany(e => e).Union(applications.Where(p =>
            p.PasswordCredentials != null && p.PasswordCredentials.Any()).Select(
            p => p.PasswordCredentials.Where(credential => credential != null && credential.EndDateTime.HasValue).Select(
                c => new ApplicationExpiration()
                {
                    AppDisplayName = p.DisplayName,
                    ApplicationId = p.AppId,
                    ResourceType = ApplicationResourceType.Application,
                    ExpirationType = ApplicationExpirationType.Password,
                    ExpirationDate = c.EndDateTime.Value.UtcDateTime,
                    DisplayName = c.DisplayName
                })).SelectMany(e => e)).ToArray();
    }

    /// <summary>
    /// Gets consented applications report
    /// </summary>
    /// <returns></returns>
    public ICollection<ConsentedAppReportItem> GetConsentedAppsReport()
    {
        // Full application objects are needed here because credentials and Notes are read further
        // down.
        var applications = GetAllApplications();
        // Shared across all apps in this call so each resource service principal is fetched from
        // Graph at most once; keys are resource appIds compared case-insensitively, and failed
        // lookups are stored as null.
        var spCache = new Dictionary<string, ServicePrincipal?>(StringComparer.OrdinalIgnoreCase);
        var report = new List<ConsentedAppReportItem>();

        foreach (var app in applications)
        {
            // Apps that request no permissions produce no row in this report.
            if (app.RequiredResourceAccess == null || !app.RequiredResourceAccess.Any())
                continue;

            // The app's own service principal holds the grants; if it does not exist or the lookup
            // fails, appSp is null, both granted sets come back empty and every permission is
            // labelled Not granted.
            var appSp = GetAppServicePrincipal(app.AppId!);
            var grantedScopes = GetGrantedDelegatedScopes(appSp?.Id);
            var grantedAppRoleIds = GetGrantedAppRoleIds(appSp?.Id);
            // Each entry has the form name/Granted or name/Not granted.
            var permissionsWithStatus = ResolvePermissionsWithStatus(app, spCache, grantedScopes, grantedAppRoleIds);
            // Can still be empty when every resource entry of the app lists no access items, in
            // which case no row is added.
            if (!permissionsWithStatus.Any())
                continue;

            // Ordinal suffix test: an entry such as Mail.Read/Not granted does not end with
            // /Granted, so a single ungranted permission makes AdminConsented false.
            var allGranted = permissionsWithStatus.All(p => p.EndsWith("/Granted", StringComparison.Ordinal));
            // Earliest end date across both secrets and certificates; an app with no dated
            // credential gets an empty Expiration string.
            var expirationDate = GetEarliestAppCredentialExpiration(app);

            report.Add(new ConsentedAppReportItem
            {
                ApplicationName = app.DisplayName ?? string.Empty,
                Permissions = string.Join(", ", permissionsWithStatus),
                AdminConsented = allGranted,
                Expiration = expirationDate.HasValue ? expirationDate.Value.ToString("yyyy-MM-dd") : string.Empty,
                Justification = app.Notes ?? string.Empty
            });
        }

        return report;
    }

    /// <summary>
    /// Gets raw signals for every app registration's requested permissions, resolved to stable identifier strings.
    /// The caller is responsible for grading these against the policy.
    /// </summary>
    public ICollection<AppConsentSignalItem> GetAppConsentSignals()
    {
        var result = new List<AppConsentSignalItem>();
        var spCache = new Dictionary<string, ServicePrincipal?>(StringComparer.OrdinalIgnoreCase);

        // Apps come from a reduced query, so only appId, displayName and requiredResourceAccess
        // are populated; unlike the consented-apps report, apps requesting nothing still get a row
        // with an empty permission array.
        foreach (var app in GetApplicationsForConsentSignals())
        {
            // AppId is non-empty here because GetApplicationsForConsentSignals drops applications
            // without one.
            var appSp = GetAppServicePrincipal(app.AppId!);
            var grantedScopes = GetGrantedDelegatedScopes(appSp?.Id);
            var grantedAppRoleIds = GetGrantedAppRoleIds(appSp?.Id);
            // Returns names without status suffixes plus the flag for an ungranted admin-consent
            // permission.
            var resolved = ResolveRequestedPermissions(app, spCache, grantedScopes, grantedAppRoleIds);
            result.Add(new AppConsentSignalItem
            {
                AppId = app.AppId,
                DisplayName = app.DisplayName,
                RequestedPermissions = resolved.Permissions,
                RequiresAdminConsent = resolved.RequiresAdminConsent
            });
        }

        return result;
    }

    private ICollection<Application> GetApplicationsForConsentSignals()
    {
        var result = new List<Application>();

        // $select limits each application to three fields, so any other property on the returned
        // objects is null.
        var response = Task.Run(async () => await Client.Applications.GetAsync(cfg =>
        {
            cfg.QueryParameters.Select = new[] { "appId", "displayName", "requiredResourceAccess" };
        })).Result;

        var pageIterator = PageIterator<Application, ApplicationCollectionResponse>
            .CreatePageIterator(Client, response!, (application) =>
            {
                // Applications without an AppId are skipped so later filter queries always have a
                // value to compare.
                if (!string.IsNullOrEmpty(application.AppId))
                    result.Add(application);
                return true;
            });
        Task.Run(async () => await pageIterator.IterateAsync()).Wait();
        return result;
    }

    /// <summary>
    /// Gets the list of all applications
    /// </summary>
    /// <returns></returns>
    private ICollection<Application> GetAllApplications()
    {
        List<Application> applications = new();

        // No $select, so all default properties are loaded, including credentials, platform
        // settings and notes that the reports read.
        var response = Task.Run(async () => await Client.Applications.GetAsync()).Result;

        var pageIterator = PageIterator<Application, ApplicationCollectionResponse>
            .CreatePageIterator(Client, response!, (app) =>
            {
                applications.Add(app);
                return true;
            });
        Task.Run(async () => await pageIterator.IterateAsync()).Wait();

        // Only applications with a display name are returned.
        return applications.ToList().Where(a => a.DisplayName != null).ToList();
    }

    /// <summary>
    /// Resolves the list of permission descriptors (name + granted status) for an application.
    /// </summary>
    private List<string> ResolvePermissionsWithStatus(Application app, Dictionary<string, ServicePrincipal?> resourceSpCache, HashSet<string> grantedScopes, HashSet<Guid> grantedAppRoleIds)
    {
        var result = new List<string>();

        // Precondition: app.RequiredResourceAccess must be non-null; GetConsentedAppsReport checks
        // this before calling.
        foreach (var resource in app.RequiredResourceAccess)
        {
            if (resource.ResourceAccess == null || !resource.ResourceAccess.Any())
                continue;

            // One cached lookup per resource, reused for all of that resource's access entries.
            var resourceSp = GetResourceServicePrincipal(resource.ResourceAppId, resourceSpCache);

            foreach (var access in resource.ResourceAccess)
            {
                var permName = ResolvePermissionName(access, resourceSp);
                // Grant state comes from the app's own granted scopes and role ids, not from the
                // resource principal.
                var statusLabel = IsPermissionGranted(access, permName, grantedScopes, grantedAppRoleIds) ? "Granted" : "Not granted";
                result.Add(permName + "/" + statusLabel);
            }
        }

        // Distinct removes repeated entries, such as the same permission listed twice for one
        // resource, and the list is sorted with the default string comparer so output order is
        // stable.
        return result.Distinct().OrderBy(s => s).ToList();
    }

    /// <summary>
    /// Resolves the raw list of permission identifier strings for an application plus a flag indicating whether
    /// any permission requiring admin consent is requested without having been granted. Mirrors the grant-state logic
    /// used by GetConsentedAppsReport but produces plain identifier names (no "/Granted" suffix).
    /// </summary>
    private (string[] Permissions, bool RequiresAdminConsent) ResolveRequestedPermissions(Application app, Dictionary<string, ServicePrincipal?> resourceSpCache, HashSet<string> grantedScopes, HashSet<Guid> grantedAppRoleIds)
    {
        // Unlike ResolvePermissionsWithStatus, this handles a null or empty list itself and
        // returns no permissions with the flag false.
        if (app.RequiredResourceAccess == null || !app.RequiredResourceAccess.Any())
            return (Array.Empty<string>(), false);

        var result = new List<string>();
        var requiresAdminConsent = false;

        foreach (var resource in app.RequiredResourceAccess)
        {
            if (resource.ResourceAccess == null || !resource.ResourceAccess.Any())
                continue;

            var resourceSp = GetResourceServicePrincipal(resource.ResourceAppId, resourceSpCache);

            foreach (var access in resource.ResourceAccess)
            {
                var permName = ResolvePermissionName(access, resourceSp);
                // Stored without any status suffix, so granted and ungranted permissions look the
                // same in the output.
                result.Add(permName);

                // The flag is set only when a permission is both ungranted and one that needs
                // admin consent; a granted Role, or an ungranted scope whose type is not Admin,
                // leaves it false.
                if (!IsPermissionGranted(access, permName, grantedScopes, grantedAppRoleIds) &&
                    PermissionRequiresAdminConsent(access, resourceSp))
                {
                    requiresAdminConsent = true;
                }
            }
        }

        // Deduplicated and sorted like the status list, so identical requests across resources
        // appear once.
        return (result.Distinct().OrderBy(s => s).ToArray(), requiresAdminConsent);
    }

    /// <summary>
    /// True when the requested permission cannot be consented by the owner alone.
    /// </summary>
    /// <remarks>
    /// Application (Role) permissions always require admin consent. Delegated scopes require it when the
    /// resource SP's <c>oauth2PermissionScopes[].type == "Admin"</c> for the matching id.
    /// </remarks>
    private static bool PermissionRequiresAdminConsent(ResourceAccess access, ServicePrincipal? resourceSp)
    {
        if (string.Equals(access.Type, "Role", StringComparison.OrdinalIgnoreCase))
            return true;

        // When the resource principal is unknown or has no scope with this id, the delegated scope
        // is treated as not needing admin consent.
        var scope = resourceSp?.Oauth2PermissionScopes?.FirstOrDefault(s => s.Id == access.Id);
        return scope != null &&
            string.Equals(scope.Type, "Admin", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Determines whether the current scope/role assignment data indicates the permission is already granted.
    /// </summary>
    private static bool IsPermissionGranted(ResourceAccess access, string permissionName, HashSet<string> grantedScopes, HashSet<Guid> grantedAppRoleIds)
    {
        // Roles are matched by id against the app role assignments; anything else is treated as a
        // delegated scope and matched by its resolved name.
        if (string.Equals(access.Type, "Role", StringComparison.OrdinalIgnoreCase))
        {
            return access.Id.HasValue && grantedAppRoleIds.Contains(access.Id.Value);
        }

        // Matching is by name against the case-insensitive set of granted scopes; a permission
        // whose name could not be resolved is a GUID string and will not match a scope name, so it
        // counts as not granted.
        return grantedScopes.Contains(permissionName);
    }

    /// <summary>
    /// Looks up and caches a ServicePrincipal by appId for resource lookups.
    /// </summary>
    private ServicePrincipal? GetResourceServicePrincipal(string resourceAppId, Dictionary<string, ServicePrincipal?> cache)
    {
        // An empty resource id returns null without touching the cache or Graph.
        if (string.IsNullOrEmpty(resourceAppId))
            return null;

        // A cached null is returned as well, so a resource that failed or was not found is not
        // queried again during this call.
        if (cache.TryGetValue(resourceAppId, out var cached))
            return cached;

        try
        {
            var response = Task.Run(async () =>
                await Client.ServicePrincipals.GetAsync(cfg =>
                {
                    // Single quotes are doubled as the OData string literal requires, so an id
                    // containing a quote stays inside the literal.
                    cfg.QueryParameters.Filter = "appId eq '" + resourceAppId.Replace("'", "''") + "'";
                    // Only the fields needed to resolve names and to read scope types are
                    // requested.
                    cfg.QueryParameters.Select = new[] { "id", "appId", "appRoles", "oauth2PermissionScopes" };
                })).Result;

            // The first match is used; no match yields null, which is cached like a failure.
            var sp = response?.Value?.FirstOrDefault();
            cache[resourceAppId] = sp;
            return sp;
        }
        catch
        {
            // Any error is swallowed and cached as null, so permissions of this resource fall back
            // to their raw ids.
            cache[resourceAppId] = null;
            return null;
        }
    }

    /// <summary>
    /// Resolves the permission name from the resource service principal's app roles and OAuth2 scopes.
    /// </summary>
    private static string ResolvePermissionName(ResourceAccess access, ServicePrincipal? resourceSp)
    {
        // Without a resource principal or an id the raw id text is returned, or Unknown when there
        // is no id at all.
        if (resourceSp == null || !access.Id.HasValue)
            return access.Id?.ToString() ?? "Unknown";

        // Role entries are looked up among app roles; every other type is looked up among OAuth2
        // permission scopes.
        if (string.Equals(access.Type, "Role", StringComparison.OrdinalIgnoreCase))
        {
            var matchedRole = resourceSp.AppRoles?.FirstOrDefault(r => r.Id == access.Id);
            // Falls back to the id text when the role is absent from the resource, so the result
            // is never null.
            return matchedRole?.Value ?? access.Id.ToString()!;
        }

        var matchedScope = resourceSp.Oauth2PermissionScopes?.FirstOrDefault(s => s.Id == access.Id);
        return matchedScope?.Value ?? access.Id.ToString()!;
    }

    /// <summary>
    /// Gets the ServicePrincipal created from the application's AppId (the app's local instance).
    /// </summary>
    private ServicePrincipal? GetAppServicePrincipal(string appId)
    {
        try
        {
            var response = Task.Run(async () =>
                await Client.ServicePrincipals.GetAsync(cfg =>
                {
                    // A null appId makes the filter compare against an empty literal, which
                    // matches nothing and yields null.
                    cfg.QueryParameters.Filter = "appId eq '" + appId?.Replace("'", "''") + "'";
                    cfg.QueryParameters.Select = new[] { "id", "appId", "notes" };
                })).Result;

            return response?.Value?.FirstOrDefault();
        }
        catch
        {
            // Any error yields null, so the caller's granted scope and role sets end up empty.
            return null;
        }
    }

    /// <summary>
    /// Gets all delegated scope names granted to a service principal.
    /// </summary>
    private HashSet<string> GetGrantedDelegatedScopes(string? servicePrincipalId)
    {
        // Case-insensitive so a scope requested as User.Read matches a grant written as user.read.
        var granted = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        // Apps without a service principal have no grants to read.
        if (string.IsNullOrEmpty(servicePrincipalId))
            return granted;

        try
        {
            var response = Task.Run(async () =>
                await Client.Oauth2PermissionGrants.GetAsync(cfg =>
                {
                    // Grants are filtered by clientId, the object id of the client service
                    // principal, not by appId.
                    cfg.QueryParameters.Filter = "clientId eq '" + servicePrincipalId.Replace("'", "''") + "'";
                })).Result;

            if (response?.Value == null)
                return granted;

            foreach (var grant in response.Value)
            {
                // Grants with a blank scope string add nothing.
                if (string.IsNullOrWhiteSpace(grant.Scope))
                    continue;

                // Scope strings are space-separated; a value of openid and User.Read separated by
                // two spaces adds two entries, the empty piece being removed.
                foreach (var scope in grant.Scope.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                {
                    granted.Add(scope);
                }
            }
        }
        catch
        {
            // If we can't read grants, fall back to empty set
        }

        // On any Graph error the set is returned with whatever was added before the failure,
        // usually nothing.
        return granted;
    }

    /// <summary>
    /// Gets all app role IDs assigned to a service principal.
    /// </summary>
    private HashSet<Guid> GetGrantedAppRoleIds(string? servicePrincipalId)
    {
        var granted = new HashSet<Guid>();

        if (string.IsNullOrEmpty(servicePrincipalId))
            return granted;

        try
        {
            // App role assignments of this principal list the role ids it has been assigned on
            // resources.
            var response = Task.Run(async () =>
                await Client.ServicePrincipals[servicePrincipalId].AppRoleAssignments.GetAsync()).Result;

            if (response?.Value == null)
                return granted;

            foreach (var assignment in response.Value)
            {
                // Assignments without a role id are ignored.
                if (assignment.AppRoleId.HasValue)
                {
                    granted.Add(assignment.AppRoleId.Value);
                }
            }
        }
        catch
        {
            // If we can't read assignments, fall back to empty set
        }

        return granted;
    }

    /// <summary>
    /// Gets the earliest credential expiration for an application.
    /// </summary>
    private static DateTime? GetEarliestAppCredentialExpiration(Application app)
    {
        // Collects UTC end dates from secrets and certificates; credentials without an end date
        // are skipped.
        var dates = new List<DateTime>();

        if (app.PasswordCredentials != null)
        {
            dates.AddRange(app.PasswordCredentials
                .Where(c => c.EndDateTime.HasValue)
                .Select(c => c.EndDateTime!.Value.UtcDateTime));
        }

        if (app.KeyCredentials != null)
        {
            dates.AddRange(app.KeyCredentials
                .Where(c => c.EndDateTime.HasValue)
                .Select(c => c.EndDateTime!.Value.UtcDateTime));
        }

        // Returns the minimum over both kinds, or null when neither list has a dated credential.
        return dates.Any() ? dates.Min() : null;
    }

    /// <summary>
    /// Gets application registrations with redirect URI details, credential lifetimes, owner counts and publisher domain.
    /// </summary>
    public ICollection<AppRegistrationHygieneItem> GetAppRegistrationsHygiene()
    {
        // Every named application gets a row here, whether or not it has credentials or
        // permissions.
        var applications = GetAllApplications();
        // One resource cache for the whole report, shared by all applications.
        var spCache = new Dictionary<string, ServicePrincipal?>(StringComparer.OrdinalIgnoreCase);
        var report = new List<AppRegistrationHygieneItem>();

        foreach (var app in applications)
        {
            // Redirect URIs
            var redirectUris = new List<string>();
            // Redirect URIs from web, single-page and public-client platforms are merged into one
            // list for both the insecure check and the output.
            if (app.Web?.RedirectUris != null) redirectUris.AddRange(app.Web.RedirectUris);
            if (app.Spa?.RedirectUris != null) redirectUris.AddRange(app.Spa.RedirectUris);
            if (app.PublicClient?.RedirectUris != null) redirectUris.AddRange(app.PublicClient.RedirectUris);

            // A URI is flagged if it contains a wildcard anywhere, or uses the http scheme and
            // does not contain localhost anywhere in its text; https URIs without a wildcard are
            // never flagged.
            var hasInsecureRedirectUri = redirectUris.Any(u =>
                u != null &&
                (u.Contains("*") || (u.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !u.Contains("localhost"))));

            // Credentials
            var credentials = new List<AppCredentialInfo>();
            if (app.PasswordCredentials != null)
            {
                // LifetimeDays truncates toward zero, so a span of 364.9 days becomes 364, and is
                // null when either date is missing.
                credentials.AddRange(app.PasswordCredentials.Select(c => new AppCredentialInfo
                {
                    Type = "ClientSecret",
                    DisplayName = c.DisplayName,
                    StartDateTime = c.StartDateTime?.UtcDateTime,
                    EndDateTime = c.EndDateTime?.UtcDateTime,
                    LifetimeDays = c.StartDateTime.HasValue && c.EndDateTime.HasValue
                        ? (int)(c.EndDateTime.Value - c.StartDateTime.Value).TotalDays
                        : null
                }));
            }
            if (app.KeyCredentials != null)
            {
                // Certificates use the same lifetime rule as secrets but carry the Certificate
                // type.
                credentials.AddRange(app.KeyCredentials.Select(c => new AppCredentialInfo
                {
                    Type = "Certificate",
                    DisplayName = c.DisplayName,
                    StartDateTime = c.StartDateTime?.UtcDateTime,
                    EndDateTime = c.EndDateTime?.UtcDateTime,
                    LifetimeDays = c.StartDateTime.HasValue && c.EndDateTime.HasValue
                        ? (int)(c.EndDateTime.Value - c.StartDateTime.Value).TotalDays
                        : null
                }));
            }

            // Owners
            var owners = GetApplicationOwners(app.Id);

            // Required permissions (delegated/redeemable consent signals)
            var appSp = GetAppServicePrincipal(app.AppId!);
            // Same grant lookup as the consent reports, through the app's own service principal.
            var grantedScopes = GetGrantedDelegatedScopes(appSp?.Id);
            var grantedAppRoleIds = GetGrantedAppRoleIds(appSp?.Id);
            // Each application resolves its own permissions, reusing the shared cache for resource
            // principals.
            var resolved = ResolveRequestedPermissions(app, spCache, grantedScopes, grantedAppRoleIds);

            // IsPublisherVerified requires a non-empty verified publisher id, not just a publisher
            // object, and blank home page URLs are stored as null.
            report.Add(new AppRegistrationHygieneItem
            {
                AppId = app.AppId,
                DisplayName = app.DisplayName,
                CreatedDateTime = app.CreatedDateTime?.UtcDateTime,
                SignInAudience = app.SignInAudience,
                RedirectUris = redirectUris.ToArray(),
                HasInsecureRedirectUri = hasInsecureRedirectUri,
                ImplicitAccessTokenIssuanceEnabled = app.Web?.ImplicitGrantSettings?.EnableAccessTokenIssuance ?? false,
                ImplicitIdTokenIssuanceEnabled = app.Web?.ImplicitGrantSettings?.EnableIdTokenIssuance ?? false,
                IsFallbackPublicClient = app.IsFallbackPublicClient ?? false,
                Credentials = credentials.ToArray(),
                OwnerCount = owners.Count,
                Owners = owners.ToArray(),
                PublisherDomain = app.PublisherDomain,
                PublisherDisplayName = app.VerifiedPublisher?.DisplayName,
                IsPublisherVerified = app.VerifiedPublisher != null && !string.IsNullOrEmpty(app.VerifiedPublisher.VerifiedPublisherId),
                HomePageUrl = NullIfBlank(app.Web?.HomePageUrl),
                RequestedPermissions = resolved.Permissions,
                HasUngrantedAdminConsentPermission = resolved.RequiresAdminConsent
            });
        }

        return report;
    }

    /// <summary>
    /// Well-known permission names (Microsoft Graph + Exchange) that enable email exfiltration,
    /// tenant takeover, or directory destruction when granted tenant-wide.
    /// </summary>
    private static readonly HashSet<string> HighRiskPermissionNames = new(StringComparer.OrdinalIgnoreCase)
    {
        // Directory/Role manipulation
        "Directory.ReadWrite.All", "RoleManagement.ReadWrite.Directory",
        "AppRoleAssignment.ReadWrite.All", "Application.ReadWrite.All",
        // Mail
        "Mail.Read", "Mail.ReadWrite", "Mail.Send", "MailboxSettings.ReadWrite",
        // SharePoint / files
        "Sites.FullControl.All", "Sites.ReadWrite.All", "Files.ReadWrite.All",
        // Exchange
        "full_access_as_app", "Exchange.ManageAsApp",
        // Writes that don't enable exfiltration on their own but worth flagging
        "User.ReadWrite.All", "Group.ReadWrite.All", "GroupMember.ReadWrite.All",
        "Domain.ReadWrite.All", "Policy.ReadWrite.ConditionalAccess",
        "UserAuthenticationMethod.ReadWrite.All", "PrivilegedAccess.ReadWrite.AzureAD"
    };

    /// <summary>
    /// Fixed well-known tenant id for the MicrosoftServices tenant. Service principals owned by this tenant are
    /// Microsoft-managed.
    /// </summary>
    private static readonly Guid MicrosoftServicesTenantId = Guid.Parse("f8cdef31-a31e-4b4a-93e4-5f571e91255a");

    /// <summary>
    /// Gets tenant-level consented apps (delegated grants + app role assignments) with risk scoring
    /// and exposed-permission detection.
    /// </summary>
    /// <remarks>
    /// Filters OUT rows where both:
    ///  1) app.AppOwnerOrganizationId = Microsoft's MicrosoftServices tenant (f8cdef31-...), AND
    ///  2) delegated grants is empty.
    /// Microsoft's own SPs with the first-party trust badge are noise, but a Microsoft-tenant SP
    /// that still has a live delegated grant is worth flagging (it's something the BRILALIN could revoke).
    /// Rows without any delegated grant or app role assignment are skipped as well.
    /// </remarks>
    public ICollection<AppConsentAuditItem> GetConsentedAppsAudit(string customerTenantId)
    {
        // A value that does not parse leaves Guid.Empty, which makes IsThirdParty false for every
        // row instead of throwing.
        Guid.TryParse(customerTenantId, out var customerTenantGuid);
        var allSps = GetAllServicePrincipalsBasic();
        // All grants are fetched once and grouped by ClientId, the client service principal's
        // object id, so each principal's grants become a dictionary lookup; grants without a
        // ClientId are dropped.
        var grantsByClient = GetAllOAuth2Grants()
            .Where(g => g.ClientId != null)
            .GroupBy(g => g.ClientId!)
            .ToDictionary(g => g.Key, g => g.ToList(), StringComparer.OrdinalIgnoreCase);
        // Keyed by resource object id, unlike the appId-keyed caches of the per-application
        // reports.
        var resourceSpByIdCache = new Dictionary<string, ServicePrincipal?>(StringComparer.OrdinalIgnoreCase);
        var result = new List<AppConsentAuditItem>();

        foreach (var sp in allSps)
        {
            if (sp.Id == null)
                continue;

            // A principal with no grants leaves the list null.
            grantsByClient.TryGetValue(sp.Id, out var delegatedGrantsList);

            // The pattern match is false when AppOwnerOrganizationId is null, so principals
            // without an owner tenant are never treated as Microsoft-managed.
            var isMicrosoftManaged = sp.AppOwnerOrganizationId is Guid owner &&
                                     owner == MicrosoftServicesTenantId;
            // A null list makes the lifted comparison false, the same as an empty list.
            var hasGrants = delegatedGrantsList?.Count > 0;
            // Skip only when we can be SURE it's a Microsoft-managed SP with nothing to flag:
            //  - declares Microsoft as owner
            //  - zero delegated grants
            var skipMicrosoftManaged = isMicrosoftManaged && !hasGrants;
            if (skipMicrosoftManaged)
                continue;

            // Microsoft-owned principals that reach this point have delegated grants, and their
            // app role assignments are not looked up, so their application permissions stay empty;
            // every other principal costs one assignments call plus one cached call per resource.
            List<string> applicationPermissions = isMicrosoftManaged
                ? new List<string>()
                : ResolveAppRoleNames(sp.Id, resourceSpByIdCache);

            // Nothing granted to this SP, so there is nothing to report.
            if (!hasGrants && applicationPermissions.Count == 0)
                continue;

            // build structured grant views
            var delegatedArray = (delegatedGrantsList ?? new List<OAuth2PermissionGrant>())
                .Select(g => new AppDelegatedGrant
                {
                    ConsentType = g.ConsentType,
                    PrincipalId = g.PrincipalId,
                    Scope = g.Scope
                })
                .ToArray();

            // Collects high-risk names from both application permissions and delegated scopes; the
            // case-insensitive set collapses names that differ only in case.
            var highRiskPerms = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            // The method group reuses the set's case-insensitive Contains as the filter.
            foreach (var perm in applicationPermissions.Where(HighRiskPermissionNames.Contains))
            {
                highRiskPerms.Add(perm);
            }

            bool hasAllPrincipalsHighRiskDelegated = false;
            bool hasHighRiskDelegated = false;
            bool hasAllPrincipalsGrant = false;

            foreach (var g in delegatedArray)
            {
                // Set before the blank-scope check, so an AllPrincipals grant with an empty scope
                // still counts toward a Medium rating.
                var isAll = string.Equals(g.ConsentType, "AllPrincipals", StringComparison.OrdinalIgnoreCase);
                hasAllPrincipalsGrant |= isAll;
                if (string.IsNullOrWhiteSpace(g.Scope))
                    continue;
                // Splitting without options and then dropping empty strings has the same effect as
                // removing empty entries.
                foreach (var scope in g.Scope.Split(' ', StringSplitOptions.None).Where(s => s.Length > 0))
                {
                    if (HighRiskPermissionNames.Contains(scope))
                    {
                        highRiskPerms.Add(scope);
                        if (isAll) hasAllPrincipalsHighRiskDelegated = true;
                        else hasHighRiskDelegated = true;
                    }
                }
            }

            // True exactly when at least one high-risk name came from the application permissions
            // above.
            bool hasHighRiskApp = applicationPermissions.Any(HighRiskPermissionNames.Contains);

            string risk;
            // Example: an application permission Mail.Read, or an AllPrincipals grant containing
            // Mail.Send, gives High; a per-user grant containing Mail.Send, or an AllPrincipals
            // grant of only User.Read, gives Medium; a per-user grant of only User.Read gives Low.
            if (hasHighRiskApp || hasAllPrincipalsHighRiskDelegated)
                risk = "High";
            else if (hasHighRiskDelegated || hasAllPrincipalsGrant)
                risk = "Medium";
            else
                risk = "Low";

            // IsThirdParty needs a known owner tenant and a parsed customer tenant id that differs
            // from it; the owner id is written in hyphenated D format.
            result.Add(new AppConsentAuditItem
            {
                ServicePrincipalId = sp.Id,
                AppId = sp.AppId,
                DisplayName = sp.DisplayName,
                AppOwnerOrganizationId = sp.AppOwnerOrganizationId?.ToString("D"),
                IsThirdParty = sp.AppOwnerOrganizationId is not null &&
                               customerTenantGuid != Guid.Empty &&
                               sp.AppOwnerOrganizationId != customerTenantGuid,
                AccountEnabled = sp.AccountEnabled,
                DelegatedGrants = delegatedArray,
                ApplicationPermissions = applicationPermissions.ToArray(),
                HighRiskPermissions = highRiskPerms.OrderBy(s => s).ToArray(),
                RiskLevel = risk,
                PublisherDisplayName = sp.VerifiedPublisher?.DisplayName,
                IsPublisherVerified = sp.VerifiedPublisher != null &&
                                       !string.IsNullOrEmpty(sp.VerifiedPublisher.VerifiedPublisherId),
                HomePageUrl = NullIfBlank(sp.Homepage)
            });
        }

        return result;
    }

    /// <summary>
    /// Gets all service principals with basic identification plus tenant consent metadata,
    /// for the specific consent-state report.
    /// </summary>
    /// <remarks>
    /// Filters OUT rows where app.AppOwnerOrganizationId = Microsoft's tenant AND the SP has no
    /// delegated grants. Those are Microsoft's own first-party SPs (Outlook, SharePoint,
    /// Exchange, Graph, etc.) that have not been individually consented by the customer.
    /// Microsoft tenant SPs with a delegated grant are still surfaced (the customer is using
    /// them).
    /// </remarks>
    public ICollection<ServicePrincipalConsentItem> GetServicePrincipalsConsentState(string customerTenantId)
    {
        // Uses the same bulk loading as the audit, but makes no per-principal Graph calls.
        var allSps = GetAllServicePrincipalsBasic();
        var grantsByClient = GetAllOAuth2Grants()
            .Where(g => g.ClientId != null)
            .GroupBy(g => g.ClientId!)
            .ToDictionary(g => g.Key, g => g.ToList(), StringComparer.OrdinalIgnoreCase);
        var result = new List<ServicePrincipalConsentItem>();

        foreach (var sp in allSps)
        {
            // Principals missing either id are skipped, so every row has an AppId.
            if (sp.Id == null || sp.AppId == null)
                continue;

            grantsByClient.TryGetValue(sp.Id, out var delegatedGrantsList);

            var isMicrosoftManaged = sp.AppOwnerOrganizationId is Guid owner &&
                                     owner == MicrosoftServicesTenantId;
            var hasDelegatedGrants = delegatedGrantsList?.Count > 0;
            // Same skip rule as the audit: Microsoft-owned principals appear only when they hold
            // at least one delegated grant.
            if (isMicrosoftManaged && !hasDelegatedGrants)
                continue;

            // AdminConsented is true when any grant is tenant-wide (AllPrincipals); app role
            // assignments are not considered here.
            var adminConsented = delegatedGrantsList != null &&
                delegatedGrantsList.Any(g => string.Equals(g.ConsentType, "AllPrincipals", StringComparison.OrdinalIgnoreCase));

            result.Add(new ServicePrincipalConsentItem
            {
                AppId = sp.AppId,
                DisplayName = sp.DisplayName,
                AdminConsented = adminConsented
            });
        }

        return result;
    }

    /// <summary>
    /// Gets human-readable owner identifiers (UPN or display name) for an Application object.
    /// </summary>
    private List<string> GetApplicationOwners(string? applicationObjectId)
    {
        var owners = new List<string>();

        // Called with the application's object id, not its appId; an empty id returns no owners
        // without a Graph call.
        if (string.IsNullOrEmpty(applicationObjectId))
            return owners;

        try
        {
            // Only the first response of the owners collection is read.
            var response = Task.Run(async () =>
                await Client.Applications[applicationObjectId].Owners.GetAsync()).Result;

            if (response?.Value == null)
                return owners;

            foreach (var owner in response.Value)
            {
                // Users are shown by user principal name, then display name, then object id.
                if (owner is Microsoft.Graph.Models.User user)
                {
                    owners.Add(user.UserPrincipalName ?? user.DisplayName ?? user.Id);
                }
                else if (owner is Microsoft.Graph.Models.ServicePrincipal sp)
                {
                    // Service principal owners are shown by display name, falling back to object
                    // id.
                    owners.Add(sp.DisplayName ?? sp.Id);
                }
                else if (owner?.Id != null)
                {
                    // Other directory object types fall back to their id, and owners without an id
                    // are skipped.
                    owners.Add(owner.Id);
                }
            }
        }
        catch
        {
            // Owners endpoint optional; skip silently
        }

        // Empty when the lookup fails, which the hygiene report shows as an owner count of zero.
        return owners;
    }

    /// <summary>
    /// Returns null if value is null or whitespace, otherwise the value.
    /// </summary>
    private static string? NullIfBlank(string? value)
    {
        return string.IsNullOrWhiteSpace(value) ? null : value;
    }

    /// <summary>
    /// Gets the raw paged ServicePrincipal records (with only the fields we need).
    /// </summary>
    private List<ServicePrincipal> GetAllServicePrincipalsBasic()
    {
        var result = new List<ServicePrincipal>();

        var response = Task.Run(async () => await Client.ServicePrincipals.GetAsync(cfg =>
        {
            // Only the fields read by the audit and consent-state reports are requested, so other
            // properties on these objects are null.
            cfg.QueryParameters.Select = new[]
            {
                "id", "appId", "displayName", "accountEnabled",
                "appOwnerOrganizationId", "verifiedPublisher", "homepage"
            };
        })).Result;

        // Every page is followed, so the list holds every service principal in the tenant.
        var pageIterator = PageIterator<ServicePrincipal, ServicePrincipalCollectionResponse>
            .CreatePageIterator(Client, response!, (principal) =>
            {
                result.Add(principal);
                return true;
            });
        Task.Run(async () => await pageIterator.IterateAsync()).Wait();

        return result;
    }

    /// <summary>
    /// Gets all OAuth2 permission grants tenant-wide.
    /// </summary>
    private List<OAuth2PermissionGrant> GetAllOAuth2Grants()
    {
        var result = new List<OAuth2PermissionGrant>();

        // No filter, so this returns every delegated grant in the tenant across all pages.
        var response = Task.Run(async () =>
            await Client.Oauth2PermissionGrants.GetAsync()).Result;

        var pageIterator = PageIterator<OAuth2PermissionGrant, OAuth2PermissionGrantCollectionResponse>
            .CreatePageIterator(Client, response!, (grant) =>
            {
                result.Add(grant);
                return true;
            });
        Task.Run(async () => await pageIterator.IterateAsync()).Wait();

        return result;
    }

    /// <summary>
    /// Resolves the names of application-role assignments of a service principal.
    /// </summary>
    private List<string> ResolveAppRoleNames(string servicePrincipalId, Dictionary<string, ServicePrincipal?> resourceSpByIdCache)
    {
        var roles = new List<string>();

        // No try/catch here, so a failure to read assignments propagates out of
        // GetConsentedAppsAudit through the blocking call.
        var response = Task.Run(async () =>
            await Client.ServicePrincipals[servicePrincipalId].AppRoleAssignments.GetAsync()).Result;

        if (response?.Value == null)
            return roles;

        foreach (var assignment in response.Value)
        {
            // Both the role id and the resource id are required to name the role; other
            // assignments are ignored.
            if (assignment.AppRoleId.HasValue && assignment.ResourceId.HasValue)
            {
                // Converted to the hyphenated D format so cache keys match the string ids Graph
                // uses.
                var resourceSp = GetServicePrincipalByObjectId(assignment.ResourceId.Value.ToString("D"), resourceSpByIdCache);
                var matchedRole = resourceSp?.AppRoles?.FirstOrDefault(r => r.Id == assignment.AppRoleId);
                // Falls back to the role id text when the resource or role cannot be found.
                roles.Add(matchedRole?.Value ?? assignment.AppRoleId.Value.ToString("D"));
            }
        }

        // Case-insensitive Distinct, so the same role name from two assignments appears once.
        return roles.Distinct(StringComparer.OrdinalIgnoreCase).ToList();
    }

    /// <summary>
    /// Looks up a service principal by its object id (not app id) using a per-call cache.
    /// </summary>
    private ServicePrincipal? GetServicePrincipalByObjectId(string objectId, Dictionary<string, ServicePrincipal?> cache)
    {
        if (string.IsNullOrEmpty(objectId))
            return null;

        // A cached null is returned too, so a missing or failing resource is not requested again
        // during this audit.
        if (cache.TryGetValue(objectId, out var cached))
            return cached;

        try
        {
            var response = Task.Run(async () =>
                await Client.ServicePrincipals[objectId].GetAsync(cfg =>
                {
                    cfg.QueryParameters.Select = new[] { "id", "appId", "displayName", "appRoles" };
                })).Result;

            // The response is cached even when null, so later lookups of the same id reuse it.
            cache[objectId] = response;
            return response;
        }
        catch
        {
            // Any error is cached as null, making role names from this resource fall back to their
            // ids.
            cache[objectId] = null;
            return null;
        }
    }
}
