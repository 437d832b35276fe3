using System.Collections.Generic;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.FTP;
using TalleRex.Providers.Base.HostedSolution.ACL;
using TalleRex.Providers.Base.HostedSolution.Import;
using TalleRex.Providers.Base.OS;
using TalleRex.Providers.Base.RemoteDesktopServices;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.Web;

namespace TalleRex.Providers.Base.HostedSolution
{
    /// <summary>
    /// Hosted organization (directory) provider: the operations that Core.Server's OrganizationsController forwards
    /// to: organizations, users, security groups, domains, drive maps, password policy, locations, ACL checks,
    /// privileged access and the GPOs of full-desktop collections.
    /// </summary>
    public interface IOrganization
    {
        bool OrganizationExists(string organizationId);
        Organization CreateOrganization(string organizationId);
        void DeleteOrganization(string organizationId);
        string[] GetPropertyValuesForAllUsersInOrganization(string organizationId, string propertyName);
        string[] GetUsersForJobTitleAndDepartment(string organizationId, string jobTitle, string department);

        int CreateUser(string organizationId, string loginName, string displayName, string upn, string password, bool enabled);
        void AddProxyAddresses(string organizationId, string accountName, string primaryEmail, string[] alternativeEmails);
        void EnableUser(string loginName, string organizationId);
        void DisableUser(string loginName, string organizationId);
        void DeleteUser(string loginName, string organizationId);
        bool IsUserAdminProtected(string loginName, string organizationId);
        OrganizationUser GetUserGeneralSettings(string loginName, string organizationId);
        IDictionary<string, bool?> GetUserDisableStatuses(string organizationId, string[] accountNames);
        byte[] GetUserThumbnailPhoto(string accountName, string organizationId);
        OrganizationUser[] GetUsersGeneralSettings(string[] loginNames, string organizationId);
        OrganizationUser[] GetUsersGeneralSettingsByPath(string[] usersAdPaths);

        int CreateSecurityGroup(string organizationId, string groupName);
        OrganizationSecurityGroup GetSecurityGroupGeneralSettings(string groupName, string organizationId, bool notesOnly);
        string[] GetSecurityGroupsByMember(string accountName, string orgDistinguishedName);
        bool ValidateCredentials(string login, string password, string orgDistinguishedName);
        void DeleteSecurityGroup(string groupName, string organizationId);
        void SetSecurityGroupGeneralSettings(string organizationId, string groupName, string[] memberAccounts, string notes);
        void AddObjectToSecurityGroup(string organizationId, string accountName, string groupName);
        void DeleteObjectFromSecurityGroup(string organizationId, string accountName, string groupName);

        void UpdateUserCustomData(string organizationId, string accountName,
            string custom1, string custom2, string custom3, string custom4, string custom5,
            string custom6, string custom7, string custom8, string custom9, string custom10);
        void SetUserThumbnailPhoto(string organizationId, string accountName, byte[] photo);
        void SetUserGeneralSettings(string organizationId, string accountName,
            string displayName, string password, bool hideFromAddressBook, bool disabled, bool locked,
            string firstName, string initials, string lastName,
            string address, string city, string state, string zip, string country,
            string jobTitle, string company, string department, string office, string managerAccountName,
            string businessPhone, string fax, string homePhone, string mobilePhone,
            string extension1, string directPhone, string extension2, string pager,
            string webPage, string notes, string externalEmail, bool userMustChangePassword, bool passwordNeverExpires);
        void SetUserPasswordNeverExpires(string organizationId, string accountName, bool passwordNeverExpires);
        void SetUserGeneralSettingsNameOnly(string organizationId, string accountName, string firstName, string lastName);
        void SetUserGeneralSettingsExternalEmailOnly(string organizationId, string accountName, string externalEmail);
        void SetUserGeneralSettingsOfficeOnly(string organizationId, string accountName, string office);
        ResultObject SetUserAzureAttributesSettings(string organizationId, string accountName,
            string displayName, string firstName, string lastName,
            string address, string city, string state, string zip, string country,
            string jobTitle, string department, string office, string managerAccountName,
            string businessPhone, string extension, string fax, string mobilePhone, bool isTestMode);
        void SetUserPassword(string organizationId, string accountName, string password);
        void SetUserPrincipalName(string organizationId, string accountName, string userPrincipalName);
        void SetUsersManager(string organizationId, string[] accountNames, string managerAccountName);

