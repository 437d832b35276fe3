/*
 * Manages Entra ID app registrations and their service principals through Microsoft Graph. It
 * covers finding and creating service principals, directory role assignments, app role
 * assignments, delegated OAuth2 permission grants, and creating, updating and deleting
 * applications and their passwords. The public methods build a Graph URL, call the inherited
 * RestApiClient, and block until the task finishes, so each call is synchronous for the caller.
 * The add methods for directory roles and app roles ignore only the "already exists" failure, so
 * they can be repeated. AddOAuth2PermissionGrant merges scopes into an existing tenant-wide grant
 * instead of adding a second one.
 */
using TalleRex.Base.Extensions;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Applications;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using Newtonsoft.Json.Linq;
using System.Net.Http.Json;
using System.Security;
using System.Web;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class GraphRestApiClientApplications : GraphRestApiClientBase
    {
        #region " Constructors "
        /// <summary>
        /// Create a new connection using the Graph API Client credential flow
        /// </summary>
        /// <param name="applicationDisplayName">The display name of the application</param>
        /// <param name="partnerId">The partner id of the tenant</param>
        /// <param name="tenantId">The tenant id</param>
        /// <param name="cspApplicationId">The application Id of the application used to connect to the tenant. For example, the MCA application Id </param>
        /// <param name="cspApplicationSecret">The secret of the application</param>
        /// <param name="refreshToken">The refresh token obtained after previous authorization</param>
        public GraphRestApiClientApplications(string applicationDisplayName, string partnerId, string tenantId, string cspApplicationId, string cspApplicationSecret, string refreshToken, IHttpClientFactory httpClientFactory) : base(applicationDisplayName, partnerId, tenantId, cspApplicationId, cspApplicationSecret, refreshToken, httpClientFactory, true, true)
        {

        }
        /// <summary>
        /// The first overload passes true for both trailing base flags; this one passes
        /// consentRequired and false, and the base class gives those flags their meaning.
        /// </summary>
        public GraphRestApiClientApplications(string applicationDisplayName, string partnerId, string tenantId, string cspApplicationId, string cspApplicationSecret, string refreshToken, bool consentRequired, IHttpClientFactory httpClientFactory) : base(applicationDisplayName, partnerId, tenantId, cspApplicationId, cspApplicationSecret, refreshToken, httpClientFactory, consentRequired, false)
        {
        }
        public GraphRestApiClientApplications(string tenantId, string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory) : base(tenantId, tenantApplicationId, tenantApplicationSecret,httpClientFactory)
        {
        }
        #endregion

        #region " ServicePrincipal "
        public ServicePrincipal GetServicePrincipal(string appId)
        {
            // Lookup only: returns null when no service principal has this appId.
            return GetOrCreateServicePrincipal(appId, createIfMissing: false);
        }
        /// <summary>
        /// Looks up by appId and takes the first match; with createIfMissing (the default) it posts a new
        /// principal for that appId when none exists.
        /// </summary>
        public ServicePrincipal GetOrCreateServicePrincipal(string appId, bool createIfMissing = true)
        {
            var url = $"https://graph.microsoft.com/v1.0/servicePrincipals?$filter=appId eq '{appId}'";
            // An empty value array gives null from FirstOrDefault, and that null leads to creation
            // below when createIfMissing is true.
            var appServicePrincipal = Task.Run(async () => await this.RestApiClient.GetAsync<ServicePrincipals>(url)).Result.Value.FirstOrDefault();
            if (appServicePrincipal == null && createIfMissing)
            {
                url = $"https://graph.microsoft.com/v1.0/servicePrincipals";
                var newPrincipal = new ServicePrincipal()
                {
                    AppId = appId,
                };
                // The principal returned by the POST is handed back, so callers get the created
                // object without a second lookup.
                return Task.Run(async () => await this.RestApiClient.PostAsync<ServicePrincipal>(url, newPrincipal)).Result;
            }
            return appServicePrincipal;
        }

        public ServicePrincipal GetServicePrincipalByDisplayName(string displayName)
        {
            // The display name is escaped through ODataLiteral, and $select limits the reply to
            // id, displayName, appId and appRoles, so the other properties of the returned
            // principal keep their defaults.
            var url = $"https://graph.microsoft.com/v1.0/servicePrincipals?$filter=displayName eq '{ODataLiteral(displayName)}'&$select=id,displayName,appId,appRoles";
            var appServicePrincipal = Task.Run(async () => await this.RestApiClient.GetAsync<ServicePrincipals>(url)).Result.Value.FirstOrDefault();
            return appServicePrincipal;
        }
        #endregion

        #region " Entra Role Assignment "
        public bool CheckAadRoleAssignment(string appPrincipalId, string roleDefinitionId)
        {
            // All directory role assignments of the principal are fetched, and the role is matched
            // on the client side.
            var url = $"https://graph.microsoft.com/v1.0/roleManagement/directory/roleAssignments?$filter = principalId eq '{appPrincipalId}'";
            var roleAssignments = Task.Run(async () => await this.RestApiClient.GetAsync<JObject>(url)).Result["value"]?.Values<JObject>().ToArray();
            // A missing value array gives false; otherwise it is true when any assignment's
            // roleDefinitionId equals the requested id, ignoring case.
            return roleAssignments != null && (roleAssignments.Any(r => r["roleDefinitionId"].Value<string>().EqualsCI(roleDefinitionId)));
        }

        public string? GetAadRoleAssignmentId(string appPrincipalId, string roleDefinitionId)
        {
            var url = $"https://graph.microsoft.com/v1.0/roleManagement/directory/roleAssignments?$filter = principalId eq '{appPrincipalId}'";
            var roleAssignments = Task.Run(async () => await this.RestApiClient.GetAsync<JObject>(url)).Result["value"]?.Values<JObject>().ToArray();
            // Here an entry without roleDefinitionId counts as no match, and a missing array or no
            // match makes the method return null.
            var res = roleAssignments?.FirstOrDefault(r => r["roleDefinitionId"]?.Value<string>().EqualsCI(roleDefinitionId) ?? false);
            return res?["id"]?.Value<string>();
        }

        public void DeleteAadRoleAssignment(string roleAssignmentId)
        {
            // roleAssignmentId is the assignment's own id, such as the one GetAadRoleAssignmentId
            // returns, and not the role definition id.
            var url = $"https://graph.microsoft.com/v1.0/roleManagement/directory/roleAssignments/{roleAssignmentId}";
            Task.Run(async () => await this.RestApiClient.DeleteAsync(url)).Wait();
        }

        public void AssignAadRole(string appPrincipalId, string roleDefinitionId)
        {
            var url = $"https://graph.microsoft.com/v1.0/roleManagement/directory/roleAssignments";
            // A directoryScopeId of "/" scopes the assignment to the whole tenant.
            var content = new JObject() {
                ["@odata.type"] = "#microsoft.graph.unifiedRoleAssignment",
                ["roleDefinitionId"] = roleDefinitionId,
                ["principalId"] = appPrincipalId,
                ["directoryScopeId"] = "/" };

            try
            {
                Task.Run(async () => await this.RestApiClient.PostAsync<JObject>(url, content)).Wait();
            }
            catch (Exception ex)
            {
                // The exception thrown by Wait is checked through InnerException. Only the
                // directory conflict message is ignored, which makes a repeated assignment a
                // no-op. Any other failure, or one with no inner exception, is rethrown with its
                // stack kept.
                if (ex.InnerException != null)
                {
                    if (!ex.InnerException.Message.Contains("A conflicting object with one or more of the specified property values is present in the directory"))
                        throw;
                }
                else
                    throw;
            }
        }
        #endregion

        #region " App Roles "
        public AppRoleAssignment[] GetAppRoleAssignments(string appServicePrincipalId)
        {
            // appServicePrincipalId is the service principal's object id, and the list holds the
            // app roles granted to that principal.
            var url = $"https://graph.microsoft.com/v1.0/servicePrincipals/{appServicePrincipalId}/appRoleAssignments";
            return this.RestApiClient.GetAsync<AppRoleAssignments>(url).Result.Value;
        }

        public void AddAppRoleAssignment(string appServicePrincipalId, string resourceServicePrincipalId, string appRoleId)
        {
            var url = $"https://graph.microsoft.com/v1.0/servicePrincipals/{appServicePrincipalId}/appRoleAssignments";
            var content = new JObject() { 
                ["principalId"] = appServicePrincipalId, 
                ["resourceId"] = resourceServicePrincipalId,
                ["appRoleId"] = appRoleId };

            // As in AssignAadRole, only the inner message saying the permission already exists is
            // tolerated, so granting the same app role twice does not fail.
            try
            {
                Task.Run(async () => await this.RestApiClient.PostAsync<JObject>(url, content)).Wait();
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null)
                {
                    if (!ex.InnerException.Message.Contains("Permission being assigned already exists on the object"))
                        throw;
                }
                else
                    throw;
            }
        }

        public void RemoveAppRoleAssignment(string appServicePrincipalId, string appRoleAssignmentId)
        {
            var url = $"{GraphUrl}/servicePrincipals/{appServicePrincipalId}/appRoleAssignments/{appRoleAssignmentId}";
            Task.Run(async () => await this.RestApiClient.DeleteAsync(url)).Wait();
        }
        #endregion

        #region " OAuth2PermissionGrants "
        public void AddOAuth2PermissionGrant(string clientServicePrincipalId, string resourceServicePrincipalId, string scopes)
        {
            // Blank or whitespace scopes would add nothing, so no request is made.
            if (String.IsNullOrWhiteSpace(scopes))
                return;

            // Grants for this client and resource pair are listed. Only one with consentType
            // AllPrincipals is reused, so per-user grants do not stop a new tenant-wide grant from
            // being posted below.
            var listUrl = $"{GraphUrl}/oauth2PermissionGrants?$filter=clientId eq '{clientServicePrincipalId}' and resourceId eq '{resourceServicePrincipalId}'";
            // The null-conditional operators let a null response or a missing value array lead on
            // to creating a new grant.
            var existing = Task.Run(async () => await this.RestApiClient.GetAsync<OAuth2PermissionGrants>(listUrl)).Result? .Value?.FirstOrDefault(g => g.ConsentType.EqualsCI("AllPrincipals"));

            if (existing != null)
            {
                // Merge new scopes with existing ones — required to allow multi-resource grants
                // on the same client (e.g. MCA used for both Defender API and Microsoft Graph).
                var merged = MergeScopes(existing.Scope, scopes);
                // The PATCH is sent only when the merged text differs from the stored scope by
                // ordinal comparison. For example, stored "User.Read" plus "User.Read Mail.Read"
                // merges to "User.Read Mail.Read", which differs. Adding only "user.read" merges
                // to "User.Read", so no request is sent.
                if (!string.Equals(merged, existing.Scope ?? string.Empty, StringComparison.Ordinal))
                {
                    var patchUrl = $"https://graph.microsoft.com/v1.0/oauth2PermissionGrants/{existing.Id}";
                    Task.Run(async () => await this.RestApiClient.PatchAsync(patchUrl, new JObject { ["scope"] = merged })).Wait();
                }
                // Returns without posting, so this method never gives the pair a second
                // AllPrincipals grant.
                return;
            }

            var url = $"https://graph.microsoft.com/v1.0/oauth2PermissionGrants";
            var content = new JObject() {
              ["clientId"] = clientServicePrincipalId,
              ["consentType"] = "AllPrincipals",
              ["resourceId"] = resourceServicePrincipalId,
              ["scope"] = scopes};
            Task.Run(async () => await this.RestApiClient.PostAsync<JObject>(url, content)).Wait();
        }

        /// <summary>
        /// Splits both lists on single spaces, drops empty entries and joins them as a set that
        /// ignores case. The first spelling seen is kept, so an existing scope keeps its stored
        /// casing, and a null list counts as none.
        /// </summary>
        private static string MergeScopes(string? existing, string add)
        {
            var set = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var s in (existing ?? string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries)) set.Add(s);
            foreach (var s in (add ?? string.Empty).Split(' ', StringSplitOptions.RemoveEmptyEntries)) set.Add(s);
            return string.Join(" ", set);
        }
        #endregion

        #region " Application "
        public Application CreateApplication(Application application)
        {
            var url = $"https://graph.microsoft.com/v1.0/applications";
            
            return Task.Run(async () => await this.RestApiClient.PostAsync<Application>(url, application)).Result;
        }

        /// <summary>
        /// Filters on appId, while the update, delete and password methods below take the
        /// application's object id; returns null when nothing matches.
        /// </summary>
        public Application? GetApplication(string appId)
        {
            var url = $"{GraphUrl}/applications" +
              $"?$filter=appId eq '{appId}'";
            var application = Task.Run(async () => await this.RestApiClient.GetAsync<Applications>(url)).Result.Value.FirstOrDefault();
            return application;
        }

        /// <summary>
        /// Every application with this display name is returned, because the filter can match more
        /// than one.
        /// </summary>
        public Application[] GetApplications(string displayName)
        {
            var url = $"{GraphUrl}/applications" +
                $"?$filter=displayName eq '{ODataLiteral(displayName)}'";
            var applications = Task.Run(async () => await this.RestApiClient.GetAsync<Applications>(url)).Result.Value;
            return applications;
        }

        /// <summary>
        /// Doubles single quotes, as OData string literals require, then percent-encodes the result
        /// for the query string; for example, O'Neil App becomes O%27%27Neil%20App.
        /// </summary>
        private static string ODataLiteral(string? value)
        {
            return Uri.EscapeDataString((value ?? string.Empty).Replace("'", "''"));
        }

        public PasswordCredential AddApplicationPassword(string id)
        {
            var url = $"https://graph.microsoft.com/v1.0/applications/{id}/addPassword";
            // The credential name is PWD followed by the local time to the second, so two calls in
            // the same second get the same name.
            var passwordCredential = new PasswordCredential() { DisplayName = DateTime.Now.ToString("PWDyyyyMMddHHmmss") };
            // Graph shows the generated secret text only in this response, so callers must keep
            // the returned credential.
            return Task.Run(async () => await this.RestApiClient.PostAsync<PasswordCredential>(url, new PasswordCredential2<PasswordCredential>(passwordCredential))).Result;
        }

        public PasswordCredential AddServicePrincipalPassword(string servicePrincipalId)
        {
            var url = $"https://graph.microsoft.com/v1.0/servicePrincipals/{servicePrincipalId}/addPassword";
            // Same naming and posting as AddApplicationPassword, but on the service principal
            // object instead of the application.
            var passwordCredential = new PasswordCredential() { DisplayName = DateTime.Now.ToString("PWDyyyyMMddHHmmss") };
            return Task.Run(async () => await this.RestApiClient.PostAsync<PasswordCredential>(url, new PasswordCredential2<PasswordCredential>(passwordCredential))).Result;
        }

        public void RemovePassword(string id, string keyId)
        {
            // id is the application's object id and keyId identifies the password to remove; this
            // only removes application passwords, not service principal ones.
            var url = $"https://graph.microsoft.com/v1.0/applications/{id}/removePassword";
            Task.Run(async () => await this.RestApiClient.PostAsync(url, new KeyId<string>(keyId))).Wait();
        }

        public void UpdateApplication(Application application, string id)
        {
            // id is the object id, so callers that hold only an appId must first look it up
            // through GetApplication.
            var url = $"https://graph.microsoft.com/v1.0/applications/{id}";
            Task.Run(async () => await this.RestApiClient.PatchAsync<JObject>(url, application)).Wait();
        }

        public void DeleteApplication(string id)
        {
            var url = $"https://graph.microsoft.com/v1.0/applications/{id}";
            // Deleting by object id removes the application registration itself.
            Task.Run(async () => await this.RestApiClient.DeleteAsync(url)).Wait();
        }
        #endregion
    }
}
