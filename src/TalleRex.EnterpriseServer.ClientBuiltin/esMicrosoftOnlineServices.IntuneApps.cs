/*
 * Exposes Intune app and enrollment profile work, Microsoft 365 group and guest user management,
 * service health and O365 licensing as Task-returning methods. Each method forwards its arguments
 * to the shared _base member and returns whatever that call yields, if anything. Calls whose _base
 * result is already awaitable are awaited directly; the rest are started inside Task.Run, so their
 * work runs on a thread-pool thread. The only changes on the way through are collection shapes:
 * some incoming arrays become lists with ToList, and some enumerable results become arrays with
 * ToArray. Apart from _base, these methods keep no state of their own and enforce no order of
 * calls.
 */
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.Intune;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Base.o365;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.ServicesHealth;
using TalleRex.Providers.Base.ResultObjects;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public partial class esMicrosoftOnlineServices
    {
        /// <summary>
        /// Awaits the _base call directly rather than wrapping it in Task.Run. Because the method
        /// is async, any exception from _base is stored in the returned task and rethrown when the
        /// caller awaits it.
        /// </summary>
        public async Task ResetEspProfileToDefaultAsync(int id)
        {
            await _base.ResetEspProfileToDefault(id);
        }

        /// <summary>
        /// Passes the profile id through unchanged; which profile becomes the default is decided
        /// entirely by _base.
        /// </summary>
        public async Task SetDefaultEspProfileAsync(int id)
        {
            await _base.SetDefaultEspProfile(id);
        }


        /// <summary>
        /// Takes both an organization item id and a profile id and returns the
        /// IntuneEspOrganizationProfile that _base produces for that pair, without inspecting or
        /// altering it.
        /// </summary>
        public async Task<IntuneEspOrganizationProfile> DeployEspProfileAsync(int orgItemId, int espProfileId)
        {
            return await _base.DeployEspProfile(orgItemId, espProfileId);
        }

        /// <summary>
        /// The second parameter is named espOrgProfileId here, unlike the espProfileId of
        /// DeployEspProfileAsync, and is passed to _base as is.
        /// </summary>
        public async Task UndeployEspProfileAsync(int orgItemId, int espOrgProfileId)
        {
            await _base.UndeployEspProfile(orgItemId, espOrgProfileId);
        }

        /// <summary>
        /// The group is identified by a string groupId rather than an int, and _base returns the
        /// IntuneEspProfileAssignment it builds.
        /// </summary>
        public async Task<IntuneEspProfileAssignment> CreateEspAssignmentAsync(int orgItemId, int espOrgProfileId, string groupId)
        {
            return await _base.CreateEspAssignment(orgItemId, espOrgProfileId, groupId);
        }

        /// <summary>
        /// All three ids are passed through unchanged, and nothing is checked here before _base
        /// runs.
        /// </summary>
        public async Task DeleteEspAssignmentAsync(int orgItemId, int espOrgProfileId, int assignmentId)
        {
            await _base.DeleteEspAssignment(orgItemId, espOrgProfileId, assignmentId);
        }

        public async Task<IntuneEnrollmentStatusPage[]> GetEnrollmentStatusPagesAsync(int orgItemId)
        {
            // Task.Run queues the lambda on the thread pool, and the await hands back the _base
            // array unchanged or rethrows whatever _base threw.
            return await Task.Run(() =>
            {
                return _base.GetEnrollmentStatusPages(orgItemId);
            });
        }
        public async Task<OrganizationSecurityGroup[]> GetO365GroupsForImportAsync(int itemId)
        {
            // ToArray runs after the await and copies the _base result into a new array. If _base
            // returned null, ToArray would throw ArgumentNullException, which the async method
            // stores in the returned task.
            return (await Task.Run(() =>
            {
                return _base.GetO365GroupsForImport(itemId);
            })).ToArray();
        }
        public async Task<IntResult> ImportO365GroupsAsync(int itemId, ExchangeAccount[] accounts, int locationId)
        {
            return await Task.Run(() =>
            {
                // accounts.ToList() runs inside the lambda, so a null array makes ToList throw
                // ArgumentNullException, which surfaces when the returned task is awaited. For a
                // two-element array the list keeps both accounts in the same order.
                return _base.ImportO365Groups(itemId, accounts.ToList(), locationId);
            });
        }
        public async Task<ResultObject> SyncGroupWithO365Async(int itemId, int accountId, ExchangeAccount[] usersToDelete, ExchangeAccount[] guestUsers, string[] memberAccountIdentitiesOverride = null)
        {
            return await Task.Run(() =>
            {
                // Only usersToDelete is converted to a list, so a null value there throws
                // ArgumentNullException, while guestUsers is passed as an array and may be null
                // without failing here. memberAccountIdentitiesOverride defaults to null and is
                // forwarded unchanged, so omitting it passes null to _base.
                return _base.SyncGroupWithO365(itemId, accountId, usersToDelete.ToList(), guestUsers, memberAccountIdentitiesOverride);
            });
        }
        /// <summary>
        /// Returns the _base array unchanged. GetAllMicrosoft365GroupsFromAzureAsync below has the
        /// same shape but calls a different _base method.
        /// </summary>
        public async Task<Microsoft365Group[]> GetAllMicrosoft365GroupsAsync(int itemId)
        {
            return await Task.Run(() =>
            {
                return _base.GetAllMicrosoft365Groups(itemId);
            });
        }
        /// <summary>
        /// Same Task.Run pattern as the method above; only the _base method that is called differs.
        /// </summary>
        public async Task<Microsoft365Group[]> GetAllMicrosoft365GroupsFromAzureAsync(int itemId)
        {
            return await Task.Run(() =>
            {
                return _base.GetAllMicrosoft365GroupsFromAzure(itemId);
            });
        }
        /// <summary>
        /// The single string is forwarded as is, so whether it is matched as a display name or as
        /// an id is left to _base.
        /// </summary>
        public async Task<Microsoft365Group> GetMicrosoft365GroupAsync(int itemId, string groupDisplayNameOrId)
        {
            return await Task.Run(() =>
            {
                return _base.GetMicrosoft365Group(itemId, groupDisplayNameOrId);
            });
        }
        /// <summary>
        /// Calls GetMicrosoft365GroupAndRefreshAccount rather than GetMicrosoft365Group, so any
        /// side effect on the stored account happens in _base, not here.
        /// </summary>
        public async Task<Microsoft365Group> GetMicrosoft365GroupAndRefreshAccountAsync(int itemId, string groupId)
        {
            return await Task.Run(() =>
            {
                return _base.GetMicrosoft365GroupAndRefreshAccount(itemId, groupId);
            });
        }
        /// <summary>
        /// The member list comes back as the ExchangeAccount array from _base with no copy or
        /// filtering.
        /// </summary>
        public async Task<ExchangeAccount[]> GetGroupMembersAsync(int itemId, string groupId)
        {
            return await Task.Run(() =>
            {
                return _base.GetGroupMembers(itemId, groupId);
            });
        }
        /// <summary>
        /// Unlike ImportO365GroupsAsync, the members array is passed as an array without ToList, so
        /// null is forwarded to _base instead of throwing here.
        /// </summary>
        public async Task SetGroupMembersAsync(int itemId, string groupId, ExchangeAccount[] members)
        {
            await Task.Run(() =>
            {
                _base.SetGroupMembers(itemId, groupId, members);
            });
        }
        /// <summary>
        /// The lambda returns nothing, so the awaited task only reports completion or the exception
        /// thrown by _base.
        /// </summary>
        public async Task DeleteMicrosoft365GroupAsync(int itemId, string groupId)
        {
            await Task.Run(() =>
            {
                _base.DeleteMicrosoft365Group(itemId, groupId);
            });
        }
        /// <summary>
        /// All six arguments, including the owners array, pass through unchanged. Empty strings or
        /// a null array are not checked at this level.
        /// </summary>
        public async Task UpdateMicrosoft365GroupAsync(int itemId, string groupId, string displayName, string mailNickname, string description, string[] ownersUserPrincipalNames)
        {
            await Task.Run(() =>
            {
                _base.UpdateMicrosoft365Group(itemId, groupId, displayName, mailNickname, description, ownersUserPrincipalNames);
            });
        }
        /// <summary>
        /// Returns the string produced by _base for the new group; the same owners array shape is
        /// used as in UpdateMicrosoft365GroupAsync.
        /// </summary>
        public async Task<string> CreateMicrosoft365GroupAsync(int itemId, string displayName, string mailNickname, string description, string[] ownersUserPrincipalNames)
        {
            return await Task.Run(() =>
            {
                return _base.CreateMicrosoft365Group(itemId, displayName, mailNickname, description, ownersUserPrincipalNames);
            });
        }
        /// <summary>
        /// Takes no item id, so the result does not depend on any organization passed in here.
        /// </summary>
        public async Task<OrganizationSecurityGroup[]> GetPartnerSecurityGroupsAsync()
        {
            return await Task.Run(() =>
            {
                return _base.GetPartnerSecurityGroups();
            });
        }
        /// <summary>
        /// Takes the same itemId and accountId pair as SyncGroupWithO365Async and returns the
        /// ResultObject from _base unchanged.
        /// </summary>
        public async Task<ResultObject> UnSyncGroupWithO365Async(int itemId, int accountId)
        {
            return await Task.Run(() =>
            {
                return _base.UnSyncGroupWithO365(itemId, accountId);
            });
        }
        /// <summary>
        /// Filter, sort and paging arguments go through untouched. startRow and maximumRows are not
        /// range-checked here, so zero or negative values reach _base as given.
        /// </summary>
        public async Task<GuestUsersPaged> GetGuestUsersPagedAsync(int itemId, NoLoginFilter noLoginFilter, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return await Task.Run(() =>
            {
                return _base.GetGuestUsersPaged(itemId, noLoginFilter, filterColumn, filterValue, sortColumn, startRow, maximumRows);
            });
        }
        /// <summary>
        /// Passes both the user principal name and the object id, so _base receives both
        /// identifiers for the same guest.
        /// </summary>
        public async Task RemoveGuestUserAsync(int itemId, string userPrincipalName, string objectId)
        {
            await Task.Run(() =>
            {
                _base.RemoveGuestUser(itemId, userPrincipalName, objectId);
            });
        }

        /// <summary>
        /// Looks up one guest by objectId only, unlike RemoveGuestUserAsync, which also takes a
        /// user principal name.
        /// </summary>
        public async Task<GuestUser> GetGuestUserAsync(int itemId, string objectId)
        {
            return await Task.Run(() =>
            {
                return _base.GetGuestUser(itemId, objectId);
            });
        }
        /// <summary>
        /// expirationTimeInDays and redirectUrl are forwarded without validation; a value of zero
        /// or below is left for _base to handle.
        /// </summary>
        public async Task InviteGuestUserAsync(int itemId, string emailAddress, string inviteMessage, int expirationTimeInDays, string redirectUrl, string displayName)
        {
            await Task.Run(() =>
            {
                _base.InviteGuestUser(itemId, emailAddress, inviteMessage, expirationTimeInDays, redirectUrl, displayName);
            });
        }
        /// <summary>
        /// Changes only the expiration, using the same day-count convention as
        /// InviteGuestUserAsync.
        /// </summary>
        public async Task UpdateGuestUserExpirationTimeAsync(int itemId, string objectId, int expirationTimeInDays)
        {
            await Task.Run(() =>
            {
                _base.UpdateGuestUserExpirationTime(itemId, objectId, expirationTimeInDays);
            });
        }
        /// <summary>
        /// Returns the full guest array from _base, with no paging, in contrast to
        /// GetGuestUsersPagedAsync.
        /// </summary>
        public async Task<GuestUser[]> GetGuestUsersAsync(int itemId)
        {
            return await Task.Run(() =>
            {
                return _base.GetGuestUsers(itemId);
            });
        }

        /// <summary>
        /// Unlike the other guest user methods, this one awaits the _base call directly instead of
        /// using Task.Run.
        /// </summary>
        public async Task SetGuestUserDisplayNameAsync(int itemId, string objectId, string displayName)
        {
            await _base.SetGuestUserDisplayName(itemId, objectId, displayName);
        }
        /// <summary>
        /// Returns the ServiceHealth array from _base unchanged for the given item.
        /// </summary>
        public async Task<ServiceHealth[]> GetHealthOverviewsAsync(int itemId)
        {
            return await Task.Run(() =>
            {
                return _base.GetHealthOverviews(itemId);
            });
        }

        /// <summary>
        /// From here on, most Intune calls are awaited directly, without Task.Run.
        /// </summary>
        public async Task<IntuneDevicesProfile[]> GetIntuneDevicesProfilesAsync(int orgItemId)
        {
            return await _base.GetIntuneDevicesProfiles(orgItemId);
        }

        /// <summary>
        /// Returns the raw byte array that _base builds from a single DeviceIntuneSettings object.
        /// </summary>
        public async Task<byte[]> ExportIntuneDevicesPolicyFromDeviceSettingsAsync(DeviceIntuneSettings settings)
        {
            return await _base.ExportIntuneDevicesPolicyFromDeviceSettings(settings);
        }

        /// <summary>
        /// Same export result type as the method above, built from an array of template settings
        /// plus an explicit platform.
        /// </summary>
        public async Task<byte[]> ExportIntuneDevicesPolicyAsync(IntuneDeviceTemplateSetting[] settings, IntuneSettingsPlatformType platform)
        {
            return await _base.ExportIntuneDevicesPolicy(settings, platform);
        }


        /// <summary>
        /// Runs the same sync for one template in one organization item; the compliance variant
        /// below differs only in the _base method it calls.
        /// </summary>
        public async Task SyncIntuneDevicesTemplateSettingsAsync(int orgItemId, int templateId)
        {
            await _base.SyncIntuneDevicesTemplateSettings(orgItemId, templateId);
        }

        public async Task SyncIntuneComplianceTemplateSettingsAsync(int orgItemId, int templateId)
        {
            await _base.SyncIntuneComplianceTemplateSettings(orgItemId, templateId);
        }

        /// <summary>
        /// orgItemId is nullable, and a null value is passed to _base unchanged. The same holds for
        /// every int? orgItemId below.
        /// </summary>
        public async Task<IntuneApp> GetIntuneAppAsync(int? orgItemId, int id)
        {
            return await _base.GetIntuneApp(orgItemId, id);
        }

        public async Task<IntuneApp[]> GetIntuneAppsAsync(int? orgItemId)
        {
            // ToArray copies the awaited _base collection into a new array for callers that expect
            // IntuneApp[].
            return (await _base.GetIntuneApps(orgItemId)).ToArray();
        }

        /// <summary>
        /// Returns the int that _base yields after creating the app.
        /// </summary>
        public async Task<int> CreateIntuneAppAsync(IntuneApp intuneApp)
        {
            return await _base.CreateIntuneApp(intuneApp);
        }

        /// <summary>
        /// The same IntuneApp object instance is handed to _base; nothing is copied here.
        /// </summary>
        public async Task UpdateIntuneAppAsync(IntuneApp intuneApp)
        {
            await _base.UpdateIntuneApp(intuneApp);
        }

        /// <summary>
        /// Delete and Detach below take identical arguments and differ only in the _base method
        /// they call.
        /// </summary>
        public async Task DeleteIntuneAppAsync(int? orgItemId, int id)
        {
            await _base.DeleteIntuneApp(orgItemId, id);
        }
        public async Task DetachIntuneAppAsync(int? orgItemId, int id)
        {
            await _base.DetachIntuneApp(orgItemId, id);
        }
        /// <summary>
        /// skipNotChangedApps is passed through, so whether unchanged apps are skipped is decided
        /// in _base.
        /// </summary>
        public async Task SyncIntuneAppsAsync(int? orgItemId, bool skipNotChangedApps)
        {
            await _base.SyncIntuneApps(orgItemId, skipNotChangedApps);
        }
        /// <summary>
        /// Account-side and app-side reconciliation come in pairs: this one takes an account id,
        /// and the next takes an app id.
        /// </summary>
        public async Task ReconcileAccountIntuneAppMembershipsAsync(int accountId)
        {
            await _base.ReconcileAccountIntuneAppMemberships(accountId);
        }
        public async Task ReconcileIntuneAppAccountMembershipsAsync(int intuneAppId)
        {
            await _base.ReconcileIntuneAppAccountMemberships(intuneAppId);
        }
        /// <summary>
        /// Each membership-status getter converts the awaited _base collection to an array with
        /// ToArray.
        /// </summary>
        public async Task<IntuneAppMembershipStatus[]> GetAccountIntuneAppMembershipStatusesAsync(int accountId)
        {
            return (await _base.GetAccountIntuneAppMembershipStatuses(accountId)).ToArray();
        }
        public async Task<IntuneAppMembershipStatus[]> GetIntuneAppAccountMembershipStatusesAsync(int? orgItemId, int intuneAppId)
        {
            return (await _base.GetIntuneAppAccountMembershipStatuses(orgItemId, intuneAppId)).ToArray();
        }
        /// <summary>
        /// Policy-side reconciliation mirrors the account pair above but is keyed by profileId.
        /// </summary>
        public async Task ReconcilePolicyIntuneAppMembershipsAsync(int profileId)
        {
            await _base.ReconcilePolicyIntuneAppMemberships(profileId);
        }
        public async Task ReconcileIntuneAppPolicyMembershipsAsync(int intuneAppId)
        {
            await _base.ReconcileIntuneAppPolicyMemberships(intuneAppId);
        }
        public async Task<IntuneAppMembershipStatus[]> GetPolicyIntuneAppMembershipStatusesAsync(int profileId)
        {
            return (await _base.GetPolicyIntuneAppMembershipStatuses(profileId)).ToArray();
        }
        public async Task<IntuneAppMembershipStatus[]> GetIntuneAppPolicyMembershipStatusesAsync(int? orgItemId, int intuneAppId)
        {
            return (await _base.GetIntuneAppPolicyMembershipStatuses(orgItemId, intuneAppId)).ToArray();
        }

        /// <summary>
        /// Task.Run wraps a parameterless _base call, and the resulting bool is returned unchanged.
        /// </summary>
        public async Task<bool> IsIntuneAppLogoEnabledAsync()
        {
            return await Task.Run(() =>
            {
                return _base.IsIntuneAppLogoEnabled();
            });
        }
        /// <summary>
        /// orgItemId is a plain int here, while most other app methods take int?. The logo bytes
        /// and the returned string pass through unchanged.
        /// </summary>
        public async Task<string> SetIntuneAppLogoAsync(int orgItemId, int intuneAppId, byte[] logo)
        {
            return await _base.SetIntuneAppLogo(orgItemId, intuneAppId, logo);
        }
        /// <summary>
        /// Fetches the logo by app id alone, with no organization item id.
        /// </summary>
        public async Task<byte[]> GetIntuneAppLogoAsync(int intuneAppId)
        {
            return await _base.GetIntuneAppLogo(intuneAppId);
        }
        /// <summary>
        /// The three GetOrgIntuneApps variants below all copy the _base result into an array with
        /// ToArray.
        /// </summary>
        public async Task<IntuneAppOrg[]> GetOrgIntuneAppsAsync(int? orgItemId)
        {
            return (await _base.GetOrgIntuneApps(orgItemId)).ToArray();
        }
        public async Task<IntuneAppOrg[]> GetOrgIntuneAppsByAccountIdAsync(int? orgItemId, int accountId)
        {
            return (await _base.GetOrgIntuneAppsByAccountId(orgItemId, accountId)).ToArray();
        }
        public async Task<IntuneAppOrg[]> GetOrgIntuneAppsByPolicyIdAsync(int? orgItemId, int profileId)
        {
            return (await _base.GetOrgIntuneAppsByPolicyId(orgItemId, profileId)).ToArray();
        }
        /// <summary>
        /// appIds.ToList() keeps order and duplicates, so an array of 3, 7 and 3 becomes a list of
        /// 3, 7, 3, and an empty array becomes an empty list. A null array throws
        /// ArgumentNullException, which is carried in the returned task.
        /// </summary>
        public async Task SetIntuneAppsToAccountAsync(int? orgItemId, int accountId, int[] appIds)
        {
            await _base.SetIntuneAppsToAccount(orgItemId, accountId, appIds.ToList());
        }
        /// <summary>
        /// Same array-to-list conversion as SetIntuneAppsToAccountAsync, keyed by profileId.
        /// </summary>
        public async Task SetIntuneAppsToPolicyAsync(int? orgItemId, int profileId, int[] appIds)
        {
            await _base.SetIntuneAppsToPolicy(orgItemId, profileId, appIds.ToList());
        }
        /// <summary>
        /// Reads account ids for one app and returns them as a new int array.
        /// </summary>
        public async Task<int[]> GetAccountIdsByIntuneAppIdAsync(int? orgItemId, int intuneAppId)
        {
            return (await _base.GetAccountIdsByIntuneAppId(orgItemId, intuneAppId)).ToArray();
        }
        /// <summary>
        /// Set and Save variants below take identical arguments and differ only in the _base method
        /// they call.
        /// </summary>
        public async Task SetIntuneAppAccountIdsAsync(int? orgItemId, int intuneAppId, int[] accountIds)
        {
            await _base.SetIntuneAppAccountIds(orgItemId, intuneAppId, accountIds.ToList());
        }
        public async Task SaveIntuneAppUsersAsync(int? orgItemId, int intuneAppId, int[] accountIds)
        {
            await _base.SaveIntuneAppUsers(orgItemId, intuneAppId, accountIds.ToList());
        }
        public async Task SaveIntuneAppsForAccountAsync(int? orgItemId, int accountId, int[] appIds)
        {
            await _base.SaveIntuneAppsForAccount(orgItemId, accountId, appIds.ToList());
        }
        /// <summary>
        /// Policy ids are read back as a new array, mirroring GetAccountIdsByIntuneAppIdAsync.
        /// </summary>
        public async Task<int[]> GetPolicyIdsByIntuneAppIdAsync(int? orgItemId, int intuneAppId)
        {
            return (await _base.GetPolicyIdsByIntuneAppId(orgItemId, intuneAppId)).ToArray();
        }
        public async Task SetIntuneAppPolicyIdsAsync(int? orgItemId, int intuneAppId, int[] policyIds)
        {
            await _base.SetIntuneAppPolicyIds(orgItemId, intuneAppId, policyIds.ToList());
        }
        public async Task SaveIntuneAppPoliciesAsync(int? orgItemId, int intuneAppId, int[] policyIds)
        {
            await _base.SaveIntuneAppPolicies(orgItemId, intuneAppId, policyIds.ToList());
        }
        public async Task SaveIntuneAppsForPolicyAsync(int? orgItemId, int profileId, int[] appIds)
        {
            await _base.SaveIntuneAppsForPolicy(orgItemId, profileId, appIds.ToList());
        }
        /// <summary>
        /// Device-setting methods follow the same pattern as the account and policy ones, keyed by
        /// settingId.
        /// </summary>
        public async Task<IntuneAppOrg[]> GetOrgIntuneAppsByDeviceSettingIdAsync(int? orgItemId, int settingId)
        {
            return (await _base.GetOrgIntuneAppsByDeviceSettingId(orgItemId, settingId)).ToArray();
        }
        public async Task<int[]> GetDeviceSettingIdsByIntuneAppIdAsync(int? orgItemId, int intuneAppId)
        {
            return (await _base.GetDeviceSettingIdsByIntuneAppId(orgItemId, intuneAppId)).ToArray();
        }
        public async Task SaveIntuneAppDeviceSettingsAsync(int? orgItemId, int intuneAppId, int[] settingIds)
        {
            await _base.SaveIntuneAppDeviceSettings(orgItemId, intuneAppId, settingIds.ToList());
        }
        public async Task SaveIntuneAppsForDeviceSettingAsync(int? orgItemId, int settingId, int[] appIds)
        {
            await _base.SaveIntuneAppsForDeviceSetting(orgItemId, settingId, appIds.ToList());
        }

        /// <summary>
        /// Takes only settingId, with no orgItemId, unlike its app-side counterpart below.
        /// </summary>
        public async Task<IntuneAppMembershipStatus[]> GetDeviceSettingIntuneAppMembershipStatusesAsync(int settingId)
        {
            return (await _base.GetDeviceSettingIntuneAppMembershipStatuses(settingId)).ToArray();
        }
        public async Task<IntuneAppMembershipStatus[]> GetIntuneAppDeviceSettingMembershipStatusesAsync(int? orgItemId, int intuneAppId)
        {
            return (await _base.GetIntuneAppDeviceSettingMembershipStatuses(orgItemId, intuneAppId)).ToArray();
        }

        /// <summary>
        /// isUserNew is forwarded unchanged, so any difference in handling new users lies in _base.
        /// </summary>
        public async Task<ResultObject> AddO365LicenseToUserAsync(O365UserLicense license, bool isUserNew)
        {
            return await Task.Run(() =>
            {
                return _base.AddO365LicenseToUser(license, isUserNew);
            });
        }

        /// <summary>
        /// Takes only the license object, with no new-user flag.
        /// </summary>
        public async Task<ResultObject> AddO365ExternalLicenseToUserAsync(O365UserLicense license)
        {
            return await Task.Run(() =>
            {
                return _base.AddO365ExternalLicenseToUser(license);
            });
        }

        /// <summary>
        /// Returns the offers-and-subscriptions object from _base for the given item.
        /// </summary>
        public async Task<O365OffersAndSubscriptions> GetExternalLicensesOffersForTenantAsync(int itemId)
        {
            return await Task.Run(() =>
            {
                return _base.GetExternalLicensesOffersForTenant(itemId);
            });
        }
        /// <summary>
        /// accountIds stays an array, with no ToList, and the per-account results come back as an
        /// array of BulkAssignResultItem.
        /// </summary>
        public async Task<BulkAssignResultItem[]> AddO365LicenseToUsersAsync(O365UserLicense license, int[] accountIds)
        {
            return await Task.Run(() =>
            {
                return _base.AddO365LicenseToUsers(license, accountIds);
            });
        }

        /// <summary>
        /// Returns the int from _base and also passes the selected UserInfo along with the license
        /// and account ids.
        /// </summary>
        public async Task<int> RunAssignO365LicenseTaskAsync(int itemId, O365UserLicense license, int[] accountIds, UserInfo selectedUser)
        {
            return await Task.Run(() =>
            {
                return _base.RunAssignO365LicenseTask(itemId, license, accountIds, selectedUser);
            });
        }
        /// <summary>
        /// Takes the same string array of actions as ValidateO365LicenseChangePlanAsync below; this
        /// class does not require validation to run first.
        /// </summary>
        public async Task<int> RunChangeO365ServicePlansTaskAsync(int itemId, string[] actionsData)
        {
            return await Task.Run(() =>
            {
                return _base.RunChangeO365ServicePlansTask(itemId, actionsData);
            });
        }
        /// <summary>
        /// Returns the validation result object unchanged for the given actions.
        /// </summary>
        public async Task<O365LicenseChangePlanValidation> ValidateO365LicenseChangePlanAsync(int itemId, string[] actionsData)
        {
            return await Task.Run(() =>
            {
                return _base.ValidateO365LicenseChangePlan(itemId, actionsData);
            });
        }
        /// <summary>
        /// Returns the statistics object from _base for the given item.
        /// </summary>
        public async Task<O365LicenseStatistics> GetO365LicenseStatisticsAsync(int itemId)
        {
            return await Task.Run(() =>
            {
                return _base.GetO365LicenseStatistics(itemId);
            });
        }
        /// <summary>
        /// Returns the reconciliation object from _base for the given item.
        /// </summary>
        public async Task<OrganizationLicenseReconciliation> GetOrganizationLicenseReconciliationAsync(int itemId)
        {
            return await Task.Run(() =>
            {
                return _base.GetOrganizationLicenseReconciliation(itemId);
            });
        }

        /// <summary>
        /// Awaited directly without Task.Run. The cursor and pageSize are forwarded unchanged, so
        /// paging rules live in _base.
        /// </summary>
        public async Task<OrganizationLicenseRowsPaged> GetOrganizationLicensesPagedAsync(int itemId, string skuId, string offerId, bool onlyUnmatched, string cursor, int pageSize)
        {
            return await _base.GetOrganizationLicensesPaged(itemId, skuId, offerId, onlyUnmatched, cursor, pageSize);
        }

        /// <summary>
        /// Accepts several organization item ids at once; includeMicrosoftCounts is forwarded
        /// unchanged.
        /// </summary>
        public async Task<LicenseMismatchOrganization[]> GetLicenseMismatchesAcrossOrgsAsync(int[] orgItemIds, bool includeMicrosoftCounts)
        {
            return await Task.Run(() =>
            {
                return _base.GetLicenseMismatchesAcrossOrgs(orgItemIds, includeMicrosoftCounts);
            });
        }

        /// <summary>
        /// Returns the ResultObject from _base, so the caller learns about success or failure
        /// through that object or through a thrown exception.
        /// </summary>
        public async Task<ResultObject> CleanUpO365LocalOnlyAsync(int itemId)
        {
            return await Task.Run(() =>
            {
                return _base.CleanUpO365LocalOnly(itemId);
            });
        }
    }
}