        void DeleteOrganizationDomain(string organizationDistinguishedName, string domain);
        void CreateOrganizationDomain(string organizationDistinguishedName, string domain);

        PasswordPolicyResult GetPasswordPolicy();
        string GetSamAccountNameByUserPrincipalName(string organizationId, string userPrincipalName);
        bool DoesSamAccountNameExist(string accountName);
        bool DoesSamAccountNameExist(string accountName, string knownObject);
        bool DoesSamAccountNameExistInOrg(string accountName, string orgDistinguishedName);

        MappedDrive[] GetDriveMaps(string organizationId);
        int CreateMappedDrive(string organizationId, string drive, string labelAs, string path);
        void DeleteMappedDrive(string organizationId, string drive);
        void DeleteMappedDriveByPath(string organizationId, string path);
        void DeleteMappedDrivesGPO(string organizationId);
        void SetDriveMapsTargetingFilter(string organizationId, ExchangeAccount[] accounts, string folderName);
        void ChangeDriveMapFolderPath(string organizationId, string oldFolder, string newFolder);

        IEnumerable<OrganizationUser> GetOrganizationUsersWithExpiredPassword(string organizationId, int defaultMaxDays);
        OrganizationUser[] GetOrganizationUsersPasswordNeverExpires(UserWithOrganizationId[] loginNamesByOrganizations);
        string[] GetOrganizationPasswordNeverExpiresAccounts(string organizationId);
        void ApplyPasswordSettings(string organizationId, OrganizationPasswordSettings passwordSettings);
        bool CheckPhoneNumberIsInUse(string phoneNumber, string userSamAccountName = null);
        OrganizationUser GetOrganizationUserWithExtraData(string loginName, string organizationId);
        OrganizationUserWhenChanged[] GetOrganizationUsersWhenChanged(string orgDistinguishedName);
        OrganizationUser[] GetOrganizationUsersWithExtraData(UserWithOrganizationId[] loginNamesByOrganizations);
        IEnumerable<UserWithLastLogonDate> GetOrganizationUserLastLogons(string organizationId);
        UserWithLastLogonDate GetOrganizationUserLastLogon(string organizationId, string userPrincipalName);
        List<UserWithLastLogonDate> GetOrganizationUsersByPath(string adPath);
        DateTimeOffset? GetUserLastLogonDate(string userName);

        IEnumerable<DirectoryEntryForImport> FindOrgEntriesForImport(string organizationId, string locationId, string[] excludeNames);
        IEnumerable<DirectoryEntryForImport> FindAllEntriesForImport(string organizationId, string[] excludeNames);

        AclTestResult[] GetAdAclIssues();
        void FixAdAclIssue(string ouPath);
        AclTestResult GetAclIssues(string organizationId, string[] rdsCollections);
        void FixAclIssues(string organizationId, string[] rdsCollections);

        UserShadowGroupMembership GetUserShadowGroupMembership(string pamIdentity, string shadowGroupDistinguishedName);
        void SetPrivilegedAccessManagement(string pamIdentity, string shadowGroupDistinguishedName, int timeToLeave);
        void RemovePrivilegedAccessManagement(string pamIdentity, string shadowGroupDistinguishedName);

        OrganizationLocation CreateLocation(string organizationId, string locationId);
        OrganizationLocation GetLocationSettings(string organizationId, string locationId);
        void SetLocationSettings(string organizationId, OrganizationLocation location);
        void DeleteLocation(string organizationId, string locationId);
        void MoveUserToLocation(string loginName, string organizationId, string locationId, string newName);

        string CreateUserForWebsite(WebSite site, string webGroupName, string usersOU, string groupsOU, string userWorkstations);
        void CreateUserForFtp(FtpAccount ftpAccount, string groupName, string usersOU, string groupsOU, string userWorkstations);
        void DeleteUserInOU(string accountName, string ou);

        ExternalLog SetGpoFullDesktopSettings(string collectionAlias, RdsFullDesktopSettings settings, string gpoName, string[] servers);
        ExternalLog RemoveGpoFullDesktopSettings(string collectionAlias, string gpoName, string[] servers);
        ExternalLog InvokeGpUpdate(string[] servers);
    }
}
