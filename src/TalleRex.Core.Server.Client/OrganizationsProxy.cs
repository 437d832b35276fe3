/*
 * Forwards each directory and hosting operation to a remote service, one route per operation under
 * the "Organizations/" prefix, and turns the reply into an ordinary return value or an exception.
 * Every operation comes as a pair: a blocking method that hands the call to AsyncHelpers.RunSync,
 * and an async method that awaits the same call. Both build the route with EnviromentHelper.GetUri
 * and send the arguments through the inherited SendPostRequestAsync. The body is either a single
 * argument on its own or an anonymous object of the arguments. The class keeps no fields and no
 * call here depends on an earlier one, so any method can be called on its own.
 */
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.FTP;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.HostedSolution.ACL;
using TalleRex.Providers.Base.HostedSolution.Import;
using TalleRex.Providers.Base.OS;
using TalleRex.Providers.Base.RemoteDesktopServices;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.Web;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TalleRex.Core.Server.Client
{
    /// <summary>
    /// Every request goes through SendPostRequestAsync, which comes from ServiceProxy. The class
    /// adds no state of its own, so whatever a call needs beyond its arguments is held by the base
    /// class.
    /// </summary>
    public class OrganizationsProxy : ServiceProxy
    {
        /// <summary>
        /// The id is sent as the whole request body, not wrapped in an object. This method and the
        /// other one-argument methods that send a bare value give the server a different body shape
        /// from the multi-argument methods.
        /// </summary>
        public bool OrganizationExists(string organizationId)
        {
            // The send is written inside a lambda, so it does not run when this line is reached.
            // AsyncHelpers.RunSync is the one that invokes it, and the method returns only once
            // the value it yields has been assigned.
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Organizations/OrganizationExists"), organizationId));

            // On failure the exception from GetException is thrown and Data is never read. A false
            // return can therefore only come from a successful reply, never from a failed call.
            if (!__result.IsSuccess)
                throw __result.GetException();

            // Data is returned unchanged, with no null or range check in this class.
            return __result.Data;
        }
        
        /// <summary>
        /// Uses the same route and body as OrganizationExists. The throw happens after the await,
        /// so a failed call faults the returned Task and surfaces when the caller awaits it.
        /// </summary>
        public async Task<bool> OrganizationExistsAsync(string organizationId)
        {
            // SendPostRequestAsync is awaited directly here rather than through
            // AsyncHelpers.RunSync, so the calling thread is free while the request runs.
            var __result = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Organizations/OrganizationExists"), organizationId);

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Sends the bare organizationId and returns the Organization object taken from Data. A
        /// null Data reaches the caller as null, because nothing here checks it.
        /// </summary>
        public Organization CreateOrganization(string organizationId)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<Organization, object>(EnviromentHelper.GetUri("Organizations/CreateOrganization"), organizationId));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of CreateOrganization, with the same route and the same bare-string body.
        /// </summary>
        public async Task<Organization> CreateOrganizationAsync(string organizationId)
        {
            var __result = await SendPostRequestAsync<Organization, object>(EnviromentHelper.GetUri("Organizations/CreateOrganization"), organizationId);

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Unlike the other void methods, this one calls the overload with a single string type
        /// argument and passes the id as the body. Only the success flag is read, and nothing comes
        /// back to the caller.
        /// </summary>
        public void DeleteOrganization(string organizationId)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<string>(EnviromentHelper.GetUri("Organizations/DeleteOrganization"), organizationId));

            // A void method can only report a failure by throwing. If this check were removed, a
            // failed delete would look like a successful one.
            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of DeleteOrganization. It awaits the same single-type-argument overload and
        /// reads no data.
        /// </summary>
        public async Task DeleteOrganizationAsync(string organizationId)
        {
            var __result = await SendPostRequestAsync<string>(EnviromentHelper.GetUri("Organizations/DeleteOrganization"), organizationId);

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// The two arguments are packed into an anonymous object whose member names are taken from
        /// the parameter names. For example, organizationId "org1" and propertyName "mail" give {
        /// organizationId = "org1", propertyName = "mail" }. Renaming a parameter therefore renames
        /// the member that is sent.
        /// </summary>
        public string[] GetPropertyValuesForAllUsersInOrganization(string organizationId, string propertyName)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("Organizations/GetPropertyValuesForAllUsersInOrganization"), new { organizationId, propertyName }));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of GetPropertyValuesForAllUsersInOrganization. Its anonymous object has the
        /// same two members, so the two bodies match only while both parameter lists keep the same
        /// names.
        /// </summary>
        public async Task<string[]> GetPropertyValuesForAllUsersInOrganizationAsync(string organizationId, string propertyName)
        {
            var __result = await SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("Organizations/GetPropertyValuesForAllUsersInOrganization"), new { organizationId, propertyName });

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Sends three members: organizationId, jobTitle and department. The string array from Data
        /// is returned as received; it is not copied or filtered here.
        /// </summary>
        public string[] GetUsersForJobTitleAndDepartment(string organizationId, string jobTitle, string department)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("Organizations/GetUsersForJobTitleAndDepartment"), new { organizationId, jobTitle, department }));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of GetUsersForJobTitleAndDepartment, with the same three-member body.
        /// </summary>
        public async Task<string[]> GetUsersForJobTitleAndDepartmentAsync(string organizationId, string jobTitle, string department)
        {
            var __result = await SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("Organizations/GetUsersForJobTitleAndDepartment"), new { organizationId, jobTitle, department });

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Sends six members, among them password and the enabled flag, and returns the int from
        /// Data. That int comes straight from the reply; this code does not interpret it.
        /// </summary>
        public int CreateUser(string organizationId, string loginName, string displayName, string upn, string password, bool enabled)
        {
            // The bool enabled travels as a member of the same anonymous object as the strings.
            // All six values go in one request body.
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<int, object>(EnviromentHelper.GetUri("Organizations/CreateUser"), new { organizationId, loginName, displayName, upn, password, enabled }));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of CreateUser. Its parameter list and anonymous object must stay identical to
        /// the sync version, or the two calls will send different bodies.
        /// </summary>
        public async Task<int> CreateUserAsync(string organizationId, string loginName, string displayName, string upn, string password, bool enabled)
        {
            var __result = await SendPostRequestAsync<int, object>(EnviromentHelper.GetUri("Organizations/CreateUser"), new { organizationId, loginName, displayName, upn, password, enabled });

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Uses the non-generic SendPostRequestAsync overload because no data is expected back. The
        /// alternativeEmails array goes inside the object as it is, so passing a null array leaves
        /// that member null.
        /// </summary>
        public void AddProxyAddresses(string organizationId, string accountName, string primaryEmail, string[] alternativeEmails)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/AddProxyAddresses"), new { organizationId, accountName, primaryEmail, alternativeEmails }));

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of AddProxyAddresses, with the same four-member body.
        /// </summary>
        public async Task AddProxyAddressesAsync(string organizationId, string accountName, string primaryEmail, string[] alternativeEmails)
        {
            var __result = await SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/AddProxyAddresses"), new { organizationId, accountName, primaryEmail, alternativeEmails });

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// The parameters here run loginName first, then organizationId, the reverse of CreateUser.
        /// Both are strings, so swapping the arguments at a call site still compiles but sends each
        /// value under the other's name.
        /// </summary>
        public void EnableUser(string loginName, string organizationId)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/EnableUser"), new { loginName, organizationId }));

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of EnableUser. It keeps the loginName-first order and the same member names.
        /// </summary>
        public async Task EnableUserAsync(string loginName, string organizationId)
        {
            var __result = await SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/EnableUser"), new { loginName, organizationId });

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Has the same two-member body as EnableUser and differs only in the route. Sending a
        /// request to the wrong one of these routes would flip the account's intended state.
        /// </summary>
        public void DisableUser(string loginName, string organizationId)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/DisableUser"), new { loginName, organizationId }));

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of DisableUser. A failed call faults the returned Task instead of returning
        /// normally.
        /// </summary>
        public async Task DisableUserAsync(string loginName, string organizationId)
        {
            var __result = await SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/DisableUser"), new { loginName, organizationId });

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Sends loginName and organizationId to the delete route. The server's result is only
        /// checked for success, and nothing is returned.
        /// </summary>
        public void DeleteUser(string loginName, string organizationId)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/DeleteUser"), new { loginName, organizationId }));

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of DeleteUser, with the same body and the same failure handling.
        /// </summary>
        public async Task DeleteUserAsync(string loginName, string organizationId)
        {
            var __result = await SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/DeleteUser"), new { loginName, organizationId });

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Returns the server's bool. Because failures throw before Data is read, false here always
        /// means a successful reply that said no.
        /// </summary>
        public bool IsUserAdminProtected(string loginName, string organizationId)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Organizations/IsUserAdminProtected"), new { loginName, organizationId }));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of IsUserAdminProtected, with the same two-member body.
        /// </summary>
        public async Task<bool> IsUserAdminProtectedAsync(string loginName, string organizationId)
        {
            var __result = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Organizations/IsUserAdminProtected"), new { loginName, organizationId });

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Returns one OrganizationUser taken from Data. The body lists loginName before
        /// organizationId, which matches this method's parameter order.
        /// </summary>
        public OrganizationUser GetUserGeneralSettings(string loginName, string organizationId)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<OrganizationUser, object>(EnviromentHelper.GetUri("Organizations/GetUserGeneralSettings"), new { loginName, organizationId }));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of GetUserGeneralSettings.
        /// </summary>
        public async Task<OrganizationUser> GetUserGeneralSettingsAsync(string loginName, string organizationId)
        {
            var __result = await SendPostRequestAsync<OrganizationUser, object>(EnviromentHelper.GetUri("Organizations/GetUserGeneralSettings"), new { loginName, organizationId });

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Sends an array of account names and returns a dictionary keyed by string whose values
        /// are bool?. A value can therefore be null as well as true or false, and callers must
        /// handle all three.
        /// </summary>
        public IDictionary<string, bool?> GetUserDisableStatuses(string organizationId, string[] accountNames)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<IDictionary<string, bool?>, object>(EnviromentHelper.GetUri("Organizations/GetUserDisableStatuses"), new { organizationId, accountNames }));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of GetUserDisableStatuses. The dictionary is returned exactly as Data holds
        /// it.
        /// </summary>
        public async Task<IDictionary<string, bool?>> GetUserDisableStatusesAsync(string organizationId, string[] accountNames)
        {
            var __result = await SendPostRequestAsync<IDictionary<string, bool?>, object>(EnviromentHelper.GetUri("Organizations/GetUserDisableStatuses"), new { organizationId, accountNames });

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// This method takes accountName rather than loginName, and it comes first. The photo comes
        /// back as a raw byte array with no size or format check.
        /// </summary>
        public byte[] GetUserThumbnailPhoto(string accountName, string organizationId)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<byte[], object>(EnviromentHelper.GetUri("Organizations/GetUserThumbnailPhoto"), new { accountName, organizationId }));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of GetUserThumbnailPhoto.
        /// </summary>
        public async Task<byte[]> GetUserThumbnailPhotoAsync(string accountName, string organizationId)
        {
            var __result = await SendPostRequestAsync<byte[], object>(EnviromentHelper.GetUri("Organizations/GetUserThumbnailPhoto"), new { accountName, organizationId });

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// The array of login names comes before organizationId, the reverse of the org-first order
        /// used by GetUserDisableStatuses. The result array is returned as is.
        /// </summary>
        public OrganizationUser[] GetUsersGeneralSettings(string[] loginNames, string organizationId)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<OrganizationUser[], object>(EnviromentHelper.GetUri("Organizations/GetUsersGeneralSettings"), new { loginNames, organizationId }));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of GetUsersGeneralSettings.
        /// </summary>
        public async Task<OrganizationUser[]> GetUsersGeneralSettingsAsync(string[] loginNames, string organizationId)
        {
            var __result = await SendPostRequestAsync<OrganizationUser[], object>(EnviromentHelper.GetUri("Organizations/GetUsersGeneralSettings"), new { loginNames, organizationId });

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// The path array itself is the request body, with no wrapping object. The server therefore
        /// receives a bare list rather than a member named usersAdPaths.
        /// </summary>
        public OrganizationUser[] GetUsersGeneralSettingsByPath(string[] usersAdPaths)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<OrganizationUser[], object>(EnviromentHelper.GetUri("Organizations/GetUsersGeneralSettingsByPath"), usersAdPaths));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of GetUsersGeneralSettingsByPath, sending the same bare array.
        /// </summary>
        public async Task<OrganizationUser[]> GetUsersGeneralSettingsByPathAsync(string[] usersAdPaths)
        {
            var __result = await SendPostRequestAsync<OrganizationUser[], object>(EnviromentHelper.GetUri("Organizations/GetUsersGeneralSettingsByPath"), usersAdPaths);

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Sends organizationId and groupName and returns the int from Data without reading any
        /// meaning into it.
        /// </summary>
        public int CreateSecurityGroup(string organizationId, string groupName)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<int, object>(EnviromentHelper.GetUri("Organizations/CreateSecurityGroup"), new { organizationId, groupName }));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of CreateSecurityGroup.
        /// </summary>
        public async Task<int> CreateSecurityGroupAsync(string organizationId, string groupName)
        {
            var __result = await SendPostRequestAsync<int, object>(EnviromentHelper.GetUri("Organizations/CreateSecurityGroup"), new { organizationId, groupName });

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// The notesOnly flag is forwarded unchanged next to the two names. Any narrowing it causes
        /// happens on the server.
        /// </summary>
        public OrganizationSecurityGroup GetSecurityGroupGeneralSettings(string groupName, string organizationId, bool notesOnly)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<OrganizationSecurityGroup, object>(EnviromentHelper.GetUri("Organizations/GetSecurityGroupGeneralSettings"), new { groupName, organizationId, notesOnly }));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of GetSecurityGroupGeneralSettings, with the same three-member body.
        /// </summary>
        public async Task<OrganizationSecurityGroup> GetSecurityGroupGeneralSettingsAsync(string groupName, string organizationId, bool notesOnly)
        {
            var __result = await SendPostRequestAsync<OrganizationSecurityGroup, object>(EnviromentHelper.GetUri("Organizations/GetSecurityGroupGeneralSettings"), new { groupName, organizationId, notesOnly });

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Takes a distinguished name, orgDistinguishedName, instead of an organization id. Callers
        /// must pass that form or the member will carry the wrong kind of value.
        /// </summary>
        public string[] GetSecurityGroupsByMember(string accountName, string orgDistinguishedName)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("Organizations/GetSecurityGroupsByMember"), new { accountName, orgDistinguishedName }));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of GetSecurityGroupsByMember.
        /// </summary>
        public async Task<string[]> GetSecurityGroupsByMemberAsync(string accountName, string orgDistinguishedName)
        {
            var __result = await SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("Organizations/GetSecurityGroupsByMember"), new { accountName, orgDistinguishedName });

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// The login, the password and the distinguished name go out together in one body. Because
        /// a failed request throws, callers can tell a credential check that answered false apart
        /// from a call that did not complete.
        /// </summary>
        public bool ValidateCredentials(string login, string password, string orgDistinguishedName)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Organizations/ValidateCredentials"), new { login, password, orgDistinguishedName }));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of ValidateCredentials. Failures surface when the returned Task is awaited.
        /// </summary>
        public async Task<bool> ValidateCredentialsAsync(string login, string password, string orgDistinguishedName)
        {
            var __result = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Organizations/ValidateCredentials"), new { login, password, orgDistinguishedName });

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Puts groupName before organizationId, the reverse of CreateSecurityGroup. Since both are
        /// strings, getting the order wrong is not caught at compile time.
        /// </summary>
        public void DeleteSecurityGroup(string groupName, string organizationId)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/DeleteSecurityGroup"), new { groupName, organizationId }));

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of DeleteSecurityGroup.
        /// </summary>
        public async Task DeleteSecurityGroupAsync(string groupName, string organizationId)
        {
            var __result = await SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/DeleteSecurityGroup"), new { groupName, organizationId });

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Sends the whole memberAccounts array and the notes text in a single request. The exact
        /// membership change is decided on the server.
        /// </summary>
        public void SetSecurityGroupGeneralSettings(string organizationId, string groupName, string[] memberAccounts, string notes)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/SetSecurityGroupGeneralSettings"), new { organizationId, groupName, memberAccounts, notes }));

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of SetSecurityGroupGeneralSettings, with the same four-member body.
        /// </summary>
        public async Task SetSecurityGroupGeneralSettingsAsync(string organizationId, string groupName, string[] memberAccounts, string notes)
        {
            var __result = await SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/SetSecurityGroupGeneralSettings"), new { organizationId, groupName, memberAccounts, notes });

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Adds one account to one group per call. Adding several accounts means several requests,
        /// each of which may throw on its own.
        /// </summary>
        public void AddObjectToSecurityGroup(string organizationId, string accountName, string groupName)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/AddObjectToSecurityGroup"), new { organizationId, accountName, groupName }));

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of AddObjectToSecurityGroup.
        /// </summary>
        public async Task AddObjectToSecurityGroupAsync(string organizationId, string accountName, string groupName)
        {
            var __result = await SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/AddObjectToSecurityGroup"), new { organizationId, accountName, groupName });

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Has the same three-member body as AddObjectToSecurityGroup and differs only in the
        /// route.
        /// </summary>
        public void DeleteObjectFromSecurityGroup(string organizationId, string accountName, string groupName)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/DeleteObjectFromSecurityGroup"), new { organizationId, accountName, groupName }));

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of DeleteObjectFromSecurityGroup.
        /// </summary>
        public async Task DeleteObjectFromSecurityGroupAsync(string organizationId, string accountName, string groupName)
        {
            var __result = await SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/DeleteObjectFromSecurityGroup"), new { organizationId, accountName, groupName });

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Sends twelve members, of which custom1 to custom10 are all strings and are placed by
        /// position. Passing them in the wrong order compiles cleanly and sends each value under
        /// another slot's name.
        /// </summary>
        public void UpdateUserCustomData(string organizationId, string accountName, string custom1, string custom2, string custom3, string custom4, string custom5, string custom6, string custom7, string custom8, string custom9, string custom10)
        {
            // Every custom value is included even when it is null, because the anonymous object
            // always has all twelve members.
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/UpdateUserCustomData"), new { organizationId, accountName, custom1, custom2, custom3, custom4, custom5, custom6, custom7, custom8, custom9, custom10 }));

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of UpdateUserCustomData. The ten custom slots must stay in the same order in
        /// both versions.
        /// </summary>
        public async Task UpdateUserCustomDataAsync(string organizationId, string accountName, string custom1, string custom2, string custom3, string custom4, string custom5, string custom6, string custom7, string custom8, string custom9, string custom10)
        {
            var __result = await SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/UpdateUserCustomData"), new { organizationId, accountName, custom1, custom2, custom3, custom4, custom5, custom6, custom7, custom8, custom9, custom10 });

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Sends the photo bytes inside the anonymous object, next to the organization and account.
        /// There is no size check before sending.
        /// </summary>
        public void SetUserThumbnailPhoto(string organizationId, string accountName, byte[] photo)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/SetUserThumbnailPhoto"), new { organizationId, accountName, photo }));

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of SetUserThumbnailPhoto.
        /// </summary>
        public async Task SetUserThumbnailPhotoAsync(string organizationId, string accountName, byte[] photo)
        {
            var __result = await SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/SetUserThumbnailPhoto"), new { organizationId, accountName, photo });

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Takes 33 parameters, 28 strings and 5 bools, and sends every one as a member of the
        /// body. The signature and the anonymous object must be kept in step: a parameter added
        /// only to the signature would never be sent.
        /// </summary>
        public void SetUserGeneralSettings(string organizationId, string accountName, string displayName, string password, bool hideFromAddressBook, bool disabled, bool locked, string firstName, string initials, string lastName, string address, string city, string state, string zip, string country, string jobTitle, string company, string department, string office, string managerAccountName, string businessPhone, string fax, string homePhone, string mobilePhone, string extension1, string directPhone, string extension2, string pager, string webPage, string notes, string externalEmail, bool userMustChangePassword, bool passwordNeverExpires)
        {
            // Members appear in the same order as the parameters, but their names are what
            // identify them. Reordering the object alone changes nothing, while renaming a
            // parameter changes what is sent.
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/SetUserGeneralSettings"), new { organizationId, accountName, displayName, password, hideFromAddressBook, disabled, locked, firstName, initials, lastName, address, city, state, zip, country, jobTitle, company, department, office, managerAccountName, businessPhone, fax, homePhone, mobilePhone, extension1, directPhone, extension2, pager, webPage, notes, externalEmail, userMustChangePassword, passwordNeverExpires }));

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of SetUserGeneralSettings. Its 33 parameters and its anonymous object must
        /// match the sync version exactly for both to send the same body.
        /// </summary>
        public async Task SetUserGeneralSettingsAsync(string organizationId, string accountName, string displayName, string password, bool hideFromAddressBook, bool disabled, bool locked, string firstName, string initials, string lastName, string address, string city, string state, string zip, string country, string jobTitle, string company, string department, string office, string managerAccountName, string businessPhone, string fax, string homePhone, string mobilePhone, string extension1, string directPhone, string extension2, string pager, string webPage, string notes, string externalEmail, bool userMustChangePassword, bool passwordNeverExpires)
        {
            var __result = await SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/SetUserGeneralSettings"), new { organizationId, accountName, displayName, password, hideFromAddressBook, disabled, locked, firstName, initials, lastName, address, city, state, zip, country, jobTitle, company, department, office, managerAccountName, businessPhone, fax, homePhone, mobilePhone, extension1, directPhone, extension2, pager, webPage, notes, externalEmail, userMustChangePassword, passwordNeverExpires });

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Sends a single flag for one account through its own route instead of the full settings
        /// call. This lets a caller change this one setting without supplying the other 32 values.
        /// </summary>
        public void SetUserPasswordNeverExpires(string organizationId, string accountName, bool passwordNeverExpires)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/SetUserPasswordNeverExpires"), new { organizationId, accountName, passwordNeverExpires }));

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of SetUserPasswordNeverExpires.
        /// </summary>
        public async Task SetUserPasswordNeverExpiresAsync(string organizationId, string accountName, bool passwordNeverExpires)
        {
            var __result = await SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/SetUserPasswordNeverExpires"), new { organizationId, accountName, passwordNeverExpires });

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Sends only firstName and lastName for the account, through a route separate from
        /// SetUserGeneralSettings.
        /// </summary>
        public void SetUserGeneralSettingsNameOnly(string organizationId, string accountName, string firstName, string lastName)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/SetUserGeneralSettingsNameOnly"), new { organizationId, accountName, firstName, lastName }));

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of SetUserGeneralSettingsNameOnly.
        /// </summary>
        public async Task SetUserGeneralSettingsNameOnlyAsync(string organizationId, string accountName, string firstName, string lastName)
        {
            var __result = await SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/SetUserGeneralSettingsNameOnly"), new { organizationId, accountName, firstName, lastName });

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Sends only externalEmail for the account. The other general settings are not part of
        /// this body.
        /// </summary>
        public void SetUserGeneralSettingsExternalEmailOnly(string organizationId, string accountName, string externalEmail)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/SetUserGeneralSettingsExternalEmailOnly"), new { organizationId, accountName, externalEmail }));

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of SetUserGeneralSettingsExternalEmailOnly.
        /// </summary>
        public async Task SetUserGeneralSettingsExternalEmailOnlyAsync(string organizationId, string accountName, string externalEmail)
        {
            var __result = await SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/SetUserGeneralSettingsExternalEmailOnly"), new { organizationId, accountName, externalEmail });

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Sends only the office value for the account, through its own narrow route.
        /// </summary>
        public void SetUserGeneralSettingsOfficeOnly(string organizationId, string accountName, string office)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/SetUserGeneralSettingsOfficeOnly"), new { organizationId, accountName, office }));

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of SetUserGeneralSettingsOfficeOnly.
        /// </summary>
        public async Task SetUserGeneralSettingsOfficeOnlyAsync(string organizationId, string accountName, string office)
        {
            var __result = await SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/SetUserGeneralSettingsOfficeOnly"), new { organizationId, accountName, office });

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Sends 19 members, ending with the isTestMode flag, and returns a ResultObject taken from
        /// Data. Only the transport result is checked here, so the returned ResultObject reaches
        /// the caller unexamined and must be checked there.
        /// </summary>
        public ResultObject SetUserAzureAttributesSettings(string organizationId, string accountName, string displayName, string firstName, string lastName, string address, string city, string state, string zip, string country, string jobTitle, string department, string office, string managerAccountName, string businessPhone, string extension, string fax, string mobilePhone, bool isTestMode)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<ResultObject, object>(EnviromentHelper.GetUri("Organizations/SetUserAzureAttributesSettings"), new { organizationId, accountName, displayName, firstName, lastName, address, city, state, zip, country, jobTitle, department, office, managerAccountName, businessPhone, extension, fax, mobilePhone, isTestMode }));

            if (!__result.IsSuccess)
                throw __result.GetException();

            // A successful call can still return a ResultObject that reports a problem, since that
            // object's content is never read in this class.
            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of SetUserAzureAttributesSettings, with the same 19 members and the same
        /// two-level result.
        /// </summary>
        public async Task<ResultObject> SetUserAzureAttributesSettingsAsync(string organizationId, string accountName, string displayName, string firstName, string lastName, string address, string city, string state, string zip, string country, string jobTitle, string department, string office, string managerAccountName, string businessPhone, string extension, string fax, string mobilePhone, bool isTestMode)
        {
            var __result = await SendPostRequestAsync<ResultObject, object>(EnviromentHelper.GetUri("Organizations/SetUserAzureAttributesSettings"), new { organizationId, accountName, displayName, firstName, lastName, address, city, state, zip, country, jobTitle, department, office, managerAccountName, businessPhone, extension, fax, mobilePhone, isTestMode });

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// The new password is one member of the body, alongside organizationId and accountName.
        /// </summary>
        public void SetUserPassword(string organizationId, string accountName, string password)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/SetUserPassword"), new { organizationId, accountName, password }));

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of SetUserPassword.
        /// </summary>
        public async Task SetUserPasswordAsync(string organizationId, string accountName, string password)
        {
            var __result = await SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/SetUserPassword"), new { organizationId, accountName, password });

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Sends userPrincipalName for one account. The request body is all strings, so argument
        /// order must match the signature.
        /// </summary>
        public void SetUserPrincipalName(string organizationId, string accountName, string userPrincipalName)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/SetUserPrincipalName"), new { organizationId, accountName, userPrincipalName }));

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of SetUserPrincipalName.
        /// </summary>
        public async Task SetUserPrincipalNameAsync(string organizationId, string accountName, string userPrincipalName)
        {
            var __result = await SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/SetUserPrincipalName"), new { organizationId, accountName, userPrincipalName });

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Sends one managerAccountName together with a whole array of accountNames in a single
        /// request. A failure therefore throws once for the whole batch, not once per account.
        /// </summary>
        public void SetUsersManager(string organizationId, string[] accountNames, string managerAccountName)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/SetUsersManager"), new { organizationId, accountNames, managerAccountName }));

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of SetUsersManager.
        /// </summary>
        public async Task SetUsersManagerAsync(string organizationId, string[] accountNames, string managerAccountName)
        {
            var __result = await SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/SetUsersManager"), new { organizationId, accountNames, managerAccountName });

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Takes the organization's distinguished name, not its id, together with the domain
        /// string.
        /// </summary>
        public void DeleteOrganizationDomain(string organizationDistinguishedName, string domain)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/DeleteOrganizationDomain"), new { organizationDistinguishedName, domain }));

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of DeleteOrganizationDomain.
        /// </summary>
        public async Task DeleteOrganizationDomainAsync(string organizationDistinguishedName, string domain)
        {
            var __result = await SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/DeleteOrganizationDomain"), new { organizationDistinguishedName, domain });

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Has the same two-member body as DeleteOrganizationDomain and differs only in the route.
        /// </summary>
        public void CreateOrganizationDomain(string organizationDistinguishedName, string domain)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/CreateOrganizationDomain"), new { organizationDistinguishedName, domain }));

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of CreateOrganizationDomain.
        /// </summary>
        public async Task CreateOrganizationDomainAsync(string organizationDistinguishedName, string domain)
        {
            var __result = await SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/CreateOrganizationDomain"), new { organizationDistinguishedName, domain });

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Has no parameters, so the body is an empty anonymous object. The PasswordPolicyResult is
        /// returned straight from Data.
        /// </summary>
        public PasswordPolicyResult GetPasswordPolicy()
        {
            // Passing new {} rather than null still sends an object with no members.
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<PasswordPolicyResult, object>(EnviromentHelper.GetUri("Organizations/GetPasswordPolicy"), new {}));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of GetPasswordPolicy, with the same empty body.
        /// </summary>
        public async Task<PasswordPolicyResult> GetPasswordPolicyAsync()
        {
            var __result = await SendPostRequestAsync<PasswordPolicyResult, object>(EnviromentHelper.GetUri("Organizations/GetPasswordPolicy"), new {});

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Turns a principal name into an account name string, working within the given
        /// organization. A null Data is returned as null.
        /// </summary>
        public string GetSamAccountNameByUserPrincipalName(string organizationId, string userPrincipalName)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("Organizations/GetSamAccountNameByUserPrincipalName"), new { organizationId, userPrincipalName }));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of GetSamAccountNameByUserPrincipalName.
        /// </summary>
        public async Task<string> GetSamAccountNameByUserPrincipalNameAsync(string organizationId, string userPrincipalName)
        {
            var __result = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("Organizations/GetSamAccountNameByUserPrincipalName"), new { organizationId, userPrincipalName });

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// The account name is sent as the bare body, not wrapped in an object, and no organization
        /// is given.
        /// </summary>
        public bool DoesSamAccountNameExist(string accountName)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Organizations/DoesSamAccountNameExist"), accountName));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of DoesSamAccountNameExist, sending the same bare string.
        /// </summary>
        public async Task<bool> DoesSamAccountNameExistAsync(string accountName)
        {
            var __result = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Organizations/DoesSamAccountNameExist"), accountName);

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Sends knownObject along with accountName, so this check is told about an existing object
        /// in addition to the name. What the server does with it is decided there.
        /// </summary>
        public bool DoesSamAccountNameExistNotKnown(string accountName, string knownObject)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Organizations/DoesSamAccountNameExistNotKnown"), new { accountName, knownObject }));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of DoesSamAccountNameExistNotKnown.
        /// </summary>
        public async Task<bool> DoesSamAccountNameExistNotKnownAsync(string accountName, string knownObject)
        {
            var __result = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Organizations/DoesSamAccountNameExistNotKnown"), new { accountName, knownObject });

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Narrows the same existence check by passing the organization's distinguished name.
        /// </summary>
        public bool DoesSamAccountNameExistInOrg(string accountName, string orgDistinguishedName)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Organizations/DoesSamAccountNameExistInOrg"), new { accountName, orgDistinguishedName }));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of DoesSamAccountNameExistInOrg.
        /// </summary>
        public async Task<bool> DoesSamAccountNameExistInOrgAsync(string accountName, string orgDistinguishedName)
        {
            var __result = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Organizations/DoesSamAccountNameExistInOrg"), new { accountName, orgDistinguishedName });

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Sends the bare organizationId and returns the MappedDrive array as received.
        /// </summary>
        public MappedDrive[] GetDriveMaps(string organizationId)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<MappedDrive[], object>(EnviromentHelper.GetUri("Organizations/GetDriveMaps"), organizationId));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of GetDriveMaps.
        /// </summary>
        public async Task<MappedDrive[]> GetDriveMapsAsync(string organizationId)
        {
            var __result = await SendPostRequestAsync<MappedDrive[], object>(EnviromentHelper.GetUri("Organizations/GetDriveMaps"), organizationId);

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Sends drive, labelAs and path for the organization and returns the int from Data.
        /// </summary>
        public int CreateMappedDrive(string organizationId, string drive, string labelAs, string path)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<int, object>(EnviromentHelper.GetUri("Organizations/CreateMappedDrive"), new { organizationId, drive, labelAs, path }));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of CreateMappedDrive.
        /// </summary>
        public async Task<int> CreateMappedDriveAsync(string organizationId, string drive, string labelAs, string path)
        {
            var __result = await SendPostRequestAsync<int, object>(EnviromentHelper.GetUri("Organizations/CreateMappedDrive"), new { organizationId, drive, labelAs, path });

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Identifies the mapping by its drive value. DeleteMappedDriveByPath identifies it by its
        /// path instead.
        /// </summary>
        public void DeleteMappedDrive(string organizationId, string drive)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/DeleteMappedDrive"), new { organizationId, drive }));

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of DeleteMappedDrive.
        /// </summary>
        public async Task DeleteMappedDriveAsync(string organizationId, string drive)
        {
            var __result = await SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/DeleteMappedDrive"), new { organizationId, drive });

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Identifies the mapping by path rather than by drive, sending organizationId and path.
        /// </summary>
        public void DeleteMappedDriveByPath(string organizationId, string path)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/DeleteMappedDriveByPath"), new { organizationId, path }));

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of DeleteMappedDriveByPath.
        /// </summary>
        public async Task DeleteMappedDriveByPathAsync(string organizationId, string path)
        {
            var __result = await SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/DeleteMappedDriveByPath"), new { organizationId, path });

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Uses the non-generic overload with the bare organizationId as the body, because no data
        /// is read back.
        /// </summary>
        public void DeleteMappedDrivesGPO(string organizationId)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/DeleteMappedDrivesGPO"), organizationId));

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of DeleteMappedDrivesGPO.
        /// </summary>
        public async Task DeleteMappedDrivesGPOAsync(string organizationId)
        {
            var __result = await SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/DeleteMappedDrivesGPO"), organizationId);

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Sends whole ExchangeAccount objects, not just names, inside the body together with
        /// folderName. Everything in each object is serialized along with it.
        /// </summary>
        public void SetDriveMapsTargetingFilter(string organizationId, ExchangeAccount[] accounts, string folderName)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/SetDriveMapsTargetingFilter"), new { organizationId, accounts, folderName }));

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of SetDriveMapsTargetingFilter.
        /// </summary>
        public async Task SetDriveMapsTargetingFilterAsync(string organizationId, ExchangeAccount[] accounts, string folderName)
        {
            var __result = await SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/SetDriveMapsTargetingFilter"), new { organizationId, accounts, folderName });

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Sends both oldFolder and newFolder. Swapping them compiles cleanly and would send the
        /// change the other way round.
        /// </summary>
        public void ChangeDriveMapFolderPath(string organizationId, string oldFolder, string newFolder)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/ChangeDriveMapFolderPath"), new { organizationId, oldFolder, newFolder }));

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of ChangeDriveMapFolderPath.
        /// </summary>
        public async Task ChangeDriveMapFolderPathAsync(string organizationId, string oldFolder, string newFolder)
        {
            var __result = await SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/ChangeDriveMapFolderPath"), new { organizationId, oldFolder, newFolder });

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Forwards defaultMaxDays unchanged as an int next to organizationId. How it is applied is
        /// decided on the server.
        /// </summary>
        public OrganizationUser[] GetOrganizationUsersWithExpiredPassword(string organizationId, int defaultMaxDays)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<OrganizationUser[], object>(EnviromentHelper.GetUri("Organizations/GetOrganizationUsersWithExpiredPassword"), new { organizationId, defaultMaxDays }));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of GetOrganizationUsersWithExpiredPassword.
        /// </summary>
        public async Task<OrganizationUser[]> GetOrganizationUsersWithExpiredPasswordAsync(string organizationId, int defaultMaxDays)
        {
            var __result = await SendPostRequestAsync<OrganizationUser[], object>(EnviromentHelper.GetUri("Organizations/GetOrganizationUsersWithExpiredPassword"), new { organizationId, defaultMaxDays });

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// The UserWithOrganizationId array is the bare body, so one request can cover users from
        /// several organizations.
        /// </summary>
        public OrganizationUser[] GetOrganizationUsersPasswordNeverExpires(UserWithOrganizationId[] loginNamesByOrganizations)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<OrganizationUser[], object>(EnviromentHelper.GetUri("Organizations/GetOrganizationUsersPasswordNeverExpires"), loginNamesByOrganizations));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of GetOrganizationUsersPasswordNeverExpires.
        /// </summary>
        public async Task<OrganizationUser[]> GetOrganizationUsersPasswordNeverExpiresAsync(UserWithOrganizationId[] loginNamesByOrganizations)
        {
            var __result = await SendPostRequestAsync<OrganizationUser[], object>(EnviromentHelper.GetUri("Organizations/GetOrganizationUsersPasswordNeverExpires"), loginNamesByOrganizations);

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Sends the bare organizationId and returns plain account-name strings rather than
        /// OrganizationUser objects.
        /// </summary>
        public string[] GetOrganizationPasswordNeverExpiresAccounts(string organizationId)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("Organizations/GetOrganizationPasswordNeverExpiresAccounts"), organizationId));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of GetOrganizationPasswordNeverExpiresAccounts.
        /// </summary>
        public async Task<string[]> GetOrganizationPasswordNeverExpiresAccountsAsync(string organizationId)
        {
            var __result = await SendPostRequestAsync<string[], object>(EnviromentHelper.GetUri("Organizations/GetOrganizationPasswordNeverExpiresAccounts"), organizationId);

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Sends the whole OrganizationPasswordSettings object together with organizationId. Only
        /// success is checked, and nothing is returned.
        /// </summary>
        public void ApplyPasswordSettings(string organizationId, OrganizationPasswordSettings passwordSettings)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/ApplyPasswordSettings"), new { organizationId, passwordSettings }));

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of ApplyPasswordSettings.
        /// </summary>
        public async Task ApplyPasswordSettingsAsync(string organizationId, OrganizationPasswordSettings passwordSettings)
        {
            var __result = await SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/ApplyPasswordSettings"), new { organizationId, passwordSettings });

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// userSamAccountName defaults to null. When a caller omits it, the anonymous object still
        /// has that member, with a null value.
        /// </summary>
        public bool CheckPhoneNumberIsInUse(string phoneNumber, string userSamAccountName = null)
        {
            // phoneNumber and userSamAccountName are the only members of the body; no organization
            // is sent.
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Organizations/CheckPhoneNumberIsInUse"), new { phoneNumber, userSamAccountName }));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of CheckPhoneNumberIsInUse, with the same null default for
        /// userSamAccountName.
        /// </summary>
        public async Task<bool> CheckPhoneNumberIsInUseAsync(string phoneNumber, string userSamAccountName = null)
        {
            var __result = await SendPostRequestAsync<bool, object>(EnviromentHelper.GetUri("Organizations/CheckPhoneNumberIsInUse"), new { phoneNumber, userSamAccountName });

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Returns a single OrganizationUser, just as GetUserGeneralSettings does, but through a
        /// different route. The two may fill the object differently.
        /// </summary>
        public OrganizationUser GetOrganizationUserWithExtraData(string loginName, string organizationId)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<OrganizationUser, object>(EnviromentHelper.GetUri("Organizations/GetOrganizationUserWithExtraData"), new { loginName, organizationId }));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of GetOrganizationUserWithExtraData.
        /// </summary>
        public async Task<OrganizationUser> GetOrganizationUserWithExtraDataAsync(string loginName, string organizationId)
        {
            var __result = await SendPostRequestAsync<OrganizationUser, object>(EnviromentHelper.GetUri("Organizations/GetOrganizationUserWithExtraData"), new { loginName, organizationId });

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Sends the bare distinguished name and returns an OrganizationUserWhenChanged array.
        /// </summary>
        public OrganizationUserWhenChanged[] GetOrganizationUsersWhenChanged(string orgDistinguishedName)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<OrganizationUserWhenChanged[], object>(EnviromentHelper.GetUri("Organizations/GetOrganizationUsersWhenChanged"), orgDistinguishedName));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of GetOrganizationUsersWhenChanged.
        /// </summary>
        public async Task<OrganizationUserWhenChanged[]> GetOrganizationUsersWhenChangedAsync(string orgDistinguishedName)
        {
            var __result = await SendPostRequestAsync<OrganizationUserWhenChanged[], object>(EnviromentHelper.GetUri("Organizations/GetOrganizationUsersWhenChanged"), orgDistinguishedName);

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Sends the UserWithOrganizationId array as the bare body, the same input shape that
        /// GetOrganizationUsersPasswordNeverExpires takes.
        /// </summary>
        public OrganizationUser[] GetOrganizationUsersWithExtraData(UserWithOrganizationId[] loginNamesByOrganizations)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<OrganizationUser[], object>(EnviromentHelper.GetUri("Organizations/GetOrganizationUsersWithExtraData"), loginNamesByOrganizations));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of GetOrganizationUsersWithExtraData.
        /// </summary>
        public async Task<OrganizationUser[]> GetOrganizationUsersWithExtraDataAsync(UserWithOrganizationId[] loginNamesByOrganizations)
        {
            var __result = await SendPostRequestAsync<OrganizationUser[], object>(EnviromentHelper.GetUri("Organizations/GetOrganizationUsersWithExtraData"), loginNamesByOrganizations);

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Sends the bare organizationId and returns one UserWithLastLogonDate per entry the server
        /// gives back.
        /// </summary>
        public UserWithLastLogonDate[] GetOrganizationUserLastLogons(string organizationId)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<UserWithLastLogonDate[], object>(EnviromentHelper.GetUri("Organizations/GetOrganizationUserLastLogons"), organizationId));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of GetOrganizationUserLastLogons.
        /// </summary>
        public async Task<UserWithLastLogonDate[]> GetOrganizationUserLastLogonsAsync(string organizationId)
        {
            var __result = await SendPostRequestAsync<UserWithLastLogonDate[], object>(EnviromentHelper.GetUri("Organizations/GetOrganizationUserLastLogons"), organizationId);

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// The single-user form of GetOrganizationUserLastLogons, keyed by userPrincipalName and
        /// returning one object.
        /// </summary>
        public UserWithLastLogonDate GetOrganizationUserLastLogon(string organizationId, string userPrincipalName)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<UserWithLastLogonDate, object>(EnviromentHelper.GetUri("Organizations/GetOrganizationUserLastLogon"), new { organizationId, userPrincipalName }));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of GetOrganizationUserLastLogon.
        /// </summary>
        public async Task<UserWithLastLogonDate> GetOrganizationUserLastLogonAsync(string organizationId, string userPrincipalName)
        {
            var __result = await SendPostRequestAsync<UserWithLastLogonDate, object>(EnviromentHelper.GetUri("Organizations/GetOrganizationUserLastLogon"), new { organizationId, userPrincipalName });

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Sends the bare adPath and returns UserWithLastLogonDate items, the same element type as
        /// the last-logon methods.
        /// </summary>
        public UserWithLastLogonDate[] GetOrganizationUsersByPath(string adPath)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<UserWithLastLogonDate[], object>(EnviromentHelper.GetUri("Organizations/GetOrganizationUsersByPath"), adPath));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of GetOrganizationUsersByPath.
        /// </summary>
        public async Task<UserWithLastLogonDate[]> GetOrganizationUsersByPathAsync(string adPath)
        {
            var __result = await SendPostRequestAsync<UserWithLastLogonDate[], object>(EnviromentHelper.GetUri("Organizations/GetOrganizationUsersByPath"), adPath);

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Returns a nullable DateTimeOffset, so a successful call can still yield null. Callers
        /// must handle null as well as a date.
        /// </summary>
        public DateTimeOffset? GetUserLastLogonDate(string userName)
        {
            // The userName is the bare body, and no organization is sent with it.
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<DateTimeOffset?, object>(EnviromentHelper.GetUri("Organizations/GetUserLastLogonDate"), userName));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of GetUserLastLogonDate. The nullable result passes through unchanged.
        /// </summary>
        public async Task<DateTimeOffset?> GetUserLastLogonDateAsync(string userName)
        {
            var __result = await SendPostRequestAsync<DateTimeOffset?, object>(EnviromentHelper.GetUri("Organizations/GetUserLastLogonDate"), userName);

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Sends organizationId, locationId and the excludeNames array, and returns the import
        /// candidates as received.
        /// </summary>
        public DirectoryEntryForImport[] FindOrgEntriesForImport(string organizationId, string locationId, string[] excludeNames)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<DirectoryEntryForImport[], object>(EnviromentHelper.GetUri("Organizations/FindOrgEntriesForImport"), new { organizationId, locationId, excludeNames }));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of FindOrgEntriesForImport.
        /// </summary>
        public async Task<DirectoryEntryForImport[]> FindOrgEntriesForImportAsync(string organizationId, string locationId, string[] excludeNames)
        {
            var __result = await SendPostRequestAsync<DirectoryEntryForImport[], object>(EnviromentHelper.GetUri("Organizations/FindOrgEntriesForImport"), new { organizationId, locationId, excludeNames });

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Like FindOrgEntriesForImport but without locationId, sending only organizationId and
        /// excludeNames.
        /// </summary>
        public DirectoryEntryForImport[] FindAllEntriesForImport(string organizationId, string[] excludeNames)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<DirectoryEntryForImport[], object>(EnviromentHelper.GetUri("Organizations/FindAllEntriesForImport"), new { organizationId, excludeNames }));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of FindAllEntriesForImport.
        /// </summary>
        public async Task<DirectoryEntryForImport[]> FindAllEntriesForImportAsync(string organizationId, string[] excludeNames)
        {
            var __result = await SendPostRequestAsync<DirectoryEntryForImport[], object>(EnviromentHelper.GetUri("Organizations/FindAllEntriesForImport"), new { organizationId, excludeNames });

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Takes no arguments and sends an empty object. Unlike GetAclIssues, which returns a
        /// single AclTestResult, it returns an array.
        /// </summary>
        public AclTestResult[] GetAdAclIssues()
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<AclTestResult[], object>(EnviromentHelper.GetUri("Organizations/GetAdAclIssues"), new {}));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of GetAdAclIssues.
        /// </summary>
        public async Task<AclTestResult[]> GetAdAclIssuesAsync()
        {
            var __result = await SendPostRequestAsync<AclTestResult[], object>(EnviromentHelper.GetUri("Organizations/GetAdAclIssues"), new {});

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Sends the bare ouPath string as the body and reads back no data.
        /// </summary>
        public void FixAdAclIssue(string ouPath)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/FixAdAclIssue"), ouPath));

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of FixAdAclIssue.
        /// </summary>
        public async Task FixAdAclIssueAsync(string ouPath)
        {
            var __result = await SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/FixAdAclIssue"), ouPath);

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Sends organizationId and the rdsCollections array, and returns one AclTestResult.
        /// </summary>
        public AclTestResult GetAclIssues(string organizationId, string[] rdsCollections)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<AclTestResult, object>(EnviromentHelper.GetUri("Organizations/GetAclIssues"), new { organizationId, rdsCollections }));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of GetAclIssues.
        /// </summary>
        public async Task<AclTestResult> GetAclIssuesAsync(string organizationId, string[] rdsCollections)
        {
            var __result = await SendPostRequestAsync<AclTestResult, object>(EnviromentHelper.GetUri("Organizations/GetAclIssues"), new { organizationId, rdsCollections });

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Has the same two-member body as GetAclIssues, sent to the fix route. Only success is
        /// checked.
        /// </summary>
        public void FixAclIssues(string organizationId, string[] rdsCollections)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/FixAclIssues"), new { organizationId, rdsCollections }));

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of FixAclIssues.
        /// </summary>
        public async Task FixAclIssuesAsync(string organizationId, string[] rdsCollections)
        {
            var __result = await SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/FixAclIssues"), new { organizationId, rdsCollections });

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Sends pamIdentity and shadowGroupDistinguishedName and returns the membership object
        /// from Data.
        /// </summary>
        public UserShadowGroupMembership GetUserShadowGroupMembership(string pamIdentity, string shadowGroupDistinguishedName)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<UserShadowGroupMembership, object>(EnviromentHelper.GetUri("Organizations/GetUserShadowGroupMembership"), new { pamIdentity, shadowGroupDistinguishedName }));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of GetUserShadowGroupMembership.
        /// </summary>
        public async Task<UserShadowGroupMembership> GetUserShadowGroupMembershipAsync(string pamIdentity, string shadowGroupDistinguishedName)
        {
            var __result = await SendPostRequestAsync<UserShadowGroupMembership, object>(EnviromentHelper.GetUri("Organizations/GetUserShadowGroupMembership"), new { pamIdentity, shadowGroupDistinguishedName });

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// timeToLeave is forwarded unchanged as an int. This code neither checks its range nor
        /// sets its unit.
        /// </summary>
        public void SetPrivilegedAccessManagement(string pamIdentity, string shadowGroupDistinguishedName, int timeToLeave)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/SetPrivilegedAccessManagement"), new { pamIdentity, shadowGroupDistinguishedName, timeToLeave }));

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of SetPrivilegedAccessManagement.
        /// </summary>
        public async Task SetPrivilegedAccessManagementAsync(string pamIdentity, string shadowGroupDistinguishedName, int timeToLeave)
        {
            var __result = await SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/SetPrivilegedAccessManagement"), new { pamIdentity, shadowGroupDistinguishedName, timeToLeave });

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Has the same identity and group members as SetPrivilegedAccessManagement but no
        /// timeToLeave.
        /// </summary>
        public void RemovePrivilegedAccessManagement(string pamIdentity, string shadowGroupDistinguishedName)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/RemovePrivilegedAccessManagement"), new { pamIdentity, shadowGroupDistinguishedName }));

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of RemovePrivilegedAccessManagement.
        /// </summary>
        public async Task RemovePrivilegedAccessManagementAsync(string pamIdentity, string shadowGroupDistinguishedName)
        {
            var __result = await SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/RemovePrivilegedAccessManagement"), new { pamIdentity, shadowGroupDistinguishedName });

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Sends organizationId and locationId and returns the OrganizationLocation taken from
        /// Data.
        /// </summary>
        public OrganizationLocation CreateLocation(string organizationId, string locationId)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<OrganizationLocation, object>(EnviromentHelper.GetUri("Organizations/CreateLocation"), new { organizationId, locationId }));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of CreateLocation.
        /// </summary>
        public async Task<OrganizationLocation> CreateLocationAsync(string organizationId, string locationId)
        {
            var __result = await SendPostRequestAsync<OrganizationLocation, object>(EnviromentHelper.GetUri("Organizations/CreateLocation"), new { organizationId, locationId });

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Returns an OrganizationLocation, the same type that SetLocationSettings accepts. A
        /// fetched object can therefore be passed back in without conversion.
        /// </summary>
        public OrganizationLocation GetLocationSettings(string organizationId, string locationId)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<OrganizationLocation, object>(EnviromentHelper.GetUri("Organizations/GetLocationSettings"), new { organizationId, locationId }));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of GetLocationSettings.
        /// </summary>
        public async Task<OrganizationLocation> GetLocationSettingsAsync(string organizationId, string locationId)
        {
            var __result = await SendPostRequestAsync<OrganizationLocation, object>(EnviromentHelper.GetUri("Organizations/GetLocationSettings"), new { organizationId, locationId });

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Sends the whole OrganizationLocation object, so every value it holds is included in the
        /// body.
        /// </summary>
        public void SetLocationSettings(string organizationId, OrganizationLocation location)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/SetLocationSettings"), new { organizationId, location }));

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of SetLocationSettings.
        /// </summary>
        public async Task SetLocationSettingsAsync(string organizationId, OrganizationLocation location)
        {
            var __result = await SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/SetLocationSettings"), new { organizationId, location });

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Identifies the location by organizationId and locationId and returns nothing.
        /// </summary>
        public void DeleteLocation(string organizationId, string locationId)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/DeleteLocation"), new { organizationId, locationId }));

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of DeleteLocation.
        /// </summary>
        public async Task DeleteLocationAsync(string organizationId, string locationId)
        {
            var __result = await SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/DeleteLocation"), new { organizationId, locationId });

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Sends newName along with the target locationId. The body lists loginName first, matching
        /// the parameter order.
        /// </summary>
        public void MoveUserToLocation(string loginName, string organizationId, string locationId, string newName)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/MoveUserToLocation"), new { loginName, organizationId, locationId, newName }));

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of MoveUserToLocation.
        /// </summary>
        public async Task MoveUserToLocationAsync(string loginName, string organizationId, string locationId, string newName)
        {
            var __result = await SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/MoveUserToLocation"), new { loginName, organizationId, locationId, newName });

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Takes no organization id. It sends the WebSite object with the group name, the two OU
        /// strings and userWorkstations, and returns a string from Data.
        /// </summary>
        public string CreateUserForWebsite(WebSite site, string webGroupName, string usersOU, string groupsOU, string userWorkstations)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("Organizations/CreateUserForWebsite"), new { site, webGroupName, usersOU, groupsOU, userWorkstations }));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of CreateUserForWebsite.
        /// </summary>
        public async Task<string> CreateUserForWebsiteAsync(WebSite site, string webGroupName, string usersOU, string groupsOU, string userWorkstations)
        {
            var __result = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("Organizations/CreateUserForWebsite"), new { site, webGroupName, usersOU, groupsOU, userWorkstations });

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Has the same shape as CreateUserForWebsite but passes an FtpAccount object and returns
        /// nothing.
        /// </summary>
        public void CreateUserForFtp(FtpAccount ftpAccount, string groupName, string usersOU, string groupsOU, string userWorkstations)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/CreateUserForFtp"), new { ftpAccount, groupName, usersOU, groupsOU, userWorkstations }));

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of CreateUserForFtp.
        /// </summary>
        public async Task CreateUserForFtpAsync(FtpAccount ftpAccount, string groupName, string usersOU, string groupsOU, string userWorkstations)
        {
            var __result = await SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/CreateUserForFtp"), new { ftpAccount, groupName, usersOU, groupsOU, userWorkstations });

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Addresses the account by an OU string instead of an organization id.
        /// </summary>
        public void DeleteUserInOU(string accountName, string ou)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/DeleteUserInOU"), new { accountName, ou }));

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Async twin of DeleteUserInOU.
        /// </summary>
        public async Task DeleteUserInOUAsync(string accountName, string ou)
        {
            var __result = await SendPostRequestAsync(EnviromentHelper.GetUri("Organizations/DeleteUserInOU"), new { accountName, ou });

            if (!__result.IsSuccess)
                throw __result.GetException();
        }
        
        /// <summary>
        /// Sends the RdsFullDesktopSettings object and the servers array and returns an
        /// ExternalLog. Only transport failure throws, so anything the log reports is left to the
        /// caller.
        /// </summary>
        public ExternalLog SetGpoFullDesktopSettings(string collectionAlias, RdsFullDesktopSettings settings, string gpoName, string[] servers)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExternalLog, object>(EnviromentHelper.GetUri("Organizations/SetGpoFullDesktopSettings"), new { collectionAlias, settings, gpoName, servers }));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of SetGpoFullDesktopSettings.
        /// </summary>
        public async Task<ExternalLog> SetGpoFullDesktopSettingsAsync(string collectionAlias, RdsFullDesktopSettings settings, string gpoName, string[] servers)
        {
            var __result = await SendPostRequestAsync<ExternalLog, object>(EnviromentHelper.GetUri("Organizations/SetGpoFullDesktopSettings"), new { collectionAlias, settings, gpoName, servers });

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Has the same members as SetGpoFullDesktopSettings minus settings, and also returns an
        /// ExternalLog.
        /// </summary>
        public ExternalLog RemoveGpoFullDesktopSettings(string collectionAlias, string gpoName, string[] servers)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExternalLog, object>(EnviromentHelper.GetUri("Organizations/RemoveGpoFullDesktopSettings"), new { collectionAlias, gpoName, servers }));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of RemoveGpoFullDesktopSettings.
        /// </summary>
        public async Task<ExternalLog> RemoveGpoFullDesktopSettingsAsync(string collectionAlias, string gpoName, string[] servers)
        {
            var __result = await SendPostRequestAsync<ExternalLog, object>(EnviromentHelper.GetUri("Organizations/RemoveGpoFullDesktopSettings"), new { collectionAlias, gpoName, servers });

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// The servers array is the bare body. The returned ExternalLog is passed back without
        /// inspection.
        /// </summary>
        public ExternalLog InvokeGpUpdate(string[] servers)
        {
            var __result = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExternalLog, object>(EnviromentHelper.GetUri("Organizations/InvokeGpUpdate"), servers));

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
        /// <summary>
        /// Async twin of InvokeGpUpdate, sending the same bare array.
        /// </summary>
        public async Task<ExternalLog> InvokeGpUpdateAsync(string[] servers)
        {
            var __result = await SendPostRequestAsync<ExternalLog, object>(EnviromentHelper.GetUri("Organizations/InvokeGpUpdate"), servers);

            if (!__result.IsSuccess)
                throw __result.GetException();

            return __result.Data;
        }
        
    }
}
