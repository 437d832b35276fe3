/*
 * Manages an organization's Entra ID users through Microsoft Graph clients: enabling and disabling
 * accounts, password expiry, UPN changes, sign-in sessions and logs, devices, attributes, photos,
 * phone and office, and listing users or reconciling them with database users. Each call builds a
 * new client from the organization's settings, either with GetGraphApiClient or with
 * GetGraphApiClientUsersExt, which uses the tenant application credentials. Error handling takes
 * two forms. Methods that return a ResultObject record errors on it and then either return it or
 * rethrow through Throw. The async methods and the photo update turn Graph ODataError exceptions
 * into business error exceptions. Graph user records are mapped to ExchangeAccount by Convert or
 * to OrganizationUser by ConvertToUser.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Caching.Memory;
using TalleRex.Base.Extensions;
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Interfaces;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
    public partial class MicrosoftOnlineServices : ExchangeOnlineService
    {
        #region MIcrosoftOnlineUsers Members

        /// <summary>
        /// An empty UPN returns a failed result without calling Graph. Any other failure is logged
        /// and recorded on retVal, then rethrown through Throw, so callers get the exception and
        /// not the error result.
        /// </summary>
        public ResultObject SetO365UserEnabling(
            OrganizationO365Settings settings,
            string userPrincipalName,
            string? azureObjectId,
            bool isEnable)
        {
            Log.WriteStart("SetO365UserEnabling");
            Log.WriteInfo("userPrincipalName: {0}", userPrincipalName);
            IntResult retVal = new IntResult() { IsSuccess = true };
            if (string.IsNullOrEmpty(userPrincipalName))
            {
                // Only the message of a new NullReferenceException carrying the parameter name is
                // used as error text; nothing is thrown here.
                retVal.AddError(new NullReferenceException(nameof(userPrincipalName)).Message);
                return retVal;
            }
            try
            {
                GetGraphApiClient(settings).SetUserEnabling(userPrincipalName, azureObjectId, isEnable);
                return retVal;
            }
            catch (Exception e)
            {
                Log.WriteError(e);
                retVal.AddError("", e);
                throw Throw(e);
            }
            finally
            {
                Log.WriteEnd("SetO365UserEnabling");
            }
        }

        /// <summary>
        /// Unlike SetO365UserEnabling, Graph failures do not propagate here: the exception is
        /// logged and returned as a failed result carrying its message. Null settings also stop the
        /// call before any client is built.
        /// </summary>
        public ResultObject SetO365UserPasswordNeverExpire(
            string userPrincipalName,
            OrganizationO365Settings? o365Settings,
            bool value)
        {
            Log.WriteStart("SetO365UserPasswordNeverExpire");
            var retVal = new ResultObject { IsSuccess = true };
            if (string.IsNullOrEmpty(userPrincipalName))
            {
                retVal.AddError(new NullReferenceException(nameof(userPrincipalName)).Message);
                return retVal;
            }
            if (o365Settings == null)
            {
                retVal.AddError("Office 365 settings is not set");
                return retVal;
            }

            try
            {
                GetGraphApiClientUsersExt(o365Settings).SetUserPasswordNeverExpired(userPrincipalName, value);
                return retVal;
            }
            catch (Exception e)
            {
                Log.WriteError(e);
                retVal.AddError(e.Message, e);
                return retVal;
            }
            finally
            {
                Log.WriteEnd("SetO365UserPasswordNeverExpire");
            }
        }

        /// <summary>
        /// The tenant ID is passed in "D" format (hyphenated, no braces), along with the tenant
        /// application client ID and secret. When TenantId is null, a newly generated Guid is used
        /// in its place.
        /// </summary>
        private MicrosoftGraphApiClientUsersExt GetGraphApiClientUsersExt(OrganizationO365Settings settings)
        {
            var tenantId = settings.TenantId ?? Guid.NewGuid();
            return new MicrosoftGraphApiClientUsersExt(TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, tenantId.ToString("D"), HttpClientFactory);
        }

        /// <summary>
        /// A Graph ODataError is converted into a business error exception, whether it is thrown
        /// directly or arrives as the inner exception of another exception. Any other exception
        /// propagates unchanged. The next three async methods use the same catch pair.
        /// </summary>
        public async System.Threading.Tasks.Task RevokeSignInSessions(string userPrincipalName, OrganizationO365Settings? o365Settings)
        {
            try
            {
                await GetGraphApiClientUsersExt(o365Settings).RevokeSignInSessions(userPrincipalName);
            }
            catch (Microsoft.Graph.Models.ODataErrors.ODataError ex)
            {
                throw BusinessErrorExceptionHelper.GetBusinessErrorException(ex);
            }
            catch (Exception ex) when (ex.InnerException is Microsoft.Graph.Models.ODataErrors.ODataError datEx)
            {
                throw BusinessErrorExceptionHelper.GetBusinessErrorException(datEx);
            }
        }

        /// <summary>
        /// The optional start and end bounds are passed through to the client unchanged.
        /// </summary>
        public async System.Threading.Tasks.Task<List<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.SignInLogModel>> GetSignInLogs(string userPrincipalName, OrganizationO365Settings? o365Settings, DateTime? startDateTime, DateTime? endDateTime)
        {
            try
            {
                return await GetGraphApiClientUsersExt(o365Settings).GetSignInLogs(userPrincipalName, startDateTime, endDateTime);
            }
            catch (Microsoft.Graph.Models.ODataErrors.ODataError ex)
            {
                throw BusinessErrorExceptionHelper.GetBusinessErrorException(ex);
            }
            catch (Exception ex) when (ex.InnerException is Microsoft.Graph.Models.ODataErrors.ODataError datEx)
            {
                throw BusinessErrorExceptionHelper.GetBusinessErrorException(datEx);
            }
        }

        /// <summary>
        /// The user is identified by the single userIdentity string, and the client's answer is
        /// returned as is.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> IsUserOnPremiseSyncEnabled(OrganizationO365Settings o365Settings, string userIdentity)
        {
            try
            {
                return await GetGraphApiClientUsersExt(o365Settings).IsUserOnPremiseSyncEnabled(userIdentity);
            }
            catch (Microsoft.Graph.Models.ODataErrors.ODataError ex)
            {
                throw BusinessErrorExceptionHelper.GetBusinessErrorException(ex);
            }
            catch (Exception ex) when (ex.InnerException is Microsoft.Graph.Models.ODataErrors.ODataError datEx)
            {
                throw BusinessErrorExceptionHelper.GetBusinessErrorException(datEx);
            }
        }

        /// <summary>
        /// Disables the devices linked to the given UPN; errors are converted as in
        /// RevokeSignInSessions.
        /// </summary>
        public async System.Threading.Tasks.Task DisableUsersDevices(string userPrincipalName, OrganizationO365Settings o365Settings)
        {
            try
            {
                await GetGraphApiClientUsersExt(o365Settings).DisableUsersDevices(userPrincipalName);
            }
            catch (Microsoft.Graph.Models.ODataErrors.ODataError ex)
            {
                throw BusinessErrorExceptionHelper.GetBusinessErrorException(ex);
            }
            catch (Exception ex) when (ex.InnerException is Microsoft.Graph.Models.ODataErrors.ODataError datEx)
            {
                throw BusinessErrorExceptionHelper.GetBusinessErrorException(datEx);
            }
        }

        /// <summary>
        /// Looks the user up by Azure object ID (the UPN is passed too), then applies the setting
        /// to the UPN from the looked-up record rather than the argument. A null lookup result
        /// throws a BusinessErrorException instead of returning a failed result.
        /// </summary>
        public ResultObject SetO365UserPasswordNeverExpireUsingObjectId(
            string userPrincipalName,
            string? azureObjectId,
            OrganizationO365Settings o365Settings,
            bool value)
        {
            var o365User = GetGraphApiClient(o365Settings).GetUserByObjectId(azureObjectId, userPrincipalName, null);

            if (o365User == null)
            {
                throw new BusinessErrorException(new[] { new BusinessError { Message = "User not found in EntraID for setting password never expire" } });
            }
            // Failures inside this call come back as a failed result, not as an exception.
            return SetO365UserPasswordNeverExpire(o365User.UserPrincipalName, o365Settings, value);
        }

        /// <summary>
        /// Validation failures return a failed result. Graph failures are logged and rethrown
        /// through Throw without being added to retVal.
        /// </summary>
        public ResultObject SetO365UserPrincipalName(OrganizationUser user, string? newUserPrincipalName,
            OrganizationO365Settings? o365Settings)
        {
            Log.WriteStart("SetO365UserPrincipalName");
            var retVal = new ResultObject { IsSuccess = true };
            if (string.IsNullOrEmpty(user.UserPrincipalName))
            {
                retVal.AddError(new NullReferenceException("userPrincipalName").Message);
                return retVal;
            }
            if (string.IsNullOrEmpty(newUserPrincipalName))
            {
                retVal.AddError(new NullReferenceException(nameof(newUserPrincipalName)).Message);
                return retVal;
            }
            if (o365Settings == null)
            {
                retVal.AddError("Office 365 settings is not set");
                return retVal;
            }

            try
            {
                // Reads the account's present UPN from Graph by object ID first, so the rename is
                // applied to that value and not to the UPN held on the OrganizationUser.
                var userPrincipalName = GetGraphApiClient(o365Settings).GetUserByObjectId(user.AzureObjectId, user.UserPrincipalName, null)
                    .UserPrincipalName;
                GetGraphClientUsersExt(o365Settings).SetUserPrincipalName(userPrincipalName, newUserPrincipalName);
                return retVal;
            }
            catch (Exception e)
            {
                Log.WriteError(e);
                throw Throw(e);
            }
            finally
            {
                Log.WriteEnd("SetO365UserPrincipalName");
            }
        }

        /// <summary>
        /// Pages through all Graph users and collects those without a matching database user. It
        /// can then delete those unmatched users and set immutable IDs, and it returns the
        /// remaining users as ExchangeAccounts.
        /// </summary>
        public SynchronizeO365UsersResult SynchronizeO365Users(OrganizationO365Settings settings,
            OrganizationUser[] o365DbUsers, bool deleteUnmatchedUsers)
        {
            Log.WriteStart("SynchronizeO365Users");
            var retVal = new SynchronizeO365UsersResult { Result = new IntResult { IsSuccess = true }, UsersList = new ExchangeAccount[0] };
            var users = new List<O365User>();
            // With a null or empty database list, every Graph user counts as unmatched. If
            // deleteUnmatchedUsers is set, all of them are then deleted except UPNs ending in
            // ".onmicrosoft.com".
            if (o365DbUsers == null)
            {
                o365DbUsers = new OrganizationUser[0];
            }
            try
            {
                var iService = GetGraphApiClient(settings);
                List<O365User> usersForDelete = new();
                foreach (var lst in iService.GetUsersPaged())
                {
                    foreach (var user in lst)
                    {
                        // mark for deletion if no reference to db users
                        if (!o365DbUsers.Any(x => user.ObjectId.EqualsCI(x.AzureObjectId) || x.UserPrincipalName.EqualsCI(user.UserPrincipalName)))
                        {
                            usersForDelete.Add(user);
                        }
                        // Every Graph user enters the returned list, matched or not. Unmatched
                        // users leave it only when they are actually deleted below, so with
                        // deleteUnmatchedUsers false they are still returned.
                        users.Add(user);
                    }
                }
                if (deleteUnmatchedUsers)
                {
                    // delete users that are not matched with db users and are not '.onmicrosoft.com'
                    usersForDelete = usersForDelete.Where(x => !x.UserPrincipalName.EndsWith(".onmicrosoft.com")).ToList();
                    foreach (var iUser in usersForDelete)
                    {
                        // The same instance collected above is removed, so the returned list only
                        // holds accounts that were not deleted. Each deletion is reported as an
                        // info message.
                        users.Remove(iUser);
                        iService.DeleteUser(iUser.ObjectId, iUser.UserPrincipalName);
                        retVal.Result.InfoMessages.Add($"'{iUser.UserPrincipalName}' removed from AAD");
                    }
                }

                // SetImmutableId runs for each database user, including those with no Graph match,
                // and null is passed as its last argument.
                if (settings.SyncImmutableId)
                {
                    foreach (var user in o365DbUsers)
                    {
                        SetImmutableId(iService, user.UserPrincipalName, user.AzureObjectId, null);
                    }
                }

                retVal.UsersList = users.Select(Convert).ToArray();

                return retVal;
            }
            catch (Exception e)
            {
                Log.WriteError(e);
                retVal.Result.AddError("SynchronizeO365Users", e);
                // The error is recorded on retVal, but Throw rethrows it, so the caller never
                // receives that result.
                throw Throw(e);
            }
            finally
            {
                Log.WriteEnd("SynchronizeO365Users");
            }
        }

        /// <summary>
        /// Users for which the client returns null are dropped. The output can therefore be shorter
        /// than the input, and its positions need not line up with it. Failures are logged and
        /// rethrown with "throw;", which keeps the original stack.
        /// </summary>
        public OrganizationUser[] GetADUsersFromAADUsers(OrganizationO365Settings settings,
            OrganizationUser[] users)
        {
            try
            {
                var graphClient = GetGraphApiClient(settings);
                var retVal = new List<OrganizationUser>();
                foreach (var user in users)
                {
                    var iUser = graphClient.GetADUserFromAADUser(user.UserPrincipalName, user.AzureObjectId);
                    if (iUser != null)
                    {
                        retVal.Add(iUser);
                    }
                }

                return retVal.ToArray();
            }
            catch (Exception e)
            {
                Log.WriteError("GetADUserFromAADUser", e);
                throw;
            }
        }

        /// <summary>
        /// Pushes attributes to Entra ID unless the account is synced from on-premises AD; in that
        /// case it only logs a warning and returns. The check uses azureObjectId only, and
        /// userPrincipalName appears only in the warning text.
        /// </summary>
        public async System.Threading.Tasks.Task SyncUserAttributesFromOrgUser(OrganizationUser orgUser, OrganizationUser adUser, string? userPrincipalName, string? azureObjectId,
            string managerPrincipalName, string? managerAzureObjectId, OrganizationO365Settings settings, bool syncImmutableId)
        {
            Log.WriteStart("SyncUserAttributes");
            try
            {
                var graphClient = GetGraphApiClient(settings);
                if (await GetGraphApiClientUsersExt(settings).IsUserOnPremiseSyncEnabled(azureObjectId))
                {
                    Log.WriteWarning($"User '{userPrincipalName}' is synced from on-premises AD. Attributes will not be updated.");
                    return;
                }

                // The client receives adUser before orgUser, which is the reverse of this method's
                // parameter order.
                await graphClient.UpdateAttributes(adUser, orgUser, azureObjectId,
                    managerPrincipalName, managerAzureObjectId, syncImmutableId);
            }
            catch (Exception e)
            {
                Log.WriteError("SyncUserAttributes", e);
                // Errors are logged first and then handed to the helper, which throws them as a
                // business error exception or rethrows them.
                BusinessErrorExceptionHelper.ThrowBusinessErrorExceptionOrRethrow(e);
            }
            finally
            {
                Log.WriteEnd("SyncUserAttributes");
            }
        }

        /// <summary>
        /// Graph ODataErrors, whether direct or inner, become business error exceptions without
        /// being logged, because those catches are matched first. Any other exception is logged and
        /// rethrown through Throw.
        /// </summary>
        public void UpdateUserThumbnailPhoto(OrganizationO365Settings settings, string? objectId, string? userPrincipalName, byte[] photo)
        {
            Log.WriteStart("UpdateUserThumbnailPhoto");
            try
            {
                GetGraphApiClient(settings).UpdateUserThumbnailPhoto(objectId, userPrincipalName, photo);
            }
            catch (Microsoft.Graph.Models.ODataErrors.ODataError ex)
            {
                throw BusinessErrorExceptionHelper.GetBusinessErrorException(ex);
            }
            catch (Exception ex) when (ex.InnerException is Microsoft.Graph.Models.ODataErrors.ODataError datEx)
            {
                throw BusinessErrorExceptionHelper.GetBusinessErrorException(datEx);
            }
            catch (Exception e)
            {
                Log.WriteError(nameof(UpdateUserThumbnailPhoto), e);
                throw Throw(e);
            }
            finally
            {
                Log.WriteEnd("UpdateUserThumbnailPhoto");
            }
        }

        /// <summary>
        /// There is no ODataError conversion here: every failure is logged and passed to Throw.
        /// </summary>
        public byte[] GetUserThumbnailPhoto(OrganizationO365Settings settings, string? objectId, string? userPrincipalName)
        {
            try
            {
                return GetGraphApiClient(settings).GetUserThumbnailPhoto(objectId, userPrincipalName);
            }
            catch (Exception e)
            {
                Log.WriteError(nameof(GetUserThumbnailPhoto), e);
                throw Throw(e);
            }
        }

        /// <summary>
        /// Writes the mobile phone through the Graph client; failures are logged and rethrown
        /// through Throw.
        /// </summary>
        public void SyncUserMobilePhone(OrganizationO365Settings? settings, string userPrincipalName, string? azureObjectId,
            string mobilePhone)
        {
            Log.WriteStart("SyncUserMobilePhone");
            try
            {
                GetGraphApiClient(settings).UpdateMobilePhone(userPrincipalName, azureObjectId, mobilePhone);
            }
            catch (Exception e)
            {
                Log.WriteError(nameof(SyncUserMobilePhone), e);
                throw Throw(e);
            }
            finally
            {
                Log.WriteEnd("SyncUserMobilePhone");
            }
        }

        public void SyncUserOffice(OrganizationO365Settings? settings, string userPrincipalName, string? azureObjectId,
            string office)
        {
            // The log entries use the label "SyncOffice", not the method name, so search for that
            // label when tracing this call.
            Log.WriteStart("SyncOffice");
            try
            {
                GetGraphApiClient(settings).UpdateOffice(userPrincipalName, azureObjectId, office);
            }
            catch (Exception e)
            {
                Log.WriteError("SyncOffice", e);
                throw Throw(e);
            }
            finally
            {
                Log.WriteEnd("SyncOffice");
            }
        }

        /// <summary>
        /// A null adUser is rejected with a plain Exception before any Graph call. That exception
        /// also passes through the catch, so it is logged and sent to Throw like a Graph failure.
        /// The return value is whatever string the client produces.
        /// </summary>
        public string SetAadUserLocationAttributes(string userPrincipalName, string? azureObjectId,
            OrganizationO365Settings settings, OrganizationUser adUser)
        {
            Log.WriteStart(nameof(SetAadUserLocationAttributes));
            try
            {
                if (adUser == null)
                {
                    throw new Exception($"User could not be found in AD by UPN '{userPrincipalName}'");
                }

                return GetGraphApiClient(settings).SetAadUserLocationAttributes(adUser, azureObjectId);
            }
            catch (Exception e)
            {
                Log.WriteError(nameof(SetAadUserLocationAttributes), e);
                throw Throw(e);
            }
            finally
            {
                Log.WriteEnd(nameof(SetAadUserLocationAttributes));
            }
        }

        public List<ExchangeAccount> GetAllO365Users(OrganizationO365Settings settings)
        {
            return GetAllO365UsersInternal(settings, Array.Empty<string>()).ToList();
        }

        /// <summary>
        /// ToArray inside the try forces every page to be fetched here. A Graph failure during
        /// paging is therefore caught and logged, and does not surface later while the caller
        /// enumerates. The log entries carry the GetAllO365Users name.
        /// </summary>
        private IEnumerable<ExchangeAccount> GetAllO365UsersInternal(OrganizationO365Settings settings, string[] extraUserProperties)
        {
            Log.WriteStart(nameof(GetAllO365Users));
            try
            {
                return new Collection<ExchangeAccount>(GetGraphApiClient(settings).GetUsersPaged(extraUserProperties, null)
                    .SelectMany(x => x)
                    .Select(Convert)
                    .ToArray());
            }
            catch (Exception e)
            {
                Log.WriteError(e);
                throw Throw(e);
            }
            finally
            {

                Log.WriteEnd(nameof(GetAllO365Users));
            }
        }

        /// <summary>
        /// Country comes from UsageLocation here, while ConvertToUser reads Country. The "== false"
        /// test makes Disabled true only for an explicit false, so a missing AccountEnabled value
        /// leaves the account enabled.
        /// </summary>
        private static ExchangeAccount Convert(O365User iUser)
        {
            return new ExchangeAccount
            {
                UserPrincipalName = iUser.UserPrincipalName,
                DisplayName = iUser.DisplayName,
                Country = iUser.UsageLocation,
                AzureObjectId = iUser.ObjectId,
                Disabled = iUser.AccountEnabled == false
            };
        }

        public async System.Threading.Tasks.Task<List<string>> GetAllTenantUsers(string tenantId)
        {
            // new Guid throws a FormatException when tenantId is not a valid GUID string, before
            // the partner client is reached.
            return await PartnerCenterApiClientCustomers.Value.GetUsers(new Guid(tenantId));
        }

        public List<OrganizationUser> GetAllO365OrgUsers(OrganizationO365Settings settings)
        {
            // No extra properties and no license filter are requested, so this is the general user
            // query.
            return GetAllO365OrgUsersInternal(settings, Array.Empty<string>(), null).ToList();
        }

        /// <summary>
        /// Each SKU adds one more full paged query that also requests signInActivity. SKU results
        /// take precedence over the general query. Example: the general query gives A, B, C and a
        /// SKU query gives B with sign-in data; the result is B (with sign-in data), then A and C.
        /// A user holding two of the listed SKUs appears once, by OrganizationUserEqualityComparer.
        /// </summary>
        public List<OrganizationUser> GetAllO365OrgUsersExtra(OrganizationO365Settings settings, string[] entraIdLicenseSkuIds)
        {
            var usersFromGeneralQuery = GetAllO365OrgUsersInternal(settings, Array.Empty<string>(), null);

            var extraLicenseUsers = new List<OrganizationUser>();
            foreach (var licenceSkuId in entraIdLicenseSkuIds)
            {
                extraLicenseUsers.AddRange(GetAllO365OrgUsersInternal(settings,
                    new[] { "signInActivity" }, licenceSkuId));
            }

            return extraLicenseUsers
                .Distinct(new OrganizationUserEqualityComparer())
                .Union(usersFromGeneralQuery
                    .Where(u => !extraLicenseUsers.Contains(u, new OrganizationUserEqualityComparer()))).ToList();
        }

        /// <summary>
        /// A null licenseSkuIdForFilter means no license filter. ToList runs inside the try so
        /// paging errors are caught here, and the log entries use the GetAllO365OrgUsers name.
        /// </summary>
        private List<OrganizationUser> GetAllO365OrgUsersInternal(OrganizationO365Settings settings, string[] extraUserProperties, string? licenseSkuIdForFilter)
        {
            Log.WriteStart(nameof(GetAllO365OrgUsers));
            try
            {
                return GetGraphApiClient(settings).GetUsersPaged(extraUserProperties, licenseSkuIdForFilter)
                    .SelectMany(x => x)
                    .Select(ConvertToUser).ToList();
            }
            catch (Exception e)
            {
                Log.WriteError(e);
                throw Throw(e);
            }
            finally
            {

                Log.WriteEnd(nameof(GetAllO365OrgUsers));
            }
        }

        /// <summary>
        /// Some fields map under different names: Office comes from PhysicalDeliveryOfficeName,
        /// BusinessPhone from TelephoneNumber, Fax from FacsimileTelephoneNumber and MobilePhone
        /// from Mobile. Disabled follows the same explicit-false rule as Convert.
        /// </summary>
        private static OrganizationUser ConvertToUser(O365User iUser)
        {
            return new OrganizationUser
            {
                UserPrincipalName = iUser.UserPrincipalName,
                AzureObjectId = iUser.ObjectId,
                DisplayName = iUser.DisplayName,
                FirstName = iUser.GivenName,
                LastName = iUser.Surname,
                Address = iUser.StreetAddress,
                City = iUser.City,
                State = iUser.State,
                Zip = iUser.PostalCode,
                Country = iUser.Country,
                JobTitle = iUser.JobTitle,
                Company = iUser.CompanyName,
                Department = iUser.Department,
                Office = iUser.PhysicalDeliveryOfficeName,
                BusinessPhone = iUser.TelephoneNumber,
                Fax = iUser.FacsimileTelephoneNumber,
                MobilePhone = iUser.Mobile,
                Disabled = iUser.AccountEnabled == false,
                LastPasswordChangeDateTime = iUser.LastPasswordChangeDateTime,
                LastSignInDateTime = iUser.LastSignInDateTime,
                CreatedDateTime = iUser.CreatedDateTime
            };
        }
        #endregion
    }
}
