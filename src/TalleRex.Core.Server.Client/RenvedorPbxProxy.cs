using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.PBX;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.Server.Client
{
    /// <summary>
    /// Client for the server's RenvedorPbx endpoints. Every call is a POST, including reads, and each
    /// comes as a blocking version over RunSync and an awaitable one that share route and body.
    /// </summary>
    public class RenvedorPbxProxy : ServiceProxy
    {
        /// <summary>
        /// Test connection to a Renvedor instance with explicit credentials (pre-save validation).
        /// </summary>
        /// <param name="serverUrl"></param>
        /// <param name="apiKey"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public bool TestConnectionWithCredentials(string serverUrl, string apiKey)
        {
            // The URL and key are sent in the request body rather than taken from stored settings,
            // so they can be checked before they are saved.
            var response = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<bool, object>(
                    this.EnviromentHelper.GetUri("RenvedorPbx/TestConnectionWithCredentials"),
                    new { serverUrl, apiKey }));

            // A transport or server failure throws; the returned bool therefore carries only the
            // outcome of the test itself.
            if (!response.IsSuccess)
                throw response.GetException();

            // Data is the server's verdict on the connection, and reaching this line means the
            // request itself succeeded.
            return response.Data;
        }

        /// <summary>
        /// Test connection to a Renvedor instance with explicit credentials (pre-save validation).
        /// </summary>
        /// <param name="serverUrl"></param>
        /// <param name="apiKey"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task<bool> TestConnectionWithCredentialsAsync(string serverUrl, string apiKey)
        {
            // Same route and body as the blocking version; the credentials travel as named fields.
            var response =
                await this.SendPostRequestAsync<bool, object>(
                    this.EnviromentHelper.GetUri("RenvedorPbx/TestConnectionWithCredentials"),
                    new { serverUrl, apiKey });

            // Failure throws, so a returned false means the test ran on the server and reported no
            // connection.
            if (!response.IsSuccess)
                throw response.GetException();

            // The verdict is returned only after IsSuccess has been checked.
            return response.Data;
        }

        /// <summary>
        /// Get all Renvedor tenants.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public RenvedorTenantInfo[] GetTenants()
        {
            // An empty anonymous object is posted because the route takes no arguments but the
            // call still sends a body.
            var response = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<RenvedorTenantInfo[], object>(
                    this.EnviromentHelper.GetUri("RenvedorPbx/GetTenants"),
                    new { }));

            // Failure throws, so a caller never mistakes a failed call for a reply.
            if (!response.IsSuccess)
                throw response.GetException();

            // The array is returned as the server sent it; this method does not replace a null
            // with an empty array.
            return response.Data;
        }

        /// <summary>
        /// Get all Renvedor tenants.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task<RenvedorTenantInfo[]> GetTenantsAsync()
        {
            // Same empty body as the blocking version.
            var response =
                await this.SendPostRequestAsync<RenvedorTenantInfo[], object>(
                    this.EnviromentHelper.GetUri("RenvedorPbx/GetTenants"),
                    new { });

            // Checked before Data is read.
            if (!response.IsSuccess)
                throw response.GetException();

            // Returned as the server sent it.
            return response.Data;
        }
        
        /// <summary>
        /// Retrieves the specified Renvedor tenant by renvedorObjectId
        /// </summary>
        /// <param name="renvedorObjectId"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public RenvedorTenantInfo GetTenant(int renvedorObjectId)
        {
            // The id is posted as a bare number, not inside an object, so the body is just the
            // value.
            var response = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<RenvedorTenantInfo, object>(
                    this.EnviromentHelper.GetUri("RenvedorPbx/GetTenant"),
                    renvedorObjectId));
        
            // A failed lookup throws instead of returning a tenant.
            if (!response.IsSuccess)
                throw response.GetException();

            // Data is returned as the server sent it; this method adds no null check.
            return response.Data;
        }

        /// <summary>
        /// Retrieves the specified Renvedor tenant by renvedorObjectId
        /// </summary>
        /// <param name="renvedorObjectId"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task<RenvedorTenantInfo> GetTenantAsync(int renvedorObjectId)
        {
            // Same bare-number body as the blocking version.
            var response =
                await this.SendPostRequestAsync<RenvedorTenantInfo, object>(
                    this.EnviromentHelper.GetUri("RenvedorPbx/GetTenant"),
                    renvedorObjectId);
            
            // Checked before Data is read.
            if (!response.IsSuccess)
                throw response.GetException();

            // Returned as the server sent it.
            return response.Data;
        }

        /// <summary>
        /// Create a new Renvedor tenant under the current reseller
        /// </summary>
        /// <param name="code"></param>
        /// <param name="name"></param>
        /// <param name="extensionStart"></param>
        /// <param name="extensionEnd"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public int CreateTenant(string code, string name, int extensionStart, int extensionEnd)
        {
            // The range bounds are sent as given; this method does not check that extensionStart
            // is at most extensionEnd.
            var response = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<int, object>(
                    this.EnviromentHelper.GetUri("RenvedorPbx/CreateTenant"),
                    new { code, name, extensionStart, extensionEnd }));

            // Failure throws, so the returned int always comes from a successful create.
            if (!response.IsSuccess)
                throw response.GetException();

            // The int the server returns for the new tenant.
            return response.Data;
        }

        /// <summary>
        /// Create a new Renvedor tenant under the current reseller asynchronously
        /// </summary>
        /// <param name="code"></param>
        /// <param name="name"></param>
        /// <param name="extensionStart"></param>
        /// <param name="extensionEnd"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task<int> CreateTenantAsync(string code, string name, int extensionStart, int extensionEnd)
        {
            // Same route and body as the blocking version.
            var response =
                await this.SendPostRequestAsync<int, object>(
                    this.EnviromentHelper.GetUri("RenvedorPbx/CreateTenant"),
                    new { code, name, extensionStart, extensionEnd });
            
            // Checked before Data is read.
            if (!response.IsSuccess)
                throw response.GetException();

            // Returned as the server sent it.
            return response.Data;
        }

        /// <summary>
        /// Update a Renvedor tenant's name or extension range
        /// </summary>
        /// <param name="renvedorObjectId"></param>
        /// <param name="tenant"></param>
        /// <exception cref="Exception"></exception>
        public void UpdateTenant(int renvedorObjectId, RenvedorTenantInfo tenant)
        {
            // Untyped post: no reply body is read, only success or failure. The id and the tenant
            // object travel as separate fields.
            var response = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync(
                    this.EnviromentHelper.GetUri("RenvedorPbx/UpdateTenant"),
                    new { renvedorObjectId, tenant }));

            // This check is the only way an update failure reaches the caller.
            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Update a Renvedor tenant's name or extension range
        /// </summary>
        /// <param name="renvedorObjectId"></param>
        /// <param name="tenant"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task UpdateTenantAsync(int renvedorObjectId, RenvedorTenantInfo tenant)
        {
            // Same body shape as the blocking version, with the id kept apart from the tenant
            // object.
            var response =
                await this.SendPostRequestAsync(
                    this.EnviromentHelper.GetUri("RenvedorPbx/UpdateTenant"),
                    new { renvedorObjectId, tenant });

            // Without this check a failed update would complete silently.
            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Delete a Renvedor tenant by its internal ObjectId
        /// </summary>
        /// <param name="renvedorObjectId"></param>
        /// <exception cref="Exception"></exception>
        public void DeleteTenant(int renvedorObjectId)
        {
            // The id is posted as a bare number, matching GetTenant.
            var response = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync(
                    this.EnviromentHelper.GetUri("RenvedorPbx/DeleteTenant"),
                    renvedorObjectId));

            // A failed delete throws; a normal return means the server reported success.
            if (!response.IsSuccess)
                throw response.GetException();
        }
        
        /// <summary>
        /// Delete a Renvedor tenant by its internal ObjectId
        /// </summary>
        /// <param name="renvedorObjectId"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task DeleteTenantAsync(int renvedorObjectId)
        {
            // Same bare-number body as the blocking version.
            var response =
                await this.SendPostRequestAsync(
                    this.EnviromentHelper.GetUri("RenvedorPbx/DeleteTenant"),
                    renvedorObjectId);

            // Without this check a failed delete would complete silently.
            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Get all extensions for a tenant
        /// </summary>
        /// <param name="tenantCode"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>       
        public RenvedorExtensionInfo[] GetExtensions(string tenantCode)
        {
            // Extensions are looked up by tenant code, not by the numeric id the tenant calls use;
            // the code is posted as a bare string.
            var response = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<RenvedorExtensionInfo[], object>(
                    this.EnviromentHelper.GetUri("RenvedorPbx/GetExtensions"),
                    tenantCode));

            // Checked before Data is read.
            if (!response.IsSuccess)
                throw response.GetException();

            // Returned as the server sent it; this method does not replace a null with an empty
            // array.
            return response.Data;
        }

        /// <summary>
        /// Get all extensions for a tenant
        /// </summary>
        /// <param name="tenantCode"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>  
        public async Task<RenvedorExtensionInfo[]> GetExtensionsAsync(string tenantCode)
        {
            // Same bare-string body as the blocking version.
            var response =
                await this.SendPostRequestAsync<RenvedorExtensionInfo[], object>(
                    this.EnviromentHelper.GetUri("RenvedorPbx/GetExtensions"),
                    tenantCode);
            
            // Checked before Data is read.
            if (!response.IsSuccess)
                throw response.GetException();

            // Returned as the server sent it.
            return response.Data;
        }       
        
        /// <summary>
        /// Push Teams OAuth credentials to a tenant's SIP header
        /// </summary>
        /// <param name="tenantCode"></param>
        /// <param name="clientId"></param>
        /// <param name="clientSecret"></param>
        /// <exception cref="Exception"></exception>
        public void PushTeamsCredentials(string tenantCode, string clientId, string clientSecret)
        {
            // The client secret is sent as plain JSON in the request body; any protection in
            // transit depends on the URI the environment helper builds.
            var response = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync(
                    this.EnviromentHelper.GetUri("RenvedorPbx/PushTeamsCredentials"),
                    new { tenantCode, clientId, clientSecret }));

            // A failed push throws, so callers can tell whether the credentials were applied.
            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Push Teams OAuth credentials to a tenant's SIP header
        /// </summary>
        /// <param name="tenantCode"></param>
        /// <param name="clientId"></param>
        /// <param name="clientSecret"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task PushTeamsCredentialsAsync(string tenantCode, string clientId, string clientSecret)
        {
            // Same body as the blocking version; the three fields must keep these names for the
            // server to read them.
            var response =
                await this.SendPostRequestAsync(
                    this.EnviromentHelper.GetUri("RenvedorPbx/PushTeamsCredentials"),
                    new { tenantCode, clientId, clientSecret });

            // Without this check a failed push would complete silently.
            if (!response.IsSuccess)
                throw response.GetException();
        }        
        
        /// <summary>
        /// Clear Teams OAuth credentials from a tenant's SIP header
        /// </summary>
        /// <param name="tenantCode"></param>
        /// <exception cref="Exception"></exception>
        public void ClearTeamsCredentials(string tenantCode)
        {
            // Only the tenant code is needed to clear credentials; it is posted as a bare string.
            var response = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync(
                    this.EnviromentHelper.GetUri("RenvedorPbx/ClearTeamsCredentials"),
                    tenantCode));

            // A failed clear throws.
            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Clear Teams OAuth credentials from a tenant's SIP header
        /// </summary>
        /// <param name="tenantCode"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task ClearTeamsCredentialsAsync(string tenantCode)
        {
            // Same bare-string body as the blocking version.
            var response =
                await this.SendPostRequestAsync(
                    this.EnviromentHelper.GetUri("RenvedorPbx/ClearTeamsCredentials"),
                    tenantCode);

            // Without this check a failed clear would complete silently.
            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Update the name/comment of an extension
        /// </summary>
        /// <param name="tenantCode"></param>
        /// <param name="renvedorExtensionId"></param>
        /// <param name="newName"></param>
        /// <exception cref="Exception"></exception>
        public void UpdateExtensionName(string tenantCode, int renvedorExtensionId, string newName)
        {
            // The extension is identified by tenant code together with its numeric id, both sent
            // as named fields.
            var response = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync(
                    this.EnviromentHelper.GetUri("RenvedorPbx/UpdateExtensionName"),
                    new { tenantCode, renvedorExtensionId, newName }));

            // A failed rename throws.
            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Update the name/comment of an extension
        /// </summary>
        /// <param name="tenantCode"></param>
        /// <param name="renvedorExtensionId"></param>
        /// <param name="newName"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task UpdateExtensionNameAsync(string tenantCode, int renvedorExtensionId, string newName)
        {
            // Same body as the blocking version.
            var response =
                await this.SendPostRequestAsync(
                    this.EnviromentHelper.GetUri("RenvedorPbx/UpdateExtensionName"),
                    new { tenantCode, renvedorExtensionId, newName });

            // Without this check a failed rename would complete silently.
            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Delete an extension from a tenant
        /// </summary>
        /// <param name="tenantCode"></param>
        /// <param name="renvedorExtensionId"></param>
        /// <exception cref="Exception"></exception>
        public void DeleteExtension(string tenantCode, int renvedorExtensionId)
        {
            // The tenant code and extension id are sent together as named fields.
            var response = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync(
                    this.EnviromentHelper.GetUri("RenvedorPbx/DeleteExtension"),
                    new { tenantCode, renvedorExtensionId }));

            // A failed delete throws.
            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Delete an extension from a tenant
        /// </summary>
        /// <param name="tenantCode"></param>
        /// <param name="renvedorExtensionId"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task DeleteExtensionAsync(string tenantCode, int renvedorExtensionId)
        {
            // Same body as the blocking version.
            var response =
                await this.SendPostRequestAsync(
                    this.EnviromentHelper.GetUri("RenvedorPbx/DeleteExtension"),
                    new { tenantCode, renvedorExtensionId });

            // Without this check a failed delete would complete silently.
            if (!response.IsSuccess)
                throw response.GetException();
        }
        
        /// <summary>
        /// Get all DIDs for a tenant
        /// </summary>
        /// <param name="tenantCode"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public RenvedorDidInfo[] GetDids(string tenantCode)
        {
            // DIDs are listed by tenant code, posted as a bare string.
            var response = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<RenvedorDidInfo[], object>(
                    this.EnviromentHelper.GetUri("RenvedorPbx/GetDids"),
                    tenantCode));

            // Checked before Data is read.
            if (!response.IsSuccess)
                throw response.GetException();

            // Returned as the server sent it; this method does not replace a null with an empty
            // array.
            return response.Data;
        }
        
        /// <summary>
        /// Get all DIDs for a tenant
        /// </summary>
        /// <param name="tenantCode"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task<RenvedorDidInfo[]> GetDidsAsync(string tenantCode)
        {
            // Same bare-string body as the blocking version.
            var response =
                await this.SendPostRequestAsync<RenvedorDidInfo[], object>(
                    this.EnviromentHelper.GetUri("RenvedorPbx/GetDids"),
                    tenantCode);
            
            // Checked before Data is read.
            if (!response.IsSuccess)
                throw response.GetException();

            // Returned as the server sent it.
            return response.Data;
        }

        /// <summary>
        /// Get destinations for a DID
        /// </summary>
        /// <param name="tenantCode"></param>
        /// <param name="didId"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public RenvedorDidDestination[] GetDidDestinations(string tenantCode, int didId)
        {
            // The DID is identified by tenant code together with its numeric id, both sent as
            // named fields.
            var response = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<RenvedorDidDestination[], object>(
                    this.EnviromentHelper.GetUri("RenvedorPbx/GetDidDestinations"),
                    new { tenantCode, didId }));

            // Checked before Data is read.
            if (!response.IsSuccess)
                throw response.GetException();

            // Returned as the server sent it.
            return response.Data;
        }
        
        /// <summary>
        /// Get destinations for a DID
        /// </summary>
        /// <param name="tenantCode"></param>
        /// <param name="didId"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task<RenvedorDidDestination[]> GetDidDestinationsAsync(string tenantCode, int didId)
        {
            // Same body as the blocking version.
            var response =
                await this.SendPostRequestAsync<RenvedorDidDestination[], object>(
                    this.EnviromentHelper.GetUri("RenvedorPbx/GetDidDestinations"),
                    new { tenantCode, didId });

            // Checked before Data is read.
            if (!response.IsSuccess)
                throw response.GetException();

            // Returned as the server sent it.
            return response.Data;
        }
        
        /// <summary>
        /// Update the comment of a DID
        /// </summary>
        /// <param name="tenantCode"></param>
        /// <param name="didId"></param>
        /// <param name="newComment"></param>
        /// <exception cref="Exception"></exception>
        public void UpdateDidComment(string tenantCode, int didId, string newComment)
        {
            // newComment is sent as given; this method does not check it for null or empty.
            var response = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync(
                    this.EnviromentHelper.GetUri("RenvedorPbx/UpdateDidComment"),
                    new { tenantCode, didId, newComment }));

            // A failed update throws.
            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Update the comment of a DID
        /// </summary>
        /// <param name="tenantCode"></param>
        /// <param name="didId"></param>
        /// <param name="newComment"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task UpdateDidCommentAsync(string tenantCode, int didId, string newComment)
        {
            // Same body as the blocking version.
            var response =
                await this.SendPostRequestAsync(
                    this.EnviromentHelper.GetUri("RenvedorPbx/UpdateDidComment"),
                    new { tenantCode, didId, newComment });

            // Without this check a failed update would complete silently.
            if (!response.IsSuccess)
                throw response.GetException();
        }
    }
}
