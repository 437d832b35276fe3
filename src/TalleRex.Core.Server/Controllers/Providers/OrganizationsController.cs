/*
 * Exposes the organization directory operations of an `IOrganization` provider as HTTP endpoints,
 * one POST action per provider method. Every action forwards its arguments unchanged to the
 * provider and returns the provider's result, or nothing for void methods. The provider is fetched
 * through the inherited `GetProvider<IOrganization>()` on first use and kept in a field, so every
 * later action on the same controller instance reuses it. The only extra work done here is turning
 * some enumerable results into arrays. Null results pass through untouched.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.FTP;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.HostedSolution.ACL;
using TalleRex.Providers.Base.HostedSolution.Import;
using TalleRex.Providers.Base.OS;
using TalleRex.Providers.Base.RemoteDesktopServices;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.Web;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalleRex.Core.Server.Controllers.Providers
{
    /// <summary>
    /// The class-level `[Authorize]` applies to every action, so the authorization middleware
    /// challenges a request before any provider call runs. The route template puts the controller
    /// name without its `Controller` suffix and the action name in the path, so
    /// `OrganizationExists` is reached at `Organizations/OrganizationExists`.
    /// </summary>
    [Authorize]
    [Route("[controller]/[action]")]
    public class OrganizationsController : ApiControllerBase
    {
        /// <summary>
        /// Only hands the service provider to the base class; no provider is resolved here, so
        /// building the controller stays cheap even for requests that fail authorization.
        /// </summary>
        public OrganizationsController(IServiceProvider serviceProvider)
            : base(serviceProvider)
        { }

        /// <summary>
        /// Cache for the resolved provider; it stays null until the `Provider` property is first
        /// read.
        /// </summary>
        private IOrganization _provider;
        /// <summary>
        /// Lazy resolution via `??`: the first read calls `GetProvider&lt;IOrganization&gt;()` and
        /// stores the result, and later reads return the stored value. If the call returns null,
        /// nothing is cached and the next read calls it again. ASP.NET Core creates a controller
        /// per request by default, so this cache normally lasts only for one request.
        /// </summary>
        private IOrganization Provider => _provider ?? (_provider = GetProvider<IOrganization>());

        /// <summary>
        /// Every action is POST-only and shares one pattern: a single call into `Provider` with the
        /// same arguments in the same order. Any new action should keep its parameter order
        /// identical to the provider method, because most parameters are strings and a swap would
        /// still compile.
        /// </summary>
        [HttpPost]
        public bool OrganizationExists(string organizationId)
        {
            return Provider.OrganizationExists(organizationId);
        }

        [HttpPost]
        public Organization CreateOrganization(string organizationId)
        {
            // Returns the provider's `Organization` object as produced; this layer neither fills
            // in nor checks any of its properties.
            return Provider.CreateOrganization(organizationId);
        }

        [HttpPost]
        public void DeleteOrganization(string organizationId)
        {
            // As a void action, a normal return yields an empty success response; any exception
            // thrown by the provider leaves this method unhandled.
            Provider.DeleteOrganization(organizationId);
        }

        [HttpPost]
        public string[] GetPropertyValuesForAllUsersInOrganization(string organizationId, string propertyName)
        {
            return Provider.GetPropertyValuesForAllUsersInOrganization(organizationId, propertyName);
        }

        [HttpPost]
        public string[] GetUsersForJobTitleAndDepartment(string organizationId, string jobTitle, string department)
        {
            return Provider.GetUsersForJobTitleAndDepartment(organizationId, jobTitle, department);
        }

        /// <summary>
        /// The password is passed through as received. The int result comes straight from the
        /// provider and is not interpreted here.
        /// </summary>
        [HttpPost]
        public int CreateUser(string organizationId, string loginName, string displayName, string upn, string password, bool enabled)
        {
            return Provider.CreateUser(organizationId, loginName, displayName, upn, password, enabled);
        }

        [HttpPost]
        public void AddProxyAddresses(string organizationId, string accountName, string primaryEmail, string[] alternativeEmails)
        {
            Provider.AddProxyAddresses(organizationId, accountName, primaryEmail, alternativeEmails);
        }

        /// <summary>
        /// This group of per-user actions takes `loginName` before `organizationId`, the reverse of
        /// actions such as `CreateUser` or `SetUserPassword`. Callers must match each action's own
        /// order.
        /// </summary>
        [HttpPost]
        public void EnableUser(string loginName, string organizationId)
        {
            Provider.EnableUser(loginName, organizationId);
        }

        [HttpPost]
        public void DisableUser(string loginName, string organizationId)
        {
            Provider.DisableUser(loginName, organizationId);
        }

        [HttpPost]
        public void DeleteUser(string loginName, string organizationId)
        {
            Provider.DeleteUser(loginName, organizationId);
        }

        [HttpPost]
        public bool IsUserAdminProtected(string loginName, string organizationId)
        {
            return Provider.IsUserAdminProtected(loginName, organizationId);
        }

        [HttpPost]
        public OrganizationUser GetUserGeneralSettings(string loginName, string organizationId)
        {
            return Provider.GetUserGeneralSettings(loginName, organizationId);
        }

        /// <summary>
        /// The dictionary from the provider, nullable bool values included, is returned as is; no
        /// entries are added for account names the provider leaves out.
        /// </summary>
        [HttpPost]
        public IDictionary<string, bool?> GetUserDisableStatuses(string organizationId, string[] accountNames)
        {
            return Provider.GetUserDisableStatuses(organizationId, accountNames);
        }

        /// <summary>
        /// The photo bytes are returned unchanged; how the array is encoded in the response depends
        /// on the output formatter configured for the application.
        /// </summary>
        [HttpPost]
        public byte[] GetUserThumbnailPhoto(string accountName, string organizationId)
        {
            return Provider.GetUserThumbnailPhoto(accountName, organizationId);
        }

        [HttpPost]
        public OrganizationUser[] GetUsersGeneralSettings(string[] loginNames, string organizationId)
        {
            return Provider.GetUsersGeneralSettings(loginNames, organizationId);
        }

        /// <summary>
        /// Unlike the other user lookups, this one takes directory paths only and no organization
        /// id, so the caller alone decides which entries are read.
        /// </summary>
        [HttpPost]
        public OrganizationUser[] GetUsersGeneralSettingsByPath(string[] usersAdPaths)
        {
            return Provider.GetUsersGeneralSettingsByPath(usersAdPaths);
        }

        [HttpPost]
        public int CreateSecurityGroup(string organizationId, string groupName)
        {
            return Provider.CreateSecurityGroup(organizationId, groupName);
        }

        /// <summary>
        /// `notesOnly` is forwarded untouched; its effect on which group fields are filled is
        /// decided by the provider.
        /// </summary>
        [HttpPost]
        public OrganizationSecurityGroup GetSecurityGroupGeneralSettings(string groupName, string organizationId, bool notesOnly)
        {
            return Provider.GetSecurityGroupGeneralSettings(groupName, organizationId, notesOnly);
        }

        [HttpPost]
        public string[] GetSecurityGroupsByMember(string accountName, string orgDistinguishedName)
        {
            return Provider.GetSecurityGroupsByMember(accountName, orgDistinguishedName);
        }

        /// <summary>
        /// Returns the provider's boolean verdict directly. Login and password are passed on
        /// exactly as received, with no trimming or normalization here.
        /// </summary>
        [HttpPost]
        public bool ValidateCredentials(string login, string password, string orgDistinguishedName)
        {
            return Provider.ValidateCredentials(login, password, orgDistinguishedName);
        }

        [HttpPost]
        public void DeleteSecurityGroup(string groupName, string organizationId)
        {
            Provider.DeleteSecurityGroup(groupName, organizationId);
        }

        /// <summary>
        /// The member list and notes are forwarded together in a single call; whether the list
        /// replaces or extends current members is up to the provider.
        /// </summary>
        [HttpPost]
        public void SetSecurityGroupGeneralSettings(string organizationId, string groupName, string[] memberAccounts, string notes)
        {
            Provider.SetSecurityGroupGeneralSettings(organizationId, groupName, memberAccounts, notes);
        }

        [HttpPost]
        public void AddObjectToSecurityGroup(string organizationId, string accountName, string groupName)
        {
            Provider.AddObjectToSecurityGroup(organizationId, accountName, groupName);
        }

        [HttpPost]
        public void DeleteObjectFromSecurityGroup(string organizationId, string accountName, string groupName)
        {
            Provider.DeleteObjectFromSecurityGroup(organizationId, accountName, groupName);
        }

        /// <summary>
        /// The ten custom values are positional and all strings, so their order here must stay
        /// exactly aligned with the provider signature.
        /// </summary>
        [HttpPost]
        public void UpdateUserCustomData(string organizationId, string accountName,
            string custom1, string custom2, string custom3, string custom4, string custom5,
            string custom6, string custom7, string custom8, string custom9, string custom10)
        {
            Provider.UpdateUserCustomData(organizationId, accountName, custom1, custom2, custom3, custom4, custom5, custom6, custom7, custom8, custom9, custom10);
        }

        [HttpPost]
        public void SetUserThumbnailPhoto(string organizationId, string accountName, byte[] photo)
        {
            Provider.SetUserThumbnailPhoto(organizationId, accountName, photo);
        }

        /// <summary>
        /// The longest passthrough: 33 positional parameters mixing strings and bools. Adjacent
        /// bools such as `hideFromAddressBook`, `disabled` and `locked` would still compile if
        /// swapped, so any edit must keep this list and the call below in the same order.
        /// </summary>
        [HttpPost]
        public void SetUserGeneralSettings(string organizationId, string accountName,
            string displayName, string password, bool hideFromAddressBook, bool disabled, bool locked,
            string firstName, string initials, string lastName,
            string address, string city, string state, string zip, string country,
            string jobTitle, string company, string department, string office, string managerAccountName,
            string businessPhone, string fax, string homePhone, string mobilePhone,
            string extension1, string directPhone, string extension2, string pager,
            string webPage, string notes, string externalEmail, bool userMustChangePassword, bool passwordNeverExpires)
        {
            Provider.SetUserGeneralSettings(
                organizationId, accountName, displayName, password, hideFromAddressBook, disabled, locked,
                firstName, initials, lastName,
                address, city, state, zip, country,
                jobTitle, company, department, office, managerAccountName,
                businessPhone, fax, homePhone, mobilePhone,
                extension1, directPhone, extension2, pager,
                webPage, notes, externalEmail, userMustChangePassword, passwordNeverExpires);
        }

        [HttpPost]
        public void SetUserPasswordNeverExpires(string organizationId, string accountName, bool passwordNeverExpires)
        {
            Provider.SetUserPasswordNeverExpires(organizationId, accountName, passwordNeverExpires);
        }

        [HttpPost]
        public void SetUserGeneralSettingsNameOnly(string organizationId, string accountName,
            string firstName, string lastName)
        {
            Provider.SetUserGeneralSettingsNameOnly(organizationId, accountName, firstName, lastName);
        }

        [HttpPost]
        public void SetUserGeneralSettingsExternalEmailOnly(string organizationId, string accountName,
            string externalEmail)
        {
            Provider.SetUserGeneralSettingsExternalEmailOnly(organizationId, accountName, externalEmail);
        }

        [HttpPost]
        public void SetUserGeneralSettingsOfficeOnly(string organizationId, string accountName,
            string office)
        {
            Provider.SetUserGeneralSettingsOfficeOnly(organizationId, accountName, office);
        }

        /// <summary>
        /// The only settings update in this group that returns a result object; `isTestMode` is
        /// forwarded to the provider, which decides what it changes.
        /// </summary>
        [HttpPost]
        public ResultObject SetUserAzureAttributesSettings(string organizationId, string accountName,
            string displayName, string firstName, string lastName,
                string address, string city, string state, string zip, string country,
                string jobTitle, string department, string office, string managerAccountName,
                string businessPhone, string extension, string fax, string mobilePhone, bool isTestMode)
        {
            return Provider.SetUserAzureAttributesSettings(
                organizationId, accountName, displayName, firstName, lastName,
                address, city, state, zip, country,
                jobTitle, department, office, managerAccountName,
                businessPhone, extension, fax, mobilePhone, isTestMode);
        }

        [HttpPost]
        public void SetUserPassword(string organizationId, string accountName, string password)
        {
            Provider.SetUserPassword(organizationId, accountName, password);
        }

        [HttpPost]
        public void SetUserPrincipalName(string organizationId, string accountName,
            string userPrincipalName)
        {
            Provider.SetUserPrincipalName(organizationId, accountName, userPrincipalName);
        }

        /// <summary>
        /// One manager is applied to all names in `accountNames` in a single provider call.
        /// </summary>
        [HttpPost]
        public void SetUsersManager(string organizationId, string[] accountNames, string managerAccountName)
        {
            Provider.SetUsersManager(organizationId, accountNames, managerAccountName);
        }

        /// <summary>
        /// These two domain actions identify the organization by distinguished name rather than by
        /// organization id.
        /// </summary>
        [HttpPost]
        public void DeleteOrganizationDomain(string organizationDistinguishedName, string domain)
        {
            Provider.DeleteOrganizationDomain(organizationDistinguishedName, domain);
        }

        [HttpPost]
        public void CreateOrganizationDomain(string organizationDistinguishedName, string domain)
        {
            Provider.CreateOrganizationDomain(organizationDistinguishedName, domain);
        }

        /// <summary>
        /// Takes no input, so the same provider-wide policy is returned whatever organization the
        /// caller works with.
        /// </summary>
        [HttpPost]
        public PasswordPolicyResult GetPasswordPolicy()
        {
            return Provider.GetPasswordPolicy();
        }

        [HttpPost]
        public string GetSamAccountNameByUserPrincipalName(string organizationId, string userPrincipalName)
        {
            return Provider.GetSamAccountNameByUserPrincipalName(organizationId, userPrincipalName);
        }

        [HttpPost]
        public bool DoesSamAccountNameExist(string accountName)
        {
            return Provider.DoesSamAccountNameExist(accountName);
        }

        /// <summary>
        /// Calls the two-argument overload of `DoesSamAccountNameExist`. It gets its own action
        /// name because two actions sharing a name would clash on the same route.
        /// </summary>
        [HttpPost]
        public bool DoesSamAccountNameExistNotKnown(string accountName, string knownObject)
        {
            return Provider.DoesSamAccountNameExist(accountName, knownObject);
        }

        [HttpPost]
        public bool DoesSamAccountNameExistInOrg(string accountName,
            string orgDistinguishedName)
        {
            return Provider.DoesSamAccountNameExistInOrg(accountName, orgDistinguishedName);
        }

        [HttpPost]
        public MappedDrive[] GetDriveMaps(string organizationId)
        {
            return Provider.GetDriveMaps(organizationId);
        }

        /// <summary>
        /// Drive letter, label and path are forwarded unchanged. The returned int is the provider's
        /// value and is not interpreted here.
        /// </summary>
        [HttpPost]
        public int CreateMappedDrive(string organizationId, string drive, string labelAs, string path)
        {
            return Provider.CreateMappedDrive(organizationId, drive, labelAs, path);
        }

        [HttpPost]
        public void DeleteMappedDrive(string organizationId, string drive)
        {
            Provider.DeleteMappedDrive(organizationId, drive);
        }

        [HttpPost]
        public void DeleteMappedDriveByPath(string organizationId, string path)
        {
            Provider.DeleteMappedDriveByPath(organizationId, path);
        }

        [HttpPost]
        public void DeleteMappedDrivesGPO(string organizationId)
        {
            Provider.DeleteMappedDrivesGPO(organizationId);
        }

        /// <summary>
        /// Takes full `ExchangeAccount` objects bound from the request body rather than plain
        /// account names.
        /// </summary>
        [HttpPost]
        public void SetDriveMapsTargetingFilter(string organizationId, ExchangeAccount[] accounts, string folderName)
        {
            Provider.SetDriveMapsTargetingFilter(organizationId, accounts, folderName);
        }

        [HttpPost]
        public void ChangeDriveMapFolderPath(string organizationId, string oldFolder, string newFolder)
        {
            Provider.ChangeDriveMapFolderPath(organizationId, oldFolder, newFolder);
        }

        /// <summary>
        /// `defaultMaxDays` is passed as is, with no range check here.
        /// </summary>
        [HttpPost]
        public OrganizationUser[] GetOrganizationUsersWithExpiredPassword(string organizationId, int defaultMaxDays)
        {
            // The null-conditional `?.ToArray()` turns a null provider result into a null response
            // instead of throwing. Otherwise it copies the items into a new array, so a three-item
            // list becomes a three-element array.
            return Provider.GetOrganizationUsersWithExpiredPassword(organizationId, defaultMaxDays)?.ToArray();
        }

        [HttpPost]
        public OrganizationUser[] GetOrganizationUsersPasswordNeverExpires(UserWithOrganizationId[] loginNamesByOrganizations)
        {
            return Provider.GetOrganizationUsersPasswordNeverExpires(loginNamesByOrganizations);
        }

        [HttpPost]
        public string[] GetOrganizationPasswordNeverExpiresAccounts(string organizationId)
        {
            return Provider.GetOrganizationPasswordNeverExpiresAccounts(organizationId);
        }

        [HttpPost]
        public void ApplyPasswordSettings(string organizationId, OrganizationPasswordSettings passwordSettings)
        {
            Provider.ApplyPasswordSettings(organizationId, passwordSettings);
        }

        /// <summary>
        /// Because `userSamAccountName` defaults to null, a caller that omits it still reaches the
        /// provider, with null as the second argument.
        /// </summary>
        [HttpPost]
        public bool CheckPhoneNumberIsInUse(string phoneNumber, string userSamAccountName = null)
        {
            return Provider.CheckPhoneNumberIsInUse(phoneNumber, userSamAccountName);
        }

        [HttpPost]
        public OrganizationUser GetOrganizationUserWithExtraData(string loginName, string organizationId)
        {
            return Provider.GetOrganizationUserWithExtraData(loginName, organizationId);
        }

        [HttpPost]
        public OrganizationUserWhenChanged[] GetOrganizationUsersWhenChanged(string orgDistinguishedName)
        {
            return Provider.GetOrganizationUsersWhenChanged(orgDistinguishedName);
        }

        /// <summary>
        /// Batch variant taking login/organization pairs, so users from several organizations can
        /// be fetched in one request.
        /// </summary>
        [HttpPost]
        public OrganizationUser[] GetOrganizationUsersWithExtraData(UserWithOrganizationId[] loginNamesByOrganizations)
        {
            return Provider.GetOrganizationUsersWithExtraData(loginNamesByOrganizations);
        }

        [HttpPost]
        public UserWithLastLogonDate[] GetOrganizationUserLastLogons(string organizationId)
        {
            // Same null-safe conversion as above: a null result stays null, and anything else is
            // materialized into an array.
            return Provider.GetOrganizationUserLastLogons(organizationId)?.ToArray();
        }

        [HttpPost]
        public UserWithLastLogonDate GetOrganizationUserLastLogon(string organizationId, string userPrincipalName)
        {
            return Provider.GetOrganizationUserLastLogon(organizationId, userPrincipalName);
        }

        /// <summary>
        /// Returns the provider's `List` directly without conversion, unlike neighbouring actions
        /// that return arrays.
        /// </summary>
        [HttpPost]
        public List<UserWithLastLogonDate> GetOrganizationUsersByPath(string adPath)
        {
            return Provider.GetOrganizationUsersByPath(adPath);
        }

        [HttpPost]
        public DateTimeOffset? GetUserLastLogonDate(string userName)
        {
            return Provider.GetUserLastLogonDate(userName);
        }

        [HttpPost]
        public DirectoryEntryForImport[] FindOrgEntriesForImport(string organizationId, string locationId, string[] excludeNames)
        {
            // Both import searches convert with `?.ToArray()`, so an empty result becomes an empty
            // array and a null result stays null.
            return Provider.FindOrgEntriesForImport(organizationId, locationId, excludeNames)?.ToArray();
        }

        [HttpPost]
        public DirectoryEntryForImport[] FindAllEntriesForImport(string organizationId, string[] excludeNames)
        {
            return Provider.FindAllEntriesForImport(organizationId, excludeNames)?.ToArray();
        }

        /// <summary>
        /// Takes no parameters and returns an array of `AclTestResult`, while the
        /// organization-scoped `GetAclIssues` returns a single result.
        /// </summary>
        [HttpPost]
        public AclTestResult[] GetAdAclIssues()
        {
            return Provider.GetAdAclIssues();
        }

        [HttpPost]
        public void FixAdAclIssue(string ouPath)
        {
            Provider.FixAdAclIssue(ouPath);
        }

        [HttpPost]
        public AclTestResult GetAclIssues(string organizationId, string[] rdsCollections)
        {
            return Provider.GetAclIssues(organizationId, rdsCollections);
        }

        /// <summary>
        /// Receives the same arguments as `GetAclIssues`, so a caller can check and then fix with
        /// one identical payload.
        /// </summary>
        [HttpPost]
        public void FixAclIssues(string organizationId, string[] rdsCollections)
        {
            Provider.FixAclIssues(organizationId, rdsCollections);
        }

        [HttpPost]
        public UserShadowGroupMembership GetUserShadowGroupMembership(string pamIdentity, string shadowGroupDistinguishedName)
        {
            return Provider.GetUserShadowGroupMembership(pamIdentity, shadowGroupDistinguishedName);
        }

        /// <summary>
        /// `timeToLeave` is forwarded as an int with no unit conversion, so the caller must use
        /// whatever unit the provider expects.
        /// </summary>
        [HttpPost]
        public void SetPrivilegedAccessManagement(string pamIdentity, string shadowGroupDistinguishedName, int timeToLeave)
        {
            Provider.SetPrivilegedAccessManagement(pamIdentity, shadowGroupDistinguishedName, timeToLeave);
        }

        [HttpPost]
        public void RemovePrivilegedAccessManagement(string pamIdentity, string shadowGroupDistinguishedName)
        {
            Provider.RemovePrivilegedAccessManagement(pamIdentity, shadowGroupDistinguishedName);
        }

        [HttpPost]
        public OrganizationLocation CreateLocation(string organizationId, string locationId)
        {
            return Provider.CreateLocation(organizationId, locationId);
        }

        [HttpPost]
        public OrganizationLocation GetLocationSettings(string organizationId, string locationId)
        {
            return Provider.GetLocationSettings(organizationId, locationId);
        }

        [HttpPost]
        public void SetLocationSettings(string organizationId, OrganizationLocation location)
        {
            Provider.SetLocationSettings(organizationId, location);
        }

        [HttpPost]
        public void DeleteLocation(string organizationId, string locationId)
        {
            Provider.DeleteLocation(organizationId, locationId);
        }

        [HttpPost]
        public void MoveUserToLocation(string loginName, string organizationId, string locationId, string newName)
        {
            Provider.MoveUserToLocation(loginName, organizationId, locationId, newName);
        }

        /// <summary>
        /// The returned string comes from the provider unchanged; this action does not alter the
        /// web site object it receives.
        /// </summary>
        [HttpPost]
        public string CreateUserForWebsite(WebSite site, string webGroupName,
            string usersOU, string groupsOU, string userWorkstations)
        {
            return Provider.CreateUserForWebsite(site, webGroupName, usersOU, groupsOU, userWorkstations);
        }

        /// <summary>
        /// The FTP variant takes the same OU and workstation arguments as the web site one but
        /// returns nothing.
        /// </summary>
        [HttpPost]
        public void CreateUserForFtp(FtpAccount ftpAccount, string groupName,
            string usersOU, string groupsOU, string userWorkstations)
        {
            Provider.CreateUserForFtp(ftpAccount, groupName, usersOU, groupsOU, userWorkstations);
        }

        [HttpPost]
        public void DeleteUserInOU(string accountName, string ou)
        {
            Provider.DeleteUserInOU(accountName, ou);
        }

        /// <summary>
        /// The GPO actions each return an `ExternalLog` from the provider, so a caller can inspect
        /// what happened on the listed servers.
        /// </summary>
        [HttpPost]
        public ExternalLog SetGpoFullDesktopSettings(string collectionAlias, RdsFullDesktopSettings settings, string gpoName, string[] servers)
        {
            return Provider.SetGpoFullDesktopSettings(collectionAlias, settings, gpoName, servers);
        }

        [HttpPost]
        public ExternalLog RemoveGpoFullDesktopSettings(string collectionAlias, string gpoName, string[] servers)
        {
            return Provider.RemoveGpoFullDesktopSettings(collectionAlias, gpoName, servers);
        }

        [HttpPost]
        public ExternalLog InvokeGpUpdate(string[] servers)
        {
            // Forwards the server list as is, so an empty array is sent to the provider as empty.
            return Provider.InvokeGpUpdate(servers);
        }
    }
}
