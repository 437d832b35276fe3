/*
 * Forwards Office 365 and Azure AD operations to a remote service by posting each call's arguments
 * to an endpoint under MicrosoftOnlineServices/. These operations cover domain verification, user
 * creation, restore and removal, recycle-bin checks, address lookups, user reads and updates,
 * strong-authentication data and tenant application roles. Every method builds the URI with
 * EnviromentHelper.GetUri, posts a body through the base ServiceProxy's SendPostRequestAsync with
 * no cancellation token, throws the exception from GetException when IsSuccess is false, and
 * otherwise returns Data. Most operations come as a pair: a blocking method that waits through
 * AsyncHelpers.RunSync and an Async method that awaits the post. GetO365DomainVerificationDns
 * exists only in the Async form. Apart from EnviromentHelper, the methods here read no shared
 * state, so they need no particular call order.
 */
using System;
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Helpers;
using System.Threading;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using User = TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.MainOperations.User;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy: ServiceProxy
    {
        /// <summary>
        /// Awaits the post directly and has no blocking counterpart in this file. The body is an
        /// anonymous object whose property names come from the parameter names orgSettings and
        /// domainName, so renaming a parameter changes the property names the endpoint receives.
        /// </summary>
        public async Task<O365DomainVerificationDns> GetO365DomainVerificationDnsAsync(OrganizationO365Settings orgSettings, string domainName)
        {
            // CancellationToken.None gives the caller no way to cancel; the request runs until the
            // underlying send completes or fails.
            var result = await base.SendPostRequestAsync<O365DomainVerificationDns, object>(
                    this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetO365DomainVerificationDns"),
                    new { orgSettings, domainName },
                    true,
                    CancellationToken.None);

            // A failed result becomes an exception instead of a return value, so callers only ever
            // receive Data from a successful send and must catch the exception to handle a
            // failure.
            if (!result.IsSuccess) throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Blocking form of VerifyO365DomainAsync: same endpoint and same body, but the calling
        /// thread waits inside AsyncHelpers.RunSync until the post finishes.
        /// </summary>
        public ResultObject VerifyO365Domain(OrganizationO365Settings orgSettings, string domainName)
        {
            // The lambda only returns the awaited post; RunSync turns it into a synchronous wait,
            // and the result it hands back is checked exactly as in the Async form.
            var result = AsyncHelpers.RunSync(async () =>
            {
                return await base.SendPostRequestAsync<ResultObject, object>(
                    this.EnviromentHelper.GetUri("MicrosoftOnlineServices/VerifyO365Domain"),
                    new { orgSettings, domainName},
                    true,
                    CancellationToken.None);
            });

            if (!result.IsSuccess) throw result.GetException();

            // Only the wrapper's IsSuccess is checked; whatever the returned ResultObject itself
            // reports is left for the caller to inspect.
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of VerifyO365Domain, posting the identical orgSettings and domainName
        /// body to the same endpoint.
        /// </summary>
        public async Task<ResultObject> VerifyO365DomainAsync(OrganizationO365Settings orgSettings, string domainName)
        {         
            var result = await base.SendPostRequestAsync<ResultObject, object>(
                    this.EnviromentHelper.GetUri("MicrosoftOnlineServices/VerifyO365Domain"),
                    new { orgSettings, domainName },
                    true,
                    CancellationToken.None);

            if (!result.IsSuccess) throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Posts all eight arguments as one body to CreateO365User and blocks until the
        /// CreateO365UserResult comes back. These include the whole organizationUser object and the
        /// manager's principal name and Azure object id.
        /// </summary>
        public CreateO365UserResult CreateO365User(OrganizationO365Settings orgSettings, string userPrincipalName, string azureObjectId, string orgDistinguishedName, string managerPrincipalName, string managerAzureObjectId, bool passwordNeverExpired, OrganizationUser organizationUser)
        {
            var result = AsyncHelpers.RunSync(async () =>
            {
                // The Async form below builds the same anonymous body, so adding or renaming a
                // property in one should be mirrored in the other to keep both calls sending the
                // same request.
                return await base.SendPostRequestAsync<CreateO365UserResult, object>(
                    this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateO365User"),
                    new { orgSettings, userPrincipalName, azureObjectId, orgDistinguishedName, managerPrincipalName, managerAzureObjectId, passwordNeverExpired, organizationUser},
                    true,
                    CancellationToken.None);
            });

            if (!result.IsSuccess) throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of CreateO365User with an identical endpoint and body.
        /// </summary>
        public async Task<CreateO365UserResult> CreateO365UserAsync(OrganizationO365Settings orgSettings, string userPrincipalName, string azureObjectId, string orgDistinguishedName, string managerPrincipalName, string managerAzureObjectId, bool passwordNeverExpired, OrganizationUser organizationUser)
        {
            var result = await base.SendPostRequestAsync<CreateO365UserResult, object>(
                    this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateO365User"),
                    new { orgSettings, userPrincipalName, azureObjectId, orgDistinguishedName, managerPrincipalName, managerAzureObjectId, passwordNeverExpired, organizationUser },
                    true,
                    CancellationToken.None);

            if (!result.IsSuccess) throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Here the settings argument is named settings rather than orgSettings, so the body
        /// property carries that name. The bool Data is the service's answer for the user
        /// identified by userPrincipalName and azureObjectId.
        /// </summary>
        public bool IsUserStillInRecycleBin(OrganizationO365Settings settings, string userPrincipalName, string azureObjectId)
        {
            var result = AsyncHelpers.RunSync(async () =>
            {
                return await base.SendPostRequestAsync<bool, object>(
                    this.EnviromentHelper.GetUri("MicrosoftOnlineServices/IsUserStillInRecycleBin"),
                    new { settings, userPrincipalName, azureObjectId },
                    true,
                    CancellationToken.None);
            });

            // A failed call throws instead of returning false, so a false from this method can
            // only come from a successful response.
            if (!result.IsSuccess) throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Awaitable form of IsUserStillInRecycleBin; it sends the same body, including the
        /// settings property name.
        /// </summary>
        public async Task<bool> IsUserStillInRecycleBinAsync(OrganizationO365Settings settings, string userPrincipalName, string azureObjectId)
        {
            var result = await base.SendPostRequestAsync<bool, object>(
                    this.EnviromentHelper.GetUri("MicrosoftOnlineServices/IsUserStillInRecycleBin"),
                    new { settings, userPrincipalName, azureObjectId },
                    true,
                    CancellationToken.None);

            if (!result.IsSuccess) throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Restore deserializes into the same CreateO365UserResult type that CreateO365User
        /// returns, and hands it back unchanged.
        /// </summary>
        public CreateO365UserResult RestoreO365UserFromRecycleBin(OrganizationO365Settings orgSettings, string userPrincipalName, string azureObjectId)
        {
            var result = AsyncHelpers.RunSync(async () =>
            {
                return await base.SendPostRequestAsync<CreateO365UserResult, object>(
                    this.EnviromentHelper.GetUri("MicrosoftOnlineServices/RestoreO365UserFromRecycleBin"),
                    new { orgSettings, userPrincipalName, azureObjectId },
                    true,
                    CancellationToken.None);
            });

            if (!result.IsSuccess) throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Awaitable form of RestoreO365UserFromRecycleBin with the same endpoint and body.
        /// </summary>
        public async Task<CreateO365UserResult> RestoreO365UserFromRecycleBinAsync(OrganizationO365Settings orgSettings, string userPrincipalName, string azureObjectId)
        {
            var result = await base.SendPostRequestAsync<CreateO365UserResult, object>(
                    this.EnviromentHelper.GetUri("MicrosoftOnlineServices/RestoreO365UserFromRecycleBin"),
                    new { orgSettings, userPrincipalName, azureObjectId },
                    true,
                    CancellationToken.None);

            if (!result.IsSuccess) throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Sends the whole addresses array in a single request and returns the O365AddressHolder
        /// array the service sends back. No matching of holders to the input addresses happens
        /// here.
        /// </summary>
        public O365AddressHolder[] FindO365AddressHolders(OrganizationO365Settings orgSettings, string[] addresses)
        {
            var result = AsyncHelpers.RunSync(async () =>
            {
                return await base.SendPostRequestAsync<O365AddressHolder[], object>(
                    this.EnviromentHelper.GetUri("MicrosoftOnlineServices/FindO365AddressHolders"),
                    new { orgSettings, addresses },
                    true,
                    CancellationToken.None);
            });

            if (!result.IsSuccess) throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Awaitable form of FindO365AddressHolders, again one request for the whole array.
        /// </summary>
        public async Task<O365AddressHolder[]> FindO365AddressHoldersAsync(OrganizationO365Settings orgSettings, string[] addresses)
        {
            var result = await base.SendPostRequestAsync<O365AddressHolder[], object>(
                    this.EnviromentHelper.GetUri("MicrosoftOnlineServices/FindO365AddressHolders"),
                    new { orgSettings, addresses },
                    true,
                    CancellationToken.None);

            if (!result.IsSuccess) throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Posts userPrincipalName, country and passwordNeverExpired together with the settings to
        /// CreateUserInAAD and blocks for the CreateUserInAADResult.
        /// </summary>
        public CreateUserInAADResult CreateUserInAAD(OrganizationO365Settings orgSettings, string userPrincipalName, string country, bool passwordNeverExpired)
        {
            var result = AsyncHelpers.RunSync(async () =>
            {
                return await base.SendPostRequestAsync<CreateUserInAADResult, object>(
                    this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateUserInAAD"),
                    new { orgSettings, userPrincipalName, country, passwordNeverExpired },
                    true,
                    CancellationToken.None);
            });

            if (!result.IsSuccess) throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Awaitable form of CreateUserInAAD with the same four-property body.
        /// </summary>
        public async Task<CreateUserInAADResult> CreateUserInAADAsync(OrganizationO365Settings orgSettings, string userPrincipalName, string country, bool passwordNeverExpired)
        {
            var result = await base.SendPostRequestAsync<CreateUserInAADResult, object>(
                    this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateUserInAAD"),
                    new { orgSettings, userPrincipalName, country, passwordNeverExpired },
                    true,
                    CancellationToken.None);

            if (!result.IsSuccess) throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// The tenant is identified only by tenantId, with no OrganizationO365Settings. deltaUrl is
        /// passed through untouched inside the body, and the returned UsersResponse is handed back
        /// without being read.
        /// </summary>
        public UsersResponse GetAADUsers(Guid tenantId, string deltaUrl)
        {
            var result = AsyncHelpers.RunSync(async () =>
            {
                return await base.SendPostRequestAsync<UsersResponse, object>(
                    this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAADUsers"),
                    new { tenantId, deltaUrl},
                    true,
                    CancellationToken.None);
            });

            if (!result.IsSuccess) throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Awaitable form of GetAADUsers, sending the same tenantId and deltaUrl body.
        /// </summary>
        public async Task<UsersResponse> GetAADUsersAsync(Guid tenantId, string deltaUrl)
        {
            var result = await base.SendPostRequestAsync<UsersResponse, object>(
                    this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAADUsers"),
                    new { tenantId, deltaUrl },
                    true,
                    CancellationToken.None);

            if (!result.IsSuccess) throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// User in the return type is the Azure AD MainOperations user named by the alias at the
        /// top of the file, so the response is deserialized into an array of that type.
        /// </summary>
        public User[] GetAADUsersFullData(Guid tenantId)
        {
            var result = AsyncHelpers.RunSync(async () =>
            {
                // The bare Guid is the whole body rather than a wrapper object, so the endpoint
                // receives a single value and no property named tenantId.
                return await base.SendPostRequestAsync<User[], object>(
                    this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAADUsersFullData"),
                    tenantId,
                    true,
                    CancellationToken.None);
            });

            if (!result.IsSuccess) throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Awaitable form of GetAADUsersFullData; it also posts the bare tenantId.
        /// </summary>
        public async Task<User[]> GetAADUsersFullDataAsync(Guid tenantId)
        {
            var result = await base.SendPostRequestAsync<User[], object>(
                    this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAADUsersFullData"),
                    tenantId,
                    true,
                    CancellationToken.None);

            if (!result.IsSuccess) throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// This pair names the settings argument o365Settings, so that, not orgSettings, is the
        /// property name in the body.
        /// </summary>
        public User GetAADUser(OrganizationO365Settings o365Settings, string userPrincipalName)
        {
            var result = AsyncHelpers.RunSync(async () =>
            {
                return await base.SendPostRequestAsync<User, object>(
                    this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAADUser"),
                    new { o365Settings, userPrincipalName },
                    true,
                    CancellationToken.None);
            });

            if (!result.IsSuccess) throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Awaitable form of GetAADUser with the same o365Settings and userPrincipalName body.
        /// </summary>
        public async Task<User> GetAADUserAsync(OrganizationO365Settings o365Settings, string userPrincipalName)
        {
            var result = await base.SendPostRequestAsync<User, object>(
                    this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAADUser"),
                    new { o365Settings, userPrincipalName },
                    true,
                    CancellationToken.None);

            if (!result.IsSuccess) throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Uses the SendPostRequestAsync overload without type arguments, so no Data is read and
        /// the method reports a failure only by throwing.
        /// </summary>
        public void SetAADUserDateProperty(OrganizationO365Settings o365Settings, string userPrincipalName, string propertyName, DateTime value)
        {
            var result = AsyncHelpers.RunSync(async () =>
            {
                // propertyName and value travel side by side in the body; nothing here checks that
                // propertyName names a date property.
                return await base.SendPostRequestAsync(
                    this.EnviromentHelper.GetUri("MicrosoftOnlineServices/SetAADUserDateProperty"),
                    new { o365Settings, userPrincipalName, propertyName, value},
                    true,
                    CancellationToken.None);
            });

            // Nothing is returned: success means only that the post's result had IsSuccess true.
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Awaitable form; the returned Task completes without a value once the IsSuccess check
        /// passes.
        /// </summary>
        public async Task SetAADUserDatePropertyAsync(OrganizationO365Settings o365Settings, string userPrincipalName, string propertyName, DateTime value)
        {
            var result = await base.SendPostRequestAsync(
                    this.EnviromentHelper.GetUri("MicrosoftOnlineServices/SetAADUserDateProperty"),
                    new { o365Settings, userPrincipalName, propertyName, value },
                    true,
                    CancellationToken.None);

            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// orgSettings itself is the body, not wrapped in an anonymous object, so its own
        /// properties form the top level of the request.
        /// </summary>
        public UsersStrongAuthenticationModel GetAADUsersStrongAuthenticationData(OrganizationO365Settings orgSettings)
        {
            var result = AsyncHelpers.RunSync(async () =>
            {
                return await base.SendPostRequestAsync<UsersStrongAuthenticationModel, object>(
                    this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAADUsersStrongAuthenticationData"),
                    orgSettings,
                    true,
                    CancellationToken.None);
            });

            if (!result.IsSuccess) throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Awaitable form, likewise posting orgSettings unwrapped.
        /// </summary>
        public async Task<UsersStrongAuthenticationModel> GetAADUsersStrongAuthenticationDataAsync(OrganizationO365Settings orgSettings)
        {           
            var result = await base.SendPostRequestAsync<UsersStrongAuthenticationModel, object>(
                    this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAADUsersStrongAuthenticationData"),
                    orgSettings,
                    true,
                    CancellationToken.None);

            if (!result.IsSuccess) throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Posts the settings, principal name and Azure object id, then returns the IntResult from
        /// RemoveO365User unchanged; nothing inside it is inspected here.
        /// </summary>
        public IntResult RemoveO365User(OrganizationO365Settings orgSettings, string userPrincipalName, string azureObjectId)
        {
            var result = AsyncHelpers.RunSync(async () =>
            {
                return await base.SendPostRequestAsync<IntResult, object>(
                    this.EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveO365User"),
                    new { orgSettings, userPrincipalName, azureObjectId},
                    true,
                    CancellationToken.None);
            });

            if (!result.IsSuccess) throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Awaitable form of RemoveO365User with the same three-property body.
        /// </summary>
        public async Task<IntResult> RemoveO365UserAsync(OrganizationO365Settings orgSettings, string userPrincipalName, string azureObjectId)
        {
            var result = await base.SendPostRequestAsync<IntResult, object>(
                    this.EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveO365User"),
                    new { orgSettings, userPrincipalName, azureObjectId },
                    true,
                    CancellationToken.None);

            if (!result.IsSuccess) throw result.GetException();

            return result.Data;
        }

        /// <summary>
        /// Posts only the bare tenantId and returns nothing. A failure surfaces solely as the
        /// exception from GetException.
        /// </summary>
        public void AssignRolesForTenantApplication(Guid tenantId)
        {
            var result = AsyncHelpers.RunSync(async () =>
            {
                return await base.SendPostRequestAsync(
                    this.EnviromentHelper.GetUri("MicrosoftOnlineServices/AssignRolesForTenantApplication"),
                    tenantId,
                    true,
                    CancellationToken.None);
            });

            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Awaitable form of AssignRolesForTenantApplication, also posting the unwrapped Guid.
        /// </summary>
        public async Task AssignRolesForTenantApplicationAsync(Guid tenantId)
        {
            var result = await base.SendPostRequestAsync(
                    this.EnviromentHelper.GetUri("MicrosoftOnlineServices/AssignRolesForTenantApplication"),
                    tenantId,
                    true,
                    CancellationToken.None);

            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Counterpart of AssignRolesForTenantApplication. It calls the
        /// DeleteRolesForTenantApplication endpoint with the same bare tenantId body and the same
        /// throw-on-failure rule.
        /// </summary>
        public void DeleteRolesForTenantApplication(Guid tenantId)
        {
            var result = AsyncHelpers.RunSync(async () =>
            {
                return await base.SendPostRequestAsync(
                    this.EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteRolesForTenantApplication"),
                    tenantId,
                    true,
                    CancellationToken.None);
            });

            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Awaitable form of DeleteRolesForTenantApplication, sending the unwrapped tenantId.
        /// </summary>
        public async Task DeleteRolesForTenantApplicationAsync(Guid tenantId)
        {
            var result = await base.SendPostRequestAsync(
                    this.EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteRolesForTenantApplication"),
                    tenantId,
                    true,
                    CancellationToken.None);

            // As in every method here, a failed result is never swallowed; it is always rethrown
            // to the caller.
            if (!result.IsSuccess) throw result.GetException();
        }
    }
}
