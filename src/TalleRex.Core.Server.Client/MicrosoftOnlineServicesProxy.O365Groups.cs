/*
 * Forwards Office 365 user, role and group operations to a remote service. Each method posts a
 * request body to a fixed relative path under "MicrosoftOnlineServices/", resolved through
 * EnviromentHelper.GetUri, and unwraps the ApiResponse that comes back. Most operations come as a
 * pair: an async method that awaits SendPostRequestAsync, and a blocking method that wraps the
 * same call in AsyncHelpers.RunSync and uses the same path and the same body. Every method checks
 * IsSuccess and throws the exception from GetException when it is false; otherwise methods with a
 * result return Data. The methods keep no state between calls, so they can be called in any order.
 */
namespace TalleRex.Core.Server.Client
{
    using TalleRex.Providers.Base.HostedSolution;
    using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
    using TalleRex.Base.BaseProxy.Base.Models;
    using System;
    using System.Threading.Tasks;

    public partial class MicrosoftOnlineServicesProxy : TalleRex.Base.BaseProxy.Base.ServiceProxy
    {
        /// <summary>
        /// Posts the settings and the usage period as one object with the properties settings and
        /// period, and returns the per-user app details from the response.
        /// </summary>
        public async Task<M365AppUserDetail[]> GetM365AppUsagesAsync(OrganizationO365Settings settings, M365AppUsagePeriod period)
        {
            // The (object) cast sets the body type argument to object so the anonymous type fits
            // the generic call. Passing default(CancellationToken) means the caller cannot cancel
            // the request once it has started.
            ApiResponse<M365AppUserDetail[]> r = await this.SendPostRequestAsync<M365AppUserDetail[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetM365AppUsages"), (object)new { settings = settings, period = period }, true, default(System.Threading.CancellationToken));
            // A failed response never reaches the caller. It is turned into an exception here, so
            // the caller gets either data or a throw.
            if (!r.IsSuccess)
            {
                // GetException builds the exception from the failed response, and throwing it here
                // sets its stack trace at this method.
                throw r.GetException();
            }
            // Data is returned without any check, so callers must handle whatever the response
            // holds.
            return r.Data;
        }

        /// <summary>
        /// Blocking counterpart of GetO365UserRolesAsync. It uses the same path and the same
        /// three-property body (orgSettings, userPrincipalName, azureObjectId), so a change to one
        /// form must be made in both.
        /// </summary>
        public O365UserRoles GetO365UserRoles(OrganizationO365Settings orgSettings, string userPrincipalName, string azureObjectId)
        {
            // RunSync hands back the ApiResponse itself, so the calling thread waits until the
            // post has finished. The lambda defers starting the request until RunSync invokes it.
            ApiResponse<O365UserRoles> r = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync<ApiResponse<O365UserRoles>>(() => this.SendPostRequestAsync<O365UserRoles, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetO365UserRoles"), (object)new { orgSettings = orgSettings, userPrincipalName = userPrincipalName, azureObjectId = azureObjectId }, true, default(System.Threading.CancellationToken)));
            if (!r.IsSuccess)
            {
                throw r.GetException();
            }
            return r.Data;
        }

        /// <summary>
        /// Reads the roles of one user identified by both principal name and object id. Both
        /// strings are sent as given, with no null or empty check on this side.
        /// </summary>
        public async Task<O365UserRoles> GetO365UserRolesAsync(OrganizationO365Settings orgSettings, string userPrincipalName, string azureObjectId)
        {
            ApiResponse<O365UserRoles> r = await this.SendPostRequestAsync<O365UserRoles, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetO365UserRoles"), (object)new { orgSettings = orgSettings, userPrincipalName = userPrincipalName, azureObjectId = azureObjectId }, true, default(System.Threading.CancellationToken));
            if (!r.IsSuccess)
            {
                throw r.GetException();
            }
            return r.Data;
        }

        /// <summary>
        /// Sends the whole accounts array in a single request and gets organization users with
        /// their roles back, instead of making one call per account.
        /// </summary>
        public OrganizationUser[] GetO365UsersRoles(OrganizationO365Settings orgSettings, ExchangeAccount[] accounts)
        {
            // The accounts array goes into the body as it is, so an empty or null array is left
            // for the service to deal with.
            ApiResponse<OrganizationUser[]> r = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync<ApiResponse<OrganizationUser[]>>(() => this.SendPostRequestAsync<OrganizationUser[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetO365UsersRoles"), (object)new { orgSettings = orgSettings, accounts = accounts }, true, default(System.Threading.CancellationToken)));
            if (!r.IsSuccess)
            {
                throw r.GetException();
            }
            return r.Data;
        }

        /// <summary>
        /// Async form of GetO365UsersRoles, with the same path and the same orgSettings and
        /// accounts body.
        /// </summary>
        public async Task<OrganizationUser[]> GetO365UsersRolesAsync(OrganizationO365Settings orgSettings, ExchangeAccount[] accounts)
        {
            ApiResponse<OrganizationUser[]> r = await this.SendPostRequestAsync<OrganizationUser[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetO365UsersRoles"), (object)new { orgSettings = orgSettings, accounts = accounts }, true, default(System.Threading.CancellationToken));
            if (!r.IsSuccess)
            {
                throw r.GetException();
            }
            return r.Data;
        }

        /// <summary>
        /// Returns nothing. Success shows only as the absence of an exception.
        /// </summary>
        public void SetO365UserRoles(OrganizationO365Settings orgSettings, string userPrincipalName, string azureObjectId, O365UserRoles newRoles)
        {
            // The non-generic SendPostRequestAsync overload is used because no payload is read
            // back. The anonymous body needs no object cast because no generic type argument has
            // to be fixed.
            ApiResponse r = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync<ApiResponse>(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/SetO365UserRoles"), new { orgSettings = orgSettings, userPrincipalName = userPrincipalName, azureObjectId = azureObjectId, newRoles = newRoles }, true, default(System.Threading.CancellationToken)));
            if (!r.IsSuccess)
            {
                throw r.GetException();
            }
        }

        /// <summary>
        /// Async form of SetO365UserRoles with the same four-property body, including newRoles,
        /// posted to the same path.
        /// </summary>
        public async Task SetO365UserRolesAsync(OrganizationO365Settings orgSettings, string userPrincipalName, string azureObjectId, O365UserRoles newRoles)
        {
            ApiResponse r = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/SetO365UserRoles"), new { orgSettings = orgSettings, userPrincipalName = userPrincipalName, azureObjectId = azureObjectId, newRoles = newRoles }, true, default(System.Threading.CancellationToken));
            if (!r.IsSuccess)
            {
                throw r.GetException();
            }
        }

        /// <summary>
        /// Unlike the calls above, the settings object is the whole body and is not wrapped in a
        /// named property, so its own fields make up the top level of the request.
        /// </summary>
        public ExchangeAccount[] GetAllO365Users(OrganizationO365Settings orgSettings)
        {
            ApiResponse<ExchangeAccount[]> r = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync<ApiResponse<ExchangeAccount[]>>(() => this.SendPostRequestAsync<ExchangeAccount[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAllO365Users"), (object)orgSettings, true, default(System.Threading.CancellationToken)));
            if (!r.IsSuccess)
            {
                throw r.GetException();
            }
            return r.Data;
        }

        /// <summary>
        /// Async form of GetAllO365Users. It sends the same bare settings body, so both forms stay
        /// in step.
        /// </summary>
        public async Task<ExchangeAccount[]> GetAllO365UsersAsync(OrganizationO365Settings orgSettings)
        {
            ApiResponse<ExchangeAccount[]> r = await this.SendPostRequestAsync<ExchangeAccount[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAllO365Users"), (object)orgSettings, true, default(System.Threading.CancellationToken));
            if (!r.IsSuccess)
            {
                throw r.GetException();
            }
            return r.Data;
        }

        /// <summary>
        /// Sends the same bare settings body as GetAllO365Users but to a different path, and reads
        /// OrganizationUser entries instead of ExchangeAccount entries.
        /// </summary>
        public OrganizationUser[] GetAllO365OrgUsers(OrganizationO365Settings orgSettings)
        {
            ApiResponse<OrganizationUser[]> r = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync<ApiResponse<OrganizationUser[]>>(() => this.SendPostRequestAsync<OrganizationUser[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAllO365OrgUsers"), (object)orgSettings, true, default(System.Threading.CancellationToken)));
            if (!r.IsSuccess)
            {
                throw r.GetException();
            }
            return r.Data;
        }

        public async Task<OrganizationUser[]> GetAllO365OrgUsersAsync(OrganizationO365Settings orgSettings)
        {
            ApiResponse<OrganizationUser[]> r = await this.SendPostRequestAsync<OrganizationUser[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAllO365OrgUsers"), (object)orgSettings, true, default(System.Threading.CancellationToken));
            if (!r.IsSuccess)
            {
                throw r.GetException();
            }
            return r.Data;
        }

        /// <summary>
        /// The settings are wrapped as settings, not orgSettings, next to the array of license SKU
        /// ids. The property names are written out explicitly, so renaming a parameter leaves the
        /// posted body unchanged, while renaming a property changes it.
        /// </summary>
        public OrganizationUser[] GetAllO365OrgUsersExtra(OrganizationO365Settings settings, string[] entraIdLicenseSkuIds)
        {
            ApiResponse<OrganizationUser[]> r = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync<ApiResponse<OrganizationUser[]>>(() => this.SendPostRequestAsync<OrganizationUser[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAllO365OrgUsersExtra"), (object)new { settings = settings, entraIdLicenseSkuIds = entraIdLicenseSkuIds }, true, default(System.Threading.CancellationToken)));
            if (!r.IsSuccess)
            {
                throw r.GetException();
            }
            return r.Data;
        }

        /// <summary>
        /// Async form of GetAllO365OrgUsersExtra. The SKU id array is passed through unchanged,
        /// with no filtering or de-duplication here.
        /// </summary>
        public async Task<OrganizationUser[]> GetAllO365OrgUsersExtraAsync(OrganizationO365Settings settings, string[] entraIdLicenseSkuIds)
        {
            ApiResponse<OrganizationUser[]> r = await this.SendPostRequestAsync<OrganizationUser[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAllO365OrgUsersExtra"), (object)new { settings = settings, entraIdLicenseSkuIds = entraIdLicenseSkuIds }, true, default(System.Threading.CancellationToken));
            if (!r.IsSuccess)
            {
                throw r.GetException();
            }
            return r.Data;
        }

        /// <summary>
        /// Sends the group, its current and previous member lists, and the two flags in one body.
        /// The flags are passed through untouched, so whatever they control happens on the service
        /// side.
        /// </summary>
        public SyncGroupWithO365Result SyncGroupWithO365(OrganizationO365Settings orgSettings, OrganizationSecurityGroup groupToSync, ExchangeAccount[] members, ExchangeAccount[] oldMembers, bool deleteUnmatchedUsers, bool onlyChecking)
        {
            // The six-property anonymous object must list the same names as the async form below,
            // because both post to the same path.
            ApiResponse<SyncGroupWithO365Result> r = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync<ApiResponse<SyncGroupWithO365Result>>(() => this.SendPostRequestAsync<SyncGroupWithO365Result, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/SyncGroupWithO365"), (object)new { orgSettings = orgSettings, groupToSync = groupToSync, members = members, oldMembers = oldMembers, deleteUnmatchedUsers = deleteUnmatchedUsers, onlyChecking = onlyChecking }, true, default(System.Threading.CancellationToken)));
            if (!r.IsSuccess)
            {
                throw r.GetException();
            }
            return r.Data;
        }

        /// <summary>
        /// Async form of SyncGroupWithO365, returning the SyncGroupWithO365Result from Data once
        /// the response succeeds.
        /// </summary>
        public async Task<SyncGroupWithO365Result> SyncGroupWithO365Async(OrganizationO365Settings orgSettings, OrganizationSecurityGroup groupToSync, ExchangeAccount[] members, ExchangeAccount[] oldMembers, bool deleteUnmatchedUsers, bool onlyChecking)
        {
            ApiResponse<SyncGroupWithO365Result> r = await this.SendPostRequestAsync<SyncGroupWithO365Result, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/SyncGroupWithO365"), (object)new { orgSettings = orgSettings, groupToSync = groupToSync, members = members, oldMembers = oldMembers, deleteUnmatchedUsers = deleteUnmatchedUsers, onlyChecking = onlyChecking }, true, default(System.Threading.CancellationToken));
            if (!r.IsSuccess)
            {
                throw r.GetException();
            }
            return r.Data;
        }

        /// <summary>
        /// Takes only the settings and the group and returns nothing, so a failed call can only be
        /// detected through the thrown exception.
        /// </summary>
        public void UnSyncGroupWithO365(OrganizationO365Settings orgSettings, OrganizationSecurityGroup groupToSync)
        {
            ApiResponse r = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync<ApiResponse>(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/UnSyncGroupWithO365"), new { orgSettings = orgSettings, groupToSync = groupToSync }, true, default(System.Threading.CancellationToken)));
            if (!r.IsSuccess)
            {
                throw r.GetException();
            }
        }

        /// <summary>
        /// Async form of UnSyncGroupWithO365, using the non-generic overload because there is no
        /// result to read.
        /// </summary>
        public async Task UnSyncGroupWithO365Async(OrganizationO365Settings orgSettings, OrganizationSecurityGroup groupToSync)
        {
            ApiResponse r = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/UnSyncGroupWithO365"), new { orgSettings = orgSettings, groupToSync = groupToSync }, true, default(System.Threading.CancellationToken));
            if (!r.IsSuccess)
            {
                throw r.GetException();
            }
        }

        /// <summary>
        /// The body is the bare settings object, as with GetAllO365Users.
        /// </summary>
        public OrganizationSecurityGroup[] GetAllO365Groups(OrganizationO365Settings orgSettings)
        {
            ApiResponse<OrganizationSecurityGroup[]> r = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync<ApiResponse<OrganizationSecurityGroup[]>>(() => this.SendPostRequestAsync<OrganizationSecurityGroup[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAllO365Groups"), (object)orgSettings, true, default(System.Threading.CancellationToken)));
            if (!r.IsSuccess)
            {
                throw r.GetException();
            }
            return r.Data;
        }

        /// <summary>
        /// Async form of GetAllO365Groups with the identical path and body.
        /// </summary>
        public async Task<OrganizationSecurityGroup[]> GetAllO365GroupsAsync(OrganizationO365Settings orgSettings)
        {
            ApiResponse<OrganizationSecurityGroup[]> r = await this.SendPostRequestAsync<OrganizationSecurityGroup[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAllO365Groups"), (object)orgSettings, true, default(System.Threading.CancellationToken));
            if (!r.IsSuccess)
            {
                throw r.GetException();
            }
            return r.Data;
        }

        /// <summary>
        /// Has the same bare settings body and result type as GetAllO365Groups, but posts to its
        /// own path, so the service tells the two calls apart by the path alone.
        /// </summary>
        public OrganizationSecurityGroup[] GetO365SecurityGroups(OrganizationO365Settings orgSettings)
        {
            ApiResponse<OrganizationSecurityGroup[]> r = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync<ApiResponse<OrganizationSecurityGroup[]>>(() => this.SendPostRequestAsync<OrganizationSecurityGroup[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetO365SecurityGroups"), (object)orgSettings, true, default(System.Threading.CancellationToken)));
            if (!r.IsSuccess)
            {
                throw r.GetException();
            }
            return r.Data;
        }

        /// <summary>
        /// Async form of GetO365SecurityGroups.
        /// </summary>
        public async Task<OrganizationSecurityGroup[]> GetO365SecurityGroupsAsync(OrganizationO365Settings orgSettings)
        {
            ApiResponse<OrganizationSecurityGroup[]> r = await this.SendPostRequestAsync<OrganizationSecurityGroup[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetO365SecurityGroups"), (object)orgSettings, true, default(System.Threading.CancellationToken));
            if (!r.IsSuccess)
            {
                throw r.GetException();
            }
            return r.Data;
        }

        /// <summary>
        /// Identifies the group by display name, which is sent as a string property of the body.
        /// The members come back as ExchangeAccount entries.
        /// </summary>
        public ExchangeAccount[] GetO365GroupMembers(OrganizationO365Settings orgSettings, string groupDisplayName)
        {
            ApiResponse<ExchangeAccount[]> r = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync<ApiResponse<ExchangeAccount[]>>(() => this.SendPostRequestAsync<ExchangeAccount[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetO365GroupMembers"), (object)new { orgSettings = orgSettings, groupDisplayName = groupDisplayName }, true, default(System.Threading.CancellationToken)));
            if (!r.IsSuccess)
            {
                throw r.GetException();
            }
            return r.Data;
        }

        /// <summary>
        /// Async form of GetO365GroupMembers with the same orgSettings and groupDisplayName body.
        /// </summary>
        public async Task<ExchangeAccount[]> GetO365GroupMembersAsync(OrganizationO365Settings orgSettings, string groupDisplayName)
        {
            ApiResponse<ExchangeAccount[]> r = await this.SendPostRequestAsync<ExchangeAccount[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetO365GroupMembers"), (object)new { orgSettings = orgSettings, groupDisplayName = groupDisplayName }, true, default(System.Threading.CancellationToken));
            if (!r.IsSuccess)
            {
                throw r.GetException();
            }
            return r.Data;
        }

        /// <summary>
        /// Returns only member ids as strings. The single groupDisplayNameOrId value is not
        /// inspected here, so reading it as a name or as an id happens outside this client.
        /// </summary>
        public string[] GetO365GroupTransitiveMemberIds(OrganizationO365Settings orgSettings, string groupDisplayNameOrId)
        {
            ApiResponse<string[]> r = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync<ApiResponse<string[]>>(() => this.SendPostRequestAsync<string[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetO365GroupTransitiveMemberIds"), (object)new { orgSettings = orgSettings, groupDisplayNameOrId = groupDisplayNameOrId }, true, default(System.Threading.CancellationToken)));
            if (!r.IsSuccess)
            {
                throw r.GetException();
            }
            return r.Data;
        }

        /// <summary>
        /// Async form of GetO365GroupTransitiveMemberIds, posting the same two-property body to the
        /// same path.
        /// </summary>
        public async Task<string[]> GetO365GroupTransitiveMemberIdsAsync(OrganizationO365Settings orgSettings, string groupDisplayNameOrId)
        {
            ApiResponse<string[]> r = await this.SendPostRequestAsync<string[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetO365GroupTransitiveMemberIds"), (object)new { orgSettings = orgSettings, groupDisplayNameOrId = groupDisplayNameOrId }, true, default(System.Threading.CancellationToken));
            if (!r.IsSuccess)
            {
                throw r.GetException();
            }
            return r.Data;
        }

        /// <summary>
        /// Posts the bare settings body to its own path and waits through RunSync for the group
        /// array.
        /// </summary>
        public OrganizationSecurityGroup[] GetO365DistributionListGroups(OrganizationO365Settings orgSettings)
        {
            // As in the other blocking methods, the wait happens inside RunSync and a failed
            // response is thrown just below instead of being returned.
            ApiResponse<OrganizationSecurityGroup[]> r = TalleRex.Base.BaseProxy.Helpers.AsyncHelpers.RunSync<ApiResponse<OrganizationSecurityGroup[]>>(() => this.SendPostRequestAsync<OrganizationSecurityGroup[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetO365DistributionListGroups"), (object)orgSettings, true, default(System.Threading.CancellationToken)));
            if (!r.IsSuccess)
            {
                throw r.GetException();
            }
            return r.Data;
        }
    }
}
