/*
 * Provisions, inspects and maintains a per-tenant Entra ID application used for Teams presence. It
 * also holds the shared exception wrapper and two directory user reads. Each public method runs
 * its body through RunWithProcessException, so any failure inside, including argument checks, is
 * rethrown as a business error exception tagged with the operation name. Creation builds a Graph
 * applications client from the partner credentials, finds or creates the app by display name, sets
 * its permissions, adds a secret, consents application roles and then grades the result.
 * Validation, lookup, rotation and secret deletion instead resolve the app by client id through
 * CreateLocalTalleRexAppClient. Create, validate and lookup share
 * CheckTeamsPresenceAppMissingPermissions, which writes into a caller-owned diagnostics list and
 * returns the gaps that decide IsCompliant, and rotation returns prior key ids for the caller to
 * pass to DeleteTeamsPresenceAppPasswords.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Applications;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Extensions;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.SharePointOnlineServices;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
    /// <summary>
    /// Wrapper for all Microsoft Online Services
    /// </summary>
    public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices, ISharePointOnlineService, IExchangeOnlineServer, ITeamsService
    {
        /// <summary>
        /// Runs the provisioning steps in a fixed order: resolve or create the app, overwrite its
        /// required permissions, add a secret, get the service principal, consent application
        /// roles, re-read the app and grade it. Each call adds a new secret even when an existing
        /// app is reused, so repeated calls leave several secrets on the app. This method itself
        /// checks tenantId only through the final Guid.Parse, after the Graph changes above have
        /// been made.
        /// </summary>
        public TeamsPresenceAppInfo CreateTeamsPresenceApp(string tenantId, string displayName) =>
            RunWithProcessException(() =>
            {
                // Blank or whitespace names fall back to a fixed default; other names are trimmed
                // before both the lookup and the creation, so surrounding spaces never lead to a
                // second app.
                string resolvedName = string.IsNullOrWhiteSpace(displayName) ? "ContosoPBX" : displayName.Trim();

                // Built from the partner-level credential fields rather than through
                // CreateLocalTalleRexAppClient, unlike the other Teams presence methods in this
                // file.
                var clientApplications = new GraphRestApiClientApplications(
                    TalleRexApplicationDisplayName, CSPartnerId, tenantId,
                    TalleRexApplicationClientId, TalleRexApplicationClientSecret,
                    ApiAuthRefreshToken, HttpClientFactory);

                // Find the existing Teams_Presence_App in this tenant, or create it.
                Application? application = clientApplications.GetApplications(resolvedName).FirstOrDefault();

                // When several applications share the name, the FirstOrDefault above picks the
                // first one returned and the others are left untouched.
                if (application is null)
                {
                    application = clientApplications.CreateApplication(
                        new Application { DisplayName = resolvedName });

                    // Blocks the calling thread for 30 seconds, and only on the create path;
                    // reusing an existing application skips this wait before the update below.
                    System.Threading.Thread.Sleep(30000);
                }

                // Replace required resource access with the presence permission set.
                clientApplications.UpdateApplication(
                    new Application
                    {
                        RequiredResourceAccess = NewApplicationRequiredResourceAccess(
                            TeamsPresenceAppApplicationPermissions,
                            TeamsPresenceAppDelegatedPermissions)
                    },
                    application.Id);

                // The plaintext SecretText of this response becomes the result's ClientSecret, or
                // an empty string when it is absent.
                PasswordCredential credential = clientApplications.AddApplicationPassword(application.Id);

                DateTime? secretExpirationUtc = null;
                // AssumeUniversal treats a date without an offset as UTC and AdjustToUniversal
                // converts one that has an offset, so "2030-01-01T02:00:00+02:00" becomes
                // 2030-01-01 00:00 UTC. An empty or unparsable value leaves the expiry null
                // instead of failing the call.
                if (!string.IsNullOrEmpty(credential.EndDateTime) &&
                    DateTime.TryParse(credential.EndDateTime,
                        CultureInfo.InvariantCulture,
                        DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal,
                        out var secretExpiration))
                {
                    secretExpirationUtc = secretExpiration;
                }

                // Grant admin consent (Role) — also creates client SP if not yet provisioned.
                ServicePrincipal clientServicePrincipal =
                    clientApplications.GetOrCreateServicePrincipal(application.ApplicationId, createIfMissing: true)!;

                // Receives the service principal obtained just above; only the application
                // permission set is passed for consent, while the delegated set was only written
                // into RequiredResourceAccess.
                ApplicationRolesConsent(clientApplications, clientServicePrincipal,
                    TeamsPresenceAppApplicationPermissions);

                // Re-fetch the application to pick up any server-side permission removals
                // that Microsoft silently applied to the requiredResourceAccess list.
                Application freshApplication =
                    clientApplications.GetApplication(application.ApplicationId) ?? application;

                // Re-check to detect any remaining gaps.
                var creationDiagnostics = new List<string>();
                // Grades the re-fetched app, so declarations dropped on the server side show up as
                // missing, while role grants are read through the service principal. An empty list
                // marks the new app compliant.
                var missingPermissions = CheckTeamsPresenceAppMissingPermissions(
                    clientApplications, freshApplication, clientServicePrincipal, creationDiagnostics);

                // ApplicationClientId and the secret come from the originally resolved app and the
                // new credential; freshApplication is used only for grading.
                return new TeamsPresenceAppInfo
                {
                    AzureTenantId = Guid.Parse(tenantId),
                    ApplicationClientId = application.ApplicationId,
                    DisplayName = resolvedName,
                    ClientSecret = credential.SecretText ?? string.Empty,
                    SecretExpirationUtc = secretExpirationUtc,
                    IsCompliant = missingPermissions.Count == 0,
                    MissingPermissions = missingPermissions,
                    Diagnostics = creationDiagnostics
                };
            }, nameof(CreateTeamsPresenceApp));

        /// <summary>
        /// Never returns null from its own code: missing inputs or an unknown app yield a
        /// non-compliant result whose MissingPermissions gives the reason. Of the read paths, only
        /// this one also tests the supplied secret against the token endpoint.
        /// </summary>
        public TeamsPresenceAppInfo? ValidateTeamsPresenceApp(
            string tenantId, string clientId, string clientSecret) =>
            RunWithProcessException(() =>
            {
                // Collected across the whole validation and returned as Diagnostics, except on the
                // early input-check return below, which does not attach it.
                var diagnostics = new List<string>();
                if (string.IsNullOrWhiteSpace(clientId) || string.IsNullOrWhiteSpace(clientSecret))
                {
                    // A tenantId that is not a GUID is tolerated here and reported as Guid.Empty.
                    // The later return paths use Guid.Parse, which throws on such input, and that
                    // failure surfaces through RunWithProcessException.
                    return new TeamsPresenceAppInfo
                    {
                        AzureTenantId = Guid.TryParse(tenantId, out var badId) ? badId : Guid.Empty,
                        ApplicationClientId = clientId ?? string.Empty,
                        IsCompliant = false,
                        MissingPermissions = new List<string> { "ClientId and ClientSecret are required" }
                    };
                }

                // Records which local client identity performs the lookup, showing that the
                // permission check runs with that identity and not with the supplied credentials.
                diagnostics.Add($"validate via local TalleRex-Application clientId={TalleRexTenantApplicationClientId}");

                var client = CreateLocalTalleRexAppClient(tenantId);

                Application? application = client.GetApplication(clientId);
                if (application is null)
                {
                    diagnostics.Add($"GetApplication returned null for clientId={clientId} — app not found in tenant {tenantId}");
                    return new TeamsPresenceAppInfo
                    {
                        AzureTenantId = Guid.Parse(tenantId),
                        ApplicationClientId = clientId,
                        IsCompliant = false,
                        MissingPermissions = new List<string> { "Application not found in the Azure tenant" },
                        Diagnostics = diagnostics
                    };
                }

                // createIfMissing: false keeps validation read-only. A null service principal
                // makes the check report every application role as not consented.
                ServicePrincipal? servicePrincipal = client.GetOrCreateServicePrincipal(clientId, createIfMissing: false);
                var missingPermissions = CheckTeamsPresenceAppMissingPermissions(
                    client, application, servicePrincipal, diagnostics);

                // Probe whether the supplied client_id / client_secret pair authenticates against
                // the customer tenant. This catches the common failure mode where the application
                // exists but the secret was rotated/expired/replaced — which would otherwise be
                // silently reported as "compliant" since CheckTeamsPresenceAppMissingPermissions
                // uses the TalleRex admin credential, not the supplied client credentials.
                string? clientCredentialsError = ProbeClientCredentials(tenantId, clientId, clientSecret);
                // Both outcomes of the probe go into diagnostics, so a passing secret is also
                // visible there.
                diagnostics.Add(clientCredentialsError is null
                    ? "ProbeClientCredentials: token endpoint OK (secret valid)"
                    : $"ProbeClientCredentials: {clientCredentialsError}");
                if (clientCredentialsError is not null)
                {
                    // Inserting at index 0 puts the credential failure ahead of any permission
                    // gaps, so it is the first reason shown and alone makes IsCompliant false even
                    // when all permissions are present.
                    missingPermissions.Insert(0, clientCredentialsError);
                }

                DateTime? secretExpirationUtc = null;
                // Reports the latest end date across all secrets on the app, not the end date of
                // the supplied secret, because the supplied secret is never matched to a key. With
                // end dates 2030-01-01 and 2031-06-30 plus one unparsable value, the result is
                // 2031-06-30 UTC.
                if (application.PasswordCredentials is { Length: > 0 })
                {
                    DateTime latest = application.PasswordCredentials
                        .Select(p => DateTime.TryParse(p.EndDateTime,
                            CultureInfo.InvariantCulture,
                            DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal,
                            out var dt) ? (DateTime?)dt : null)
                        .Where(d => d.HasValue)
                        .Select(d => d!.Value)
                        .DefaultIfEmpty()
                        .Max();

                    // DefaultIfEmpty makes Max return DateTime's default value when no end date
                    // parsed, and that value is mapped back to a null expiry.
                    if (latest != default(DateTime))
                        secretExpirationUtc = latest;
                }

                return new TeamsPresenceAppInfo
                {
                    AzureTenantId = Guid.Parse(tenantId),
                    ApplicationClientId = clientId,
                    DisplayName = application.DisplayName ?? string.Empty,
                    SecretExpirationUtc = secretExpirationUtc,
                    IsCompliant = missingPermissions.Count == 0,
                    MissingPermissions = missingPermissions,
                    Diagnostics = diagnostics
                };
            }, nameof(ValidateTeamsPresenceApp));

        /// <summary>
        /// Read-only lookup that returns null for a blank clientId. It never probes a secret, so
        /// IsCompliant here reflects permissions only.
        /// </summary>
        public TeamsPresenceAppInfo? GetTeamsPresenceApp(string tenantId, string clientId) =>
            RunWithProcessException(() =>
            {
                if (string.IsNullOrWhiteSpace(clientId))
                    return null;

                var diagnostics = new List<string>();
                var client = CreateLocalTalleRexAppClient(tenantId);

                // The application (client) id is globally unique in Microsoft Entra ID,
                // so GetApplication resolves the app by it.
                Application? application = client.GetApplication(clientId);
                // An app the local client cannot find also returns null, so the caller cannot tell
                // this case apart from a blank clientId.
                if (application is null)
                    return null;

                // createIfMissing: false means a lookup never provisions a service principal;
                // without one, every application role is reported as not consented.
                ServicePrincipal? servicePrincipal = client.GetOrCreateServicePrincipal(clientId, createIfMissing: false);
                var missingPermissions = CheckTeamsPresenceAppMissingPermissions(
                    client, application, servicePrincipal, diagnostics);

                // Same latest-expiry computation as in ValidateTeamsPresenceApp; the two copies
                // must stay alike for both methods to report the same expiry for one app.
                DateTime? secretExpirationUtc = null;
                if (application.PasswordCredentials is { Length: > 0 })
                {
                    DateTime latest = application.PasswordCredentials
                        .Select(p => DateTime.TryParse(p.EndDateTime,
                            CultureInfo.InvariantCulture,
                            DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal,
                            out var dt) ? (DateTime?)dt : null)
                        .Where(d => d.HasValue)
                        .Select(d => d!.Value)
                        .DefaultIfEmpty()
                        .Max();

                    if (latest != default(DateTime))
                        secretExpirationUtc = latest;
                }

                return new TeamsPresenceAppInfo
                {
                    AzureTenantId = Guid.Parse(tenantId),
                    ApplicationClientId = clientId,
                    DisplayName = application.DisplayName ?? string.Empty,
                    SecretExpirationUtc = secretExpirationUtc,
                    IsCompliant = missingPermissions.Count == 0,
                    MissingPermissions = missingPermissions,
                    Diagnostics = diagnostics
                };
            }, nameof(GetTeamsPresenceApp));

        /// <summary>
        /// Issues a fresh client secret on the existing Teams_Presence_App, returns its plaintext value,
        /// and lists the keyIds of all previously-active secrets (to be deleted by the caller).
        /// No consent flow is triggered.
        /// </summary>
        public TeamsPresenceAppInfo RotateTeamsPresenceAppSecret(string tenantId, string clientId) =>
            RunWithProcessException(() =>
            {
                // Thrown inside the lambda, so the caller receives it wrapped by
                // RunWithProcessException with this method's name as the code, not as an
                // ArgumentException.
                if (string.IsNullOrWhiteSpace(clientId))
                    throw new ArgumentException("clientId is required.", nameof(clientId));

                var diagnostics = new List<string>
                {
                    $"rotate via local TalleRex-Application clientId={TalleRexTenantApplicationClientId}"
                };
                var client = CreateLocalTalleRexAppClient(tenantId);

                // Resolve the app in the customer tenant by its globally-unique clientId.
                Application? application = client.GetApplication(clientId);
                if (application is null)
                {
                    diagnostics.Add($"GetApplication returned null for clientId={clientId} — app not found in tenant {tenantId}");
                    // Unlike GetTeamsPresenceApp, an unknown app is an error here. The diagnostics
                    // gathered so far are not returned, because no result is built.
                    throw new InvalidOperationException(
                        $"Application {clientId} not found in tenant {tenantId} — cannot rotate secret.");
                }

                // Captured before AddApplicationPassword, so the new key is not in the list and
                // the caller can delete exactly these ids with DeleteTeamsPresenceAppPasswords.
                // Null credentials and empty key ids are skipped.
                var priorKeyIds = (application.PasswordCredentials ?? Array.Empty<PasswordCredential>())
                    .Select(p => p?.KeyId)
                    .Where(k => !string.IsNullOrEmpty(k))
                    .Select(k => k!)
                    .ToList();

                diagnostics.Add($"prior password credentials count={priorKeyIds.Count}");

                // Nothing in this method removes the old secrets; they stay on the app until the
                // caller deletes PriorKeyIds.
                PasswordCredential credential = client.AddApplicationPassword(application.Id);

                DateTime? expiry = null;
                // The same UTC parsing as in creation; a null credential or an unparsable end date
                // leaves the expiry null.
                if (!string.IsNullOrEmpty(credential?.EndDateTime) &&
                    DateTime.TryParse(credential.EndDateTime,
                        CultureInfo.InvariantCulture,
                        DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal,
                        out var dt))
                {
                    expiry = dt;
                }

                // A null expiry formats as an empty value in this line.
                diagnostics.Add($"new secret keyId={credential?.KeyId} expires={expiry:o}");

                // IsCompliant is set to true and MissingPermissions left empty without running the
                // permission check, so this result says nothing about the app's permissions.
                return new TeamsPresenceAppInfo
                {
                    AzureTenantId = Guid.Parse(tenantId),
                    ApplicationClientId = application.ApplicationId,
                    DisplayName = application.DisplayName ?? string.Empty,
                    ClientSecret = credential?.SecretText ?? string.Empty,
                    SecretExpirationUtc = expiry,
                    IsCompliant = true,
                    MissingPermissions = new List<string>(),
                    Diagnostics = diagnostics,
                    PriorKeyIds = priorKeyIds
                };
            }, nameof(RotateTeamsPresenceAppSecret));

        public void DeleteTeamsPresenceAppPasswords(string tenantId, string clientId, string[] keyIds) =>
            RunWithProcessException(() =>
            {
                // A null or empty key list returns before clientId is checked, so nothing is
                // contacted and no error is raised. A blank clientId with keys becomes an argument
                // error wrapped by RunWithProcessException.
                if (keyIds is null || keyIds.Length == 0) return;
                if (string.IsNullOrWhiteSpace(clientId))
                    throw new ArgumentException("clientId is required.", nameof(clientId));

                var client = CreateLocalTalleRexAppClient(tenantId);

                // Resolve the app in the customer tenant by its globally-unique clientId.
                Application? application = client.GetApplication(clientId);
                // A missing app is logged and treated as having nothing to delete, not as an
                // error.
                if (application is null)
                {
                    Log.WriteWarning(
                        $"DeleteTeamsPresenceAppPasswords: application {clientId} not found in tenant {tenantId}; nothing to delete.");
                    return;
                }

                foreach (var keyId in keyIds)
                {
                    // Blank ids are skipped and each removal is tried on its own. A failure is
                    // logged as a warning and the loop moves on, so the caller gets no signal of
                    // which keys remain.
                    if (string.IsNullOrWhiteSpace(keyId)) continue;
                    try
                    {
                        client.RemovePassword(application.Id, keyId);
                        Log.WriteInfo($"DeleteTeamsPresenceAppPasswords: removed keyId={keyId} from appId={clientId}.");
                    }
                    catch (Exception ex)
                    {
                        Log.WriteWarning(
                            $"DeleteTeamsPresenceAppPasswords: failed to remove keyId={keyId} from appId={clientId}: {ex.Message}");
                    }
                }
            }, nameof(DeleteTeamsPresenceAppPasswords));

        /// <summary>
        /// Attempts an OAuth2 client_credentials token request using the supplied client_id / client_secret
        /// against the customer tenant's login endpoint. Returns null when the request succeeds (the
        /// secret works) or a short error reason when it fails (invalid/expired secret, disabled app, etc.).
        /// </summary>
        private string? ProbeClientCredentials(string tenantId, string clientId, string clientSecret)
        {
            // Every failure, including network errors and thrown exceptions, is turned into a
            // short message here, so the probe never throws into ValidateTeamsPresenceApp.
            try
            {
                // tenantId is escaped as a single path segment, so a value containing "/" cannot
                // change the endpoint path.
                string tokenEndpoint =
                    $"https://login.microsoftonline.com/{Uri.EscapeDataString(tenantId)}/oauth2/v2.0/token";
                var http = HttpClientFactory.CreateClient(string.Empty);
                using var form = new System.Net.Http.FormUrlEncodedContent(new[]
                {
                    new System.Collections.Generic.KeyValuePair<string, string>("grant_type", "client_credentials"),
                    new System.Collections.Generic.KeyValuePair<string, string>("client_id", clientId),
                    new System.Collections.Generic.KeyValuePair<string, string>("client_secret", clientSecret),
                    new System.Collections.Generic.KeyValuePair<string, string>(
                        "scope", "https://graph.microsoft.com/.default")
                });
                // Blocks on the asynchronous POST. Any 2xx status counts as a working secret and
                // yields null.
                using var response = http.PostAsync(tokenEndpoint, form).GetAwaiter().GetResult();
                if (response.IsSuccessStatusCode) return null;

                // The body is read only on failure and logged in full, then searched
                // case-insensitively for error markers. The first group maps to the secret label,
                // the second to the id label, and anything else to a generic label with the status
                // code; a 500 without markers gives "Token acquisition failed (HTTP 500)".
                string body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                Log.WriteWarning(
                    $"ProbeClientCredentials: token endpoint returned {(int)response.StatusCode} for clientId={clientId}. Body: {body}");
                // Surface a generic label rather than the raw Microsoft error so the customer
                // dialog stays readable; the response body is already in the log for support.
                if (body.IndexOf("invalid_client", StringComparison.OrdinalIgnoreCase) >= 0
                    || body.IndexOf("AADSTS7000215", StringComparison.OrdinalIgnoreCase) >= 0
                    || body.IndexOf("AADSTS7000222", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return "Client secret is invalid or expired";
                }
                if (body.IndexOf("AADSTS700016", StringComparison.OrdinalIgnoreCase) >= 0
                    || body.IndexOf("AADSTS50059", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return "Application or Tenant ID is invalid";
                }
                return $"Token acquisition failed (HTTP {(int)response.StatusCode})";
            }
            catch (Exception ex)
            {
                Log.WriteWarning($"ProbeClientCredentials: exception during token probe. {ex.Message}");
                return "Could not reach Microsoft identity platform to validate credentials";
            }
        }

        /// <summary>
        /// Returns one readable entry per gap, and all id comparisons ignore case. Application
        /// roles are checked against granted assignments only, matched by AppRoleId without regard
        /// to ResourceId. Delegated scopes are checked against the declared list only.
        /// </summary>
        private List<string> CheckTeamsPresenceAppMissingPermissions(
            GraphRestApiClientApplications client,
            Application application,
            ServicePrincipal? applicationServicePrincipal,
            List<string> diagnostics)
        {
            // Per-item Info logging captured into the local diagnostics list.
            void Emit(string line)
            {
                // Each Emit line goes both to the info log and to the caller's list, so the
                // diagnostics mirror what was logged.
                Log.WriteInfo(line);
                diagnostics.Add(line);
            }

            var missing = new List<string>();

            var declared = application.RequiredResourceAccess
                ?? Array.Empty<RequiredResourceAccess>();
            // Starts empty, so a null service principal or a failed read leaves no grants, and
            // every application role then counts as not consented.
            var assignments = Array.Empty<AppRoleAssignment>();

            if (applicationServicePrincipal is not null)
            {
                // A failure to read grants is recorded as a warning and a diagnostics entry
                // instead of propagating, so the check still returns a list.
                try { assignments = client.GetAppRoleAssignments(applicationServicePrincipal.Id); }
                catch (Exception ex)
                {
                    var line = $"GetAppRoleAssignments threw: {ex.Message}";
                    Log.WriteWarning($"CheckTeamsPresenceAppMissingPermissions: {line}");
                    diagnostics.Add(line);
                }
            }

            string spId = applicationServicePrincipal?.Id ?? "(null)";
            // A summary line first, then one line per declared resource, declared id and granted
            // role, gives a full snapshot for support before the gaps are computed.
            Emit($"appId={application.ApplicationId}, spId={spId}, " +
                 $"declaredResources={declared.Length}, " +
                 $"grantedAppRoleAssignments={assignments.Length}");

            foreach (var rra in declared)
            {
                int declaredCount = rra.ResourceAccess?.Length ?? 0;
                Emit($"declared resource={rra.ResourceAppId} count={declaredCount}");
                if (rra.ResourceAccess is not null)
                {
                    foreach (var ra in rra.ResourceAccess)
                        Emit($"  declared id={ra.Id} type={ra.Type}");
                }
            }
            foreach (var a in assignments)
            {
                Emit($"granted appRoleId={a.AppRoleId} resourceId={a.ResourceId} principalId={a.PrincipalId}");
            }

            // Compliance is determined by what is declared (requiredResourceAccess) AND
            // what has been granted (appRoleAssignments).
            foreach (var roleId in TeamsPresenceAppApplicationPermissions.SelectMany(p => p.Value))
            {
                // If the application permission set lists two role ids and only one appears among
                // the assignments, one "— not admin-consented" entry is added. It uses the label
                // from TeamsPresenceAppPermissionLabels when one exists, or else the raw id.
                bool granted = Array.Exists(assignments,
                    a => string.Equals(a.AppRoleId, roleId, StringComparison.OrdinalIgnoreCase));
                if (!granted)
                {
                    missing.Add(TeamsPresenceAppPermissionLabels.TryGetValue(roleId, out var label)
                        ? label + " — not admin-consented"
                        : roleId + " — not admin-consented");
                }
            }

            // Scope checks run only when the app declares at least one resource. An app with an
            // empty declaration list therefore reports only missing role grants, not missing
            // scopes.
            if (declared.Length > 0)
            {
                foreach (var (resourceAppId, scopeIds) in TeamsPresenceAppDelegatedPermissions)
                {
                    foreach (var scopeId in scopeIds)
                    {
                        // A scope counts only when it sits under the matching resource app id and
                        // has type "Scope"; the same id declared as an application role does not
                        // satisfy it.
                        bool declaredScope = Array.Exists(declared,
                            rra => string.Equals(rra.ResourceAppId, resourceAppId, StringComparison.OrdinalIgnoreCase)
                                && rra.ResourceAccess is not null
                                && Array.Exists(rra.ResourceAccess,
                                    ra => string.Equals(ra.Id, scopeId, StringComparison.OrdinalIgnoreCase)
                                        && string.Equals(ra.Type, "Scope", StringComparison.OrdinalIgnoreCase)));
                        if (!declaredScope)
                        {
                            missing.Add(TeamsPresenceAppPermissionLabels.TryGetValue(scopeId, out var label)
                                ? label + " — missing from app"
                                : scopeId + " — missing from app");
                        }
                    }
                }
            }

            return missing;
        }

        //**********RISK******************************************
        private static int CapRiskReadDelayMs(int delayMs)
        {
            // A positive delay is clamped to RiskReadMaxRetryDelayMs, while zero or a negative
            // value yields that maximum itself, so the result is never zero or negative.
            if (delayMs > 0)
                return Math.Min(delayMs, RiskReadMaxRetryDelayMs);
            return RiskReadMaxRetryDelayMs;
        }

        /// <summary>
        /// Every exception from function is rethrown as a business error. Callers pass nameof of
        /// the public method as operationCode, and each branch except the OData one logs the
        /// original exception first.
        /// </summary>
        private static T RunWithProcessException<T>(Func<T> function, string operationCode)
        {
            try
            {
                return function();
            }
            catch (HttpRequestExceptionExt ex)
            {
                Log.WriteError(operationCode, ex);
                throw new BusinessErrorException(new BusinessError
                {
                    Message = ex.Message,
                    Code = operationCode
                });
            }
            catch (AggregateException ex)
            {
                Log.WriteError(operationCode, ex);
                // Only the first HttpRequestExceptionExt among the inner exceptions supplies the
                // message. When none is present, the aggregate's own message is used, or an empty
                // string if it is null.
                foreach (var inner in ex.InnerExceptions)
                {
                    if (inner is HttpRequestExceptionExt httpEx)
                    {
                        throw new BusinessErrorException(new BusinessError
                        {
                            Message = httpEx.Message,
                            Code = operationCode
                        });
                    }
                }
                throw new BusinessErrorException(new BusinessError
                {
                    Message = ex.Message ?? "",
                    Code = operationCode
                });
            }
            catch (Microsoft.Graph.Models.ODataErrors.ODataError odataEx)
            {
                // OData errors are converted by BusinessErrorExceptionHelper without being logged
                // here and without operationCode.
                throw BusinessErrorExceptionHelper.GetBusinessErrorException(odataEx);
            }
            catch (Exception ex)
            {
                Log.WriteError(operationCode, ex);
                throw new BusinessErrorException(new BusinessError
                {
                    Message = ex.Message,
                    Code = operationCode
                });
            }
        }


        //**********AD USERS******************************************
        public UsersResponse GetAADUsers(Guid tenantId, string deltaUrl)
        {
            // Start and end markers bracket the call, and the finally block writes the end marker
            // even when the read throws.
            Log.WriteStart(nameof(GetAADUsers));
            try
            {
                return RunWithProcessException(() =>
                {
                    // The tenant GUID is formatted with hyphens and no braces, and deltaUrl is
                    // handed straight to GetUsers.
                    return new GraphRestApiClientUsers(
                            TalleRexApplicationDisplayName,
                            CSPartnerId,
                            tenantId.ToString("D", CultureInfo.InvariantCulture),
                            TalleRexApplicationClientId,
                            TalleRexApplicationClientSecret,
                            ApiAuthRefreshToken,
                            HttpClientFactory)
                        .GetUsers(deltaUrl);
                }, nameof(GetAADUsers));
            }
            finally
            {
                Log.WriteEnd(nameof(GetAADUsers));
            }
        }

        /// <summary>
        /// Same client setup and logging as GetAADUsers, but it reads full user data in one call
        /// with no delta URL and returns an array.
        /// </summary>
        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.MainOperations.User[] GetAADUsersFullData(Guid tenantId)
        {
            Log.WriteStart(nameof(GetAADUsersFullData));
            try
            {
                return RunWithProcessException(() =>
                {
                    return new GraphRestApiClientUsers(
                            TalleRexApplicationDisplayName,
                            CSPartnerId,
                            tenantId.ToString("D", CultureInfo.InvariantCulture),
                            TalleRexApplicationClientId,
                            TalleRexApplicationClientSecret,
                            ApiAuthRefreshToken,
                            HttpClientFactory)
                        .GetUsersFullData();
                }, nameof(GetAADUsersFullData));
            }
            finally
            {
                Log.WriteEnd(nameof(GetAADUsersFullData));
            }
        }
    }
}
