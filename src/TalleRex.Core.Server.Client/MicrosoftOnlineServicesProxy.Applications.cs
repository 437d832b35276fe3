/*
 * Gives callers blocking and awaitable wrappers for tenant application operations, each of which
 * posts one request to an endpoint under the MicrosoftOnlineServices path. Every method builds the
 * target address with EnviromentHelper.GetUri, packs its arguments into an anonymous object and
 * passes both to SendPostRequestAsync inherited from ServiceProxy. A response whose IsSuccess is
 * false is turned into an exception by GetException and thrown; otherwise the methods with a
 * result return response.Data. Each operation comes as a pair: the Async method awaits the call,
 * while the plain one runs the same call through AsyncHelpers.RunSync and uses its result
 * directly. These methods read and write no fields of the class.
 */
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using System;
using System.Net.Http;
using System.Threading.Tasks;


namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : ServiceProxy
    {
        #region METHODS

        /// <summary>
        /// Assigns required administrative roles to the tenant's client application using the tenant admin's credentials.
        /// </summary>
        public void AssignRolesForTenantApplicationOnBehalfOfTenantAdmin(System.Guid tenantId, string tenantAdminRefreshToken)
        {
            // RunSync takes a lambda rather than a started task and hands back the finished
            // response, so the synchronous caller gets the same result object the async version
            // awaits. The anonymous object takes its member names from the parameter names, so
            // renaming tenantId or tenantAdminRefreshToken also renames the fields handed to
            // SendPostRequestAsync.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/AssignRolesForTenantApplicationOnBehalfOfTenantAdmin"), new { tenantId, tenantAdminRefreshToken }));
            // The non-generic SendPostRequestAsync is used because nothing is returned. Only the
            // success flag matters, and a failed call ends here with the exception built from the
            // response.
            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Assigns required administrative roles to the tenant's client application using the tenant admin's credentials.
        /// </summary>
        public async Task AssignRolesForTenantApplicationOnBehalfOfTenantAdminAsync(System.Guid tenantId, string tenantAdminRefreshToken)
        {
            // The endpoint string is written out again in each sync and async pair. A change to
            // one must be made to its twin, or the two variants will call different endpoints.
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/AssignRolesForTenantApplicationOnBehalfOfTenantAdmin"), new { tenantId, tenantAdminRefreshToken });
            // Because this method is async, the thrown exception is stored in the returned Task
            // and reaches the caller when the task is awaited, not at the moment of the call.
            if (!response.IsSuccess) throw response.GetException();
        }


        /// <summary>
        /// Deletes previously assigned administrative roles to the tenant's client application using the tenant admin's credentials.
        /// </summary>
        public void DeleteRolesForTenantApplicationOnBehalfOfTenantAdmin(System.Guid tenantId, string tenantAdminRefreshToken)
        {
            // Uses the same argument pair and Guid-typed tenantId as the assign call, so the two
            // can be paired on the same tenant. The other methods below take the tenant id as a
            // string instead.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteRolesForTenantApplicationOnBehalfOfTenantAdmin"), new { tenantId, tenantAdminRefreshToken }));
            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Deletes previously assigned administrative roles to the tenant's client application using the tenant admin's credentials.
        /// </summary>
        public async Task DeleteRolesForTenantApplicationOnBehalfOfTenantAdminAsync(System.Guid tenantId, string tenantAdminRefreshToken)
        {
            // Apart from the endpoint name, this is identical to the assign call, so the method
            // name in the path alone decides whether roles are added or removed.
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteRolesForTenantApplicationOnBehalfOfTenantAdmin"), new { tenantId, tenantAdminRefreshToken });
            if (!response.IsSuccess) throw response.GetException();
        }


        /// <summary>
        /// Ensures that application with provided id is created or updated in the specified tenant.
        /// </summary>
        public TenantAppCredentials CreateOrUpdateApplication(string tenantId, TenantAppCredentials tenantAppCredentials, string[] webRedirectUris)
        {
            // The first type argument sets the type of response.Data. object fills the second
            // because an anonymous type has no name that could be written there. The redirect URI
            // array goes into the object as given.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TenantAppCredentials, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateOrUpdateApplication"), new { tenantId, tenantAppCredentials, webRedirectUris }));
            if (!response.IsSuccess) throw response.GetException();
            // Returns the credentials from the response, not the instance passed in. Callers that
            // keep using their own argument will not see what came back.
            return response.Data;
        }

        /// <summary>
        /// Ensures that application with provided id is created or updated in the specified tenant.
        /// </summary>
        public async Task<TenantAppCredentials> CreateOrUpdateApplicationAsync(string tenantId, TenantAppCredentials tenantAppCredentials, string[] webRedirectUris)
        {
            // Sends the same three fields as the synchronous version. Data is read only after the
            // success check, so a failed call never returns a value.
            var response = await SendPostRequestAsync<TenantAppCredentials, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateOrUpdateApplication"), new { tenantId, tenantAppCredentials, webRedirectUris });
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }


        /// <summary>
        /// Checks whether application with provided id exists in the tenant.
        /// </summary>
        public bool CheckApplicationExists(string tenantId, TenantAppCredentials tenantAppCredentials)
        {
            // The bool result comes only from response.Data. A false value means the call
            // succeeded and reported false, while a failed request throws instead of returning
            // false.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CheckApplicationExists"), new { tenantId, tenantAppCredentials }));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Checks whether application with provided id exists in the tenant.
        /// </summary>
        public async Task<bool> CheckApplicationExistsAsync(string tenantId, TenantAppCredentials tenantAppCredentials)
        {
            // The payload carries the whole TenantAppCredentials object, not just an id, although
            // only existence is asked for.
            var response = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CheckApplicationExists"), new { tenantId, tenantAppCredentials });
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }


        /// <summary>
        /// Ensures that application with provided credentials is created or updated in the specified tenant using the tenant admin's credentials.
        /// </summary>
        public TenantAppCredentials CreateOrUpdateApplicationByAdminCredentials(string tenantId, TenantAppCredentials tenantAppCredentials, string tenantAdminRefreshToken, string[] webRedirectUris)
        {
            // Differs from CreateOrUpdateApplication only by the added tenantAdminRefreshToken
            // field and its endpoint, so the admin token is what selects this path on the other
            // side.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TenantAppCredentials, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateOrUpdateApplicationByAdminCredentials"), new { tenantId, tenantAppCredentials, tenantAdminRefreshToken, webRedirectUris }));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Ensures that application with provided credentials is created or updated in the specified tenant using the tenant admin's credentials.
        /// </summary>
        public async Task<TenantAppCredentials> CreateOrUpdateApplicationByAdminCredentialsAsync(string tenantId, TenantAppCredentials tenantAppCredentials, string tenantAdminRefreshToken, string[] webRedirectUris)
        {
            // The refresh token is placed in the anonymous object next to the credentials and the
            // redirect URIs, and the returned credentials again come from the response.
            var response = await SendPostRequestAsync<TenantAppCredentials, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateOrUpdateApplicationByAdminCredentials"), new { tenantId, tenantAppCredentials, tenantAdminRefreshToken, webRedirectUris });
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }


        /// <summary>
        /// Takes just a tenant id and a display name and returns a TeamsPresenceAppInfo built from
        /// the response.
        /// </summary>
        public TeamsPresenceAppInfo CreateTeamsPresenceApp(string tenantId, string displayName)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TeamsPresenceAppInfo, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateTeamsPresenceApp"), new { tenantId, displayName }));
            // throw and return share one line. The return is reached only when IsSuccess is true,
            // because the throw leaves the method otherwise.
            if (!response.IsSuccess) throw response.GetException(); return response.Data;
        }
        /// <summary>
        /// Async twin of CreateTeamsPresenceApp with the same endpoint and payload.
        /// </summary>
        public async Task<TeamsPresenceAppInfo> CreateTeamsPresenceAppAsync(string tenantId, string displayName)
        {
            var response = await SendPostRequestAsync<TeamsPresenceAppInfo, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateTeamsPresenceApp"), new { tenantId, displayName });
            if (!response.IsSuccess) throw response.GetException(); return response.Data;
        }

        /// <summary>
        /// Sends the client id and secret as given and returns whatever app info the response
        /// carries. An unsuccessful response throws instead of returning a result.
        /// </summary>
        public TeamsPresenceAppInfo ValidateTeamsPresenceApp(string tenantId, string clientId, string clientSecret)
        {
            // clientSecret is placed in the anonymous object as plain text along with the ids.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TeamsPresenceAppInfo, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/ValidateTeamsPresenceApp"), new { tenantId, clientId, clientSecret }));
            if (!response.IsSuccess) throw response.GetException(); return response.Data;
        }
        public async Task<TeamsPresenceAppInfo> ValidateTeamsPresenceAppAsync(string tenantId, string clientId, string clientSecret)
        {
            var response = await SendPostRequestAsync<TeamsPresenceAppInfo, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/ValidateTeamsPresenceApp"), new { tenantId, clientId, clientSecret });
            if (!response.IsSuccess) throw response.GetException(); return response.Data;
        }

        /// <summary>
        /// Uses POST even though it only reads, as every method here does, so the ids travel in the
        /// request object rather than in the address.
        /// </summary>
        public TeamsPresenceAppInfo GetTeamsPresenceApp(string tenantId, string clientId)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TeamsPresenceAppInfo, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTeamsPresenceApp"), new { tenantId, clientId }));
            if (!response.IsSuccess) throw response.GetException(); return response.Data;
        }
        public async Task<TeamsPresenceAppInfo> GetTeamsPresenceAppAsync(string tenantId, string clientId)
        {
            var response = await SendPostRequestAsync<TeamsPresenceAppInfo, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTeamsPresenceApp"), new { tenantId, clientId });
            if (!response.IsSuccess) throw response.GetException(); return response.Data;
        }

        /// <summary>
        /// Returns a fresh TeamsPresenceAppInfo. Any secret the caller holds for this client id
        /// should be replaced with what comes back.
        /// </summary>
        public TeamsPresenceAppInfo RotateTeamsPresenceAppSecret(string tenantId, string clientId)
        {
            // Only the tenant and client ids are sent, so the new secret comes from the response
            // and not from the caller.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TeamsPresenceAppInfo, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/RotateTeamsPresenceAppSecret"), new { tenantId, clientId }));
            if (!response.IsSuccess) throw response.GetException(); return response.Data;
        }
        public async Task<TeamsPresenceAppInfo> RotateTeamsPresenceAppSecretAsync(string tenantId, string clientId)
        {
            var response = await SendPostRequestAsync<TeamsPresenceAppInfo, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/RotateTeamsPresenceAppSecret"), new { tenantId, clientId });
            if (!response.IsSuccess) throw response.GetException(); return response.Data;
        }

        /// <summary>
        /// The keyIds array is passed along without any check in this method, so a null or empty
        /// array reaches SendPostRequestAsync as it is.
        /// </summary>
        public void DeleteTeamsPresenceAppPasswords(string tenantId, string clientId, string[] keyIds)
        {
            // Has no result, so the non-generic overload is used and only the success flag is
            // checked.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteTeamsPresenceAppPasswords"), new { tenantId, clientId, keyIds }));
            if (!response.IsSuccess) throw response.GetException();
        }
        /// <summary>
        /// Async twin of DeleteTeamsPresenceAppPasswords with the same endpoint and the same three
        /// fields.
        /// </summary>
        public async Task DeleteTeamsPresenceAppPasswordsAsync(string tenantId, string clientId, string[] keyIds)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteTeamsPresenceAppPasswords"), new { tenantId, clientId, keyIds });
            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Sends the tenant id and a secret and returns the string found in response.Data.
        /// </summary>
        public string AddOrUpdateMfaClientPassword(string tenantId, string secret)
        {
            // string is the first type argument, so response.Data is typed as string here.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/AddOrUpdateMfaClientPassword"), new { tenantId, secret }));
            if (!response.IsSuccess) throw response.GetException(); return response.Data;
        }
        public async Task<string> AddOrUpdateMfaClientPasswordAsync(string tenantId, string secret)
        {
            var response = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/AddOrUpdateMfaClientPassword"), new { tenantId, secret });
            if (!response.IsSuccess) throw response.GetException(); return response.Data;
        }

        /// <summary>
        /// Takes the same arguments as CreateOrUpdateApplication but posts them to its own update
        /// endpoint, so the endpoint name alone separates the two operations.
        /// </summary>
        public TenantAppCredentials UpdateApplicationByTenantAppCredentials(string tenantId, TenantAppCredentials tenantAppCredentials, string[] webRedirectUris)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<TenantAppCredentials, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateApplicationByTenantAppCredentials"), new { tenantId, tenantAppCredentials, webRedirectUris }));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
        /// <summary>
        /// Mirrors the synchronous update, and the credentials it returns come from the response.
        /// </summary>
        public async Task<TenantAppCredentials> UpdateApplicationByTenantAppCredentialsAsync(string tenantId, TenantAppCredentials tenantAppCredentials, string[] webRedirectUris)
        {
            var response = await SendPostRequestAsync<TenantAppCredentials, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateApplicationByTenantAppCredentials"), new { tenantId, tenantAppCredentials, webRedirectUris });
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Sends tenantAppId as a separate string rather than a TenantAppCredentials object, unlike
        /// CheckApplicationExists.
        /// </summary>
        public bool IsExchangeOnlinePrincipalExists(string tenantId, string tenantAppId)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/IsExchangeOnlinePrincipalExists"), new { tenantId, tenantAppId }));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
        /// <summary>
        /// As in the synchronous version, false means a successful call that answered false, and
        /// errors throw.
        /// </summary>
        public async Task<bool> IsExchangeOnlinePrincipalExistsAsync(string tenantId, string tenantAppId)
        {
            var response = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/IsExchangeOnlinePrincipalExists"), new { tenantId, tenantAppId });
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// permissionsScope is put into the payload as given, and nothing is returned on success.
        /// </summary>
        public void AddApplicationApiPermissions(string tenantId, TenantAppCredentials tenantAppCredentials, TenantAppPermissionsScope permissionsScope)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/AddApplicationApiPermissions"), new { tenantId, tenantAppCredentials, permissionsScope }));
            if (!response.IsSuccess) throw response.GetException();
        }
        /// <summary>
        /// Async twin of AddApplicationApiPermissions with the same endpoint and fields.
        /// </summary>
        public async Task AddApplicationApiPermissionsAsync(string tenantId, TenantAppCredentials tenantAppCredentials, TenantAppPermissionsScope permissionsScope)
        {
            // Only the success flag is used. A failure throws the exception from GetException, and
            // it is stored in the returned Task.
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/AddApplicationApiPermissions"), new { tenantId, tenantAppCredentials, permissionsScope });
            if (!response.IsSuccess) throw response.GetException();
        }

        #endregion METHODS


    }
}
