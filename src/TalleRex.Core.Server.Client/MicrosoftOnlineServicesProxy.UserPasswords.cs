/*
 * Exposes Microsoft Online Services operations as remote calls. Each method posts its arguments to
 * a MicrosoftOnlineServices path built by EnviromentHelper.GetUri, then turns the ApiResponse into
 * a return value or an exception. Most operations come in pairs: a blocking method that wraps
 * SendPostRequestAsync in AsyncHelpers.RunSync, and an Async method that awaits the same call
 * directly. Both methods in a pair post the same path and the same body shape, so a change to one
 * must be mirrored in the other. The methods here hold no fields and need no call order; every
 * result depends only on the arguments and the inherited ServiceProxy.
 */
using System;
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : TalleRex.Base.BaseProxy.Base.ServiceProxy
    {
        #region management
        /// <summary>
        /// Blocks the calling thread until RunSync finishes the posted request. On success it
        /// returns nothing; on failure it throws whatever response.GetException() produces.
        /// </summary>
        public void GrantAdminConsent(string tenantId, string appId)
        {
            // The anonymous object's property names are inferred from the parameter names, so the
            // posted keys are tenantId and appId. Renaming either parameter would change the
            // payload the endpoint receives.
            ApiResponse response =
                Base.BaseProxy.Helpers.AsyncHelpers.RunSync(
                async () =>
                    await SendPostRequestAsync(EnviromentHelper.GetUri(@"MicrosoftOnlineServices/GrantAdminConsent"),
                            new { tenantId, appId }, true));
            // IsSuccess is the only check made. On a false result the call throws, so a caller
            // that returns normally knows the request succeeded.
            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Awaitable twin of GrantAdminConsent. It posts the identical path and body without
        /// RunSync, so it does not block a thread while waiting.
        /// </summary>
        public async Task GrantAdminConsentAsync(string tenantId, string appId)
        {
            // The trailing true is passed unchanged to SendPostRequestAsync, as it is in every
            // call in this file. Keep it consistent across a pair.
            ApiResponse response = await SendPostRequestAsync(EnviromentHelper.GetUri(@"MicrosoftOnlineServices/GrantAdminConsent"),
                                            new { tenantId, appId }, true
                                        );
            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Returns the array carried in response.Data as is. Whether an empty result arrives as an
        /// empty array or as null depends on what the endpoint sends back.
        /// </summary>
        public AppSignInActivityItem[] GetServicePrincipalSignInActivities(string tenantId)
        {
            // Unlike the other calls, the body here is the bare tenantId string, not an anonymous
            // object with named keys. The body type argument is object, so the string goes through
            // as the whole payload.
            ApiResponse<AppSignInActivityItem[]> response =
                Base.BaseProxy.Helpers.AsyncHelpers.RunSync(
                async () =>
                    await SendPostRequestAsync<AppSignInActivityItem[], object>(EnviromentHelper.GetUri(@"MicrosoftOnlineServices/GetServicePrincipalSignInActivities"),
                            tenantId, true));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Same bare-string body as the blocking version. Keep the two aligned if the payload is
        /// ever wrapped in an object.
        /// </summary>
        public async Task<AppSignInActivityItem[]> GetServicePrincipalSignInActivitiesAsync(string tenantId)
        {
            ApiResponse<AppSignInActivityItem[]> response =
                await SendPostRequestAsync<AppSignInActivityItem[], object>(EnviromentHelper.GetUri(@"MicrosoftOnlineServices/GetServicePrincipalSignInActivities"),
                        tenantId, true);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Fetches one page of sign-in activities instead of the whole set. pageSize and pageToken
        /// go to the endpoint unvalidated, so a zero or negative size, or a null token, is left for
        /// the server to interpret.
        /// </summary>
        public AppSignInActivitiesPage GetServicePrincipalSignInActivitiesPage(string tenantId, int pageSize, string pageToken)
        {
            // The body keys are tenantId, pageSize and pageToken. A caller pages by feeding back
            // whatever continuation value the returned AppSignInActivitiesPage carries.
            ApiResponse<AppSignInActivitiesPage> response =
                Base.BaseProxy.Helpers.AsyncHelpers.RunSync(
                async () =>
                    await SendPostRequestAsync<AppSignInActivitiesPage, object>(EnviromentHelper.GetUri(@"MicrosoftOnlineServices/GetServicePrincipalSignInActivitiesPage"),
                            new { tenantId, pageSize, pageToken }, true));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaitable twin of GetServicePrincipalSignInActivitiesPage, with the same three-key body
        /// and path.
        /// </summary>
        public async Task<AppSignInActivitiesPage> GetServicePrincipalSignInActivitiesPageAsync(string tenantId, int pageSize, string pageToken)
        {
            ApiResponse<AppSignInActivitiesPage> response =
                await SendPostRequestAsync<AppSignInActivitiesPage, object>(EnviromentHelper.GetUri(@"MicrosoftOnlineServices/GetServicePrincipalSignInActivitiesPage"),
                        new { tenantId, pageSize, pageToken }, true);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Posts tenantId and appId to DeleteTenantApplication and returns nothing. The only
        /// feedback is the exception thrown when IsSuccess is false.
        /// </summary>
        public void DeleteTenantApplication(string tenantId, string appId)
        {
            ApiResponse response =
                Base.BaseProxy.Helpers.AsyncHelpers.RunSync(
                async () =>
                    await SendPostRequestAsync(EnviromentHelper.GetUri(@"MicrosoftOnlineServices/DeleteTenantApplication"),
                            new { tenantId, appId }, true));
            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Non-blocking twin of DeleteTenantApplication, with the same body and path.
        /// </summary>
        public async Task DeleteTenantApplicationAsync(string tenantId, string appId)
        {
            ApiResponse response = await SendPostRequestAsync(EnviromentHelper.GetUri(@"MicrosoftOnlineServices/DeleteTenantApplication"),
                                            new { tenantId, appId }, true
                                        );
            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Returns a ResultObject from the endpoint. A transport or API failure throws, while a
        /// ResultObject the server fills with its own outcome is returned for the caller to
        /// inspect.
        /// </summary>
        public ResultObject RemoveO365Domain(OrganizationO365Settings orgSettings, string domainName)
        {
            // The body keys are orgSettings and domainName, both taken from the parameter names.
            ApiResponse<ResultObject> response =
                Base.BaseProxy.Helpers.AsyncHelpers.RunSync(
                async () =>
                    await SendPostRequestAsync<ResultObject, object>(EnviromentHelper.GetUri(@"MicrosoftOnlineServices/RemoveO365Domain"),
                        new { orgSettings, domainName }, true));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaitable twin of RemoveO365Domain, sending the same orgSettings and domainName keys.
        /// </summary>
        public async Task<ResultObject> RemoveO365DomainAsync(OrganizationO365Settings orgSettings, string domainName)
        {
            ApiResponse<ResultObject> response = await SendPostRequestAsync<ResultObject, object>(EnviromentHelper.GetUri(@"MicrosoftOnlineServices/RemoveO365Domain"), 
                                            new { orgSettings, domainName }, true
                                        );
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Sends the user principal name, the new password and the Azure object id in one body
        /// under the keys orgSettings, userPrincipalName, password and azureObjectId. No argument
        /// is checked locally before posting.
        /// </summary>
        public ResultObject SetO365UserPassword(OrganizationO365Settings orgSettings, string userPrincipalName, string password, string azureObjectId)
        {
            // RunSync blocks until the post completes. A failed response is thrown, not returned
            // as a ResultObject.
            ApiResponse<ResultObject> response =
                Base.BaseProxy.Helpers.AsyncHelpers.RunSync(
                async () =>
                    await SendPostRequestAsync<ResultObject, object>(EnviromentHelper.GetUri(@"MicrosoftOnlineServices/SetO365UserPassword"),
                        new { orgSettings, userPrincipalName, password, azureObjectId }, true));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Non-blocking twin of SetO365UserPassword, with the same four-key body.
        /// </summary>
        public async Task<ResultObject> SetO365UserPasswordAsync(OrganizationO365Settings orgSettings, string userPrincipalName, string password, string azureObjectId)
        {
            ApiResponse<ResultObject> response = await SendPostRequestAsync<ResultObject, object>(EnviromentHelper.GetUri(@"MicrosoftOnlineServices/SetO365UserPassword"),
                                            new { orgSettings, userPrincipalName, password, azureObjectId }, true);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// The isEnable flag is posted as is. Both true and false go through the same
        /// SetO365UserEnabling path, so the endpoint decides between enabling and disabling.
        /// </summary>
        public ResultObject SetO365UserEnabling(OrganizationO365Settings orgSettings, string userPrincipalName, string azureObjectId, bool isEnable)
        {
            ApiResponse<ResultObject> response =
                Base.BaseProxy.Helpers.AsyncHelpers.RunSync(
                async () =>
                    await SendPostRequestAsync<ResultObject, object>(EnviromentHelper.GetUri(@"MicrosoftOnlineServices/SetO365UserEnabling"),
                        new { orgSettings, userPrincipalName, azureObjectId, isEnable }, true));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaitable twin of SetO365UserEnabling. The keys orgSettings, userPrincipalName,
        /// azureObjectId and isEnable must stay in step with the blocking version.
        /// </summary>
        public async Task<ResultObject> SetO365UserEnablingAsync(OrganizationO365Settings orgSettings, string userPrincipalName, string azureObjectId, bool isEnable)
        {
            ApiResponse<ResultObject> response = await SendPostRequestAsync<ResultObject, object>(EnviromentHelper.GetUri(@"MicrosoftOnlineServices/SetO365UserEnabling"),
                                            new { orgSettings, userPrincipalName, azureObjectId, isEnable }, true);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// The settings parameter is named o365Settings here, not orgSettings as in the methods
        /// above. That name becomes the posted key, so this endpoint receives o365Settings.
        /// </summary>
        public ResultObject SetO365PasswordPolicy(string domainName, OrganizationO365Settings o365Settings, OrganizationPasswordSettings pswSettings)
        {
            // The body carries domainName, o365Settings and pswSettings. Renaming any of these
            // parameters changes the JSON key that SetO365PasswordPolicy receives.
            ApiResponse<ResultObject> response =
                Base.BaseProxy.Helpers.AsyncHelpers.RunSync(
                async () =>
                    await SendPostRequestAsync<ResultObject, object>(EnviromentHelper.GetUri(@"MicrosoftOnlineServices/SetO365PasswordPolicy"),
                        new { domainName, o365Settings, pswSettings }, true));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaitable twin of SetO365PasswordPolicy, with the same three keys.
        /// </summary>
        public async Task<ResultObject> SetO365PasswordPolicyAsync(string domainName, OrganizationO365Settings o365Settings, OrganizationPasswordSettings pswSettings)
        {
            ApiResponse<ResultObject> response = await SendPostRequestAsync<ResultObject, object>(EnviromentHelper.GetUri(@"MicrosoftOnlineServices/SetO365PasswordPolicy"),
                                            new { domainName, o365Settings, pswSettings }, true);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Posts the bool under the generic key value. The flag is sent for both true and false, so
        /// one endpoint handles turning never-expire on and off.
        /// </summary>
        public ResultObject SetO365UserPasswordNeverExpire(string userPrincipalName,
           OrganizationO365Settings o365Settings, bool value)
        {
            // The key order in the anonymous object follows the declaration order here,
            // userPrincipalName, o365Settings, value. The names matter to the endpoint; the order
            // is just how they are written.
            ApiResponse<ResultObject> response =
                Base.BaseProxy.Helpers.AsyncHelpers.RunSync(
                async () =>
                    await SendPostRequestAsync<ResultObject, object>(EnviromentHelper.GetUri(@"MicrosoftOnlineServices/SetO365UserPasswordNeverExpire"),
                        new { userPrincipalName, o365Settings, value }, true));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Non-blocking twin of SetO365UserPasswordNeverExpire, with the same body.
        /// </summary>
        public async Task<ResultObject> SetO365UserPasswordNeverExpireAsync(string userPrincipalName,
            OrganizationO365Settings o365Settings, bool value)
        {
            ApiResponse<ResultObject> response =
                await SendPostRequestAsync<ResultObject, object>(EnviromentHelper.GetUri(@"MicrosoftOnlineServices/SetO365UserPasswordNeverExpire"),
                        new { userPrincipalName, o365Settings, value }, true
                  );
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Fire-and-check call: it returns nothing on success and throws on failure. It uses the
        /// untyped SendPostRequestAsync overload because no data is read back.
        /// </summary>
        public void RevokeSignInSessions(string userPrincipalName, OrganizationO365Settings o365Settings)
        {
            ApiResponse response =

                Base.BaseProxy.Helpers.AsyncHelpers.RunSync(
                async () =>
                    await SendPostRequestAsync(EnviromentHelper.GetUri(@"MicrosoftOnlineServices/RevokeSignInSessions"),
                        new { userPrincipalName, o365Settings }, true));
            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Awaitable twin of RevokeSignInSessions, with the same userPrincipalName and o365Settings
        /// keys.
        /// </summary>
        public async Task RevokeSignInSessionsAsync(string userPrincipalName, OrganizationO365Settings o365Settings)
        {
            ApiResponse response =
                 await SendPostRequestAsync(EnviromentHelper.GetUri(@"MicrosoftOnlineServices/RevokeSignInSessions"),
                         new { userPrincipalName, o365Settings }, true
                 );
            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// startDateTime and endDateTime are nullable and are posted even when null. Any default
        /// window for a missing bound is decided by the endpoint, not here.
        /// </summary>
        public SignInLogModel[] GetSignInLogs(string userPrincipalName, OrganizationO365Settings o365Settings, DateTime? startDateTime, DateTime? endDateTime)
        {
            // The typed overload deserializes the reply into SignInLogModel[], which is returned
            // from Data without filtering or sorting.
            ApiResponse<SignInLogModel[]> response =
                Base.BaseProxy.Helpers.AsyncHelpers.RunSync(
                async () =>
                    await SendPostRequestAsync<SignInLogModel[], object>(EnviromentHelper.GetUri(@"MicrosoftOnlineServices/GetSignInLogs"),
                        new { userPrincipalName, o365Settings, startDateTime, endDateTime }, true));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaitable twin of GetSignInLogs, with the same four-key body.
        /// </summary>
        public async Task<SignInLogModel[]> GetSignInLogsAsync(string userPrincipalName, OrganizationO365Settings o365Settings, DateTime? startDateTime, DateTime? endDateTime)
        {
            ApiResponse<SignInLogModel[]> response =
                await SendPostRequestAsync<SignInLogModel[], object>(EnviromentHelper.GetUri(@"MicrosoftOnlineServices/GetSignInLogs"),
                        new { userPrincipalName, o365Settings, startDateTime, endDateTime }, true
                );
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Returns the bool in response.Data directly. A failed call throws rather than yielding
        /// false, so false always comes from a successful response.
        /// </summary>
        public bool IsUserOnPremiseSyncEnabled(OrganizationO365Settings o365Settings, string userIdentity)
        {
            // The body keys are o365Settings and userIdentity. Here userIdentity is posted under
            // its own name, not as userPrincipalName.
            ApiResponse<bool> response =
                Base.BaseProxy.Helpers.AsyncHelpers.RunSync(
                async () =>
                    await SendPostRequestAsync<bool, object>
                    (EnviromentHelper.GetUri(@"MicrosoftOnlineServices/IsUserOnPremiseSyncEnabled"),
                        new { o365Settings, userIdentity }, true));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Non-blocking twin of IsUserOnPremiseSyncEnabled, with the same body and the same
        /// throw-on-failure rule.
        /// </summary>
        public async Task<bool> IsUserOnPremiseSyncEnabledAsync(OrganizationO365Settings o365Settings, string userIdentity)
        {
            ApiResponse<bool> response =
                await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri(@"MicrosoftOnlineServices/IsUserOnPremiseSyncEnabled"),
                        new { o365Settings, userIdentity }, true
                );
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Posts to DisableUsersDevices and returns nothing. Any detail about which devices were
        /// affected is not read back.
        /// </summary>
        public void DisableUsersDevices(string userPrincipalName, OrganizationO365Settings o365Settings)
        {
            ApiResponse response =

                Base.BaseProxy.Helpers.AsyncHelpers.RunSync(
                async () =>
                    await SendPostRequestAsync(EnviromentHelper.GetUri(@"MicrosoftOnlineServices/DisableUsersDevices"),
                        new { userPrincipalName, o365Settings }, true));
            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Awaitable twin of DisableUsersDevices, with the same two-key body.
        /// </summary>
        public async Task DisableUsersDevicesAsync(string userPrincipalName, OrganizationO365Settings o365Settings)
        {
            ApiResponse response =
                 await SendPostRequestAsync(EnviromentHelper.GetUri(@"MicrosoftOnlineServices/DisableUsersDevices"),
                         new { userPrincipalName, o365Settings }, true
                 );
            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Sends both userPrincipalName and azureObjectId with the never-expire flag. It goes to
        /// its own endpoint, separate from SetO365UserPasswordNeverExpire, so the two paths must
        /// not be swapped.
        /// </summary>
        public ResultObject SetO365UserPasswordNeverExpireUsingObjectId(string userPrincipalName, string azureObjectId,
           OrganizationO365Settings o365Settings, bool value)
        {
            // The keys are userPrincipalName, azureObjectId, o365Settings and value, matching the
            // parameter names in order.
            ApiResponse<ResultObject> response =
                Base.BaseProxy.Helpers.AsyncHelpers.RunSync(
                async () =>
                    await SendPostRequestAsync<ResultObject, object>(EnviromentHelper.GetUri(@"MicrosoftOnlineServices/SetO365UserPasswordNeverExpireUsingObjectId"),
                        new { userPrincipalName, azureObjectId, o365Settings, value }, true));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaitable twin of SetO365UserPasswordNeverExpireUsingObjectId, with the same four keys.
        /// </summary>
        public async Task<ResultObject> SetO365UserPasswordNeverExpireUsingObjectIdAsync(string userPrincipalName, string azureObjectId,
            OrganizationO365Settings o365Settings, bool value)
        {
            ApiResponse<ResultObject> response =
                await SendPostRequestAsync<ResultObject, object>(EnviromentHelper.GetUri(@"MicrosoftOnlineServices/SetO365UserPasswordNeverExpireUsingObjectId"),
                        new { userPrincipalName, azureObjectId, o365Settings, value }, true
                  );
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Posts the whole OrganizationUser object under the key user, along with the new principal
        /// name. It returns the endpoint's ResultObject when the call succeeds.
        /// </summary>
        public ResultObject SetO365UserPrincipalName(OrganizationUser user, string newUserPrincipalName, OrganizationO365Settings o365Settings)
        {
            // Like the other blocking methods, this holds the calling thread through RunSync until
            // the SetO365UserPrincipalName response arrives.
            ApiResponse<ResultObject> response =
                Base.BaseProxy.Helpers.AsyncHelpers.RunSync(
                async () =>
                    await SendPostRequestAsync<ResultObject, object>(EnviromentHelper.GetUri(@"MicrosoftOnlineServices/SetO365UserPrincipalName"),
                        new { user, newUserPrincipalName, o365Settings }, true));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
        #endregion
    }
}
