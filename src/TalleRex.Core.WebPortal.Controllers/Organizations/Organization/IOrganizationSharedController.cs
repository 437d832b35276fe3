namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
    using TalleRex.Core.WebPortal.Dto.Shared;
    using TalleRex.Core.WebPortal.Dto.Shared.Mail;

    /// <summary>
    /// Actions of the WebPortal server's OrganizationSharedController, called by the client through its proxy.
    /// </summary>
    public interface IOrganizationSharedController
    {
        Task<string> GetO365DefaultDomainName(int orgItemId);

        Task<string> GetOrganizationOnMicrosoftComDomain(int orgItemId);

        Task<OrganizationO365SettingsUi> GetOrganizationO365Settings(int orgItemId);

        Task<Guid?> GetOrganizationO365TenantId(int orgItemId);

        Task<OrganizationO365SettingsUi> GetOrganizationO365SettingsWithoutCache(int orgItemId);

        Task<OrganizationO365SettingsUi> GetOrganizationO365SettingsCashed(int orgItemId);

        Task<Guid?> GetOrganizationO365TenantIdCashed(int orgItemId);

        Task UpdateOrganizationO365Settings(int orgItemId, OrganizationO365SettingsUi settings);

        Task<OrganizationStatisticsUi> GetOrganizationStatisticsByOrganization(int orgItemId);

        Task<OrganizationStatisticsUi> GetCachedOrganizationStatistics(int orgItemId);

        Task<OrganizationStatisticsUi> GetExchangeStatisticsByOrganization(int orgItemId);

        Task<ServiceLevelUi[]> GetSupportServiceLevels();

        Task<ServiceLevelUi> GetSupportServiceLevel(int levelId);

        Task<OrganizationLocationUi[]> GetOrganizationLocationsFromDb(int orgItemId);

        Task<bool> IsServiceLevelRequired(int packageId, int orgItemId);

        Task<O365UserLicenseUi[]> GrtOrganizationLicenses(int orgItemId);

        Task<ServiceLevelUi[]> GetOrganizationServiceLevels(int orgItemId);

        Task<ServiceLevelUi[]> GetOrganizationServiceLevelsAll(int orgItemId);

        Task<OrgUi[]> GetOrgsByUserId(int? userId);

        Task<OrgUi> GetOrgByItemId(int ortItemId);

        Task<OrgEntitiesUi[]> GetAllOrgUsers(int[] orgItemIds);

        Task<ExchangeAccountUi[]> GetAllOrganizationAccounts(int orgItemId);

        Task<OrganizationLocationUi> GetDefaultOrganizationLocationByUserId(int userId);

        Task<ExchangeAccountRow[]> SearchOrganizationAccountsWithFoldersPermissions(OrganizationAccountsFilter filter);

        Task<ExchangeAccountRow[]> SearchOrganizationAccounts(OrganizationAccountsFilter filter);

        Task<OrganizationUserUi> GetUserGeneralSettings(int orgItemId, int accountId);

        Task<PasswordPolicy> GetOrganizationPasswordPolicy(int? orgItemId);

        Task<OrganizationLocationUi> GetOrganizationLocationFast(int locationId);

        Task<EmailSignatureUi[]> GetOrganizationEmailSignatures(int orgItemId, int? accountId = null);

        Task<OrganisationIconInfoUi> GetOrganizationO365IconInfo(int orgItemId, int accountId, bool isO365User, bool isPasswordSynced, bool isO365Cracked, bool isAzureAdmin = false);

        Task<OrganizationSecurityGroupUi> GetSecurityGroupGeneralSettings(int orgItemId, int accountId);

        Task RepairOrganizationsPasswordSettings();

        Task<SetupInstructionsUi> GetSetupInstructions(int orgItemId, int accountId);

        Task SendSetupInstructions(int orgItemId, int accountId, string to, string cc);

        Task<ExchangeAccountRow[]> GetOrganizationGlobalAdministratorUsers(int itemId);

        Task<OrgUi[]> GetOrganizationsDevices();

        Task SetLocationForMultipleAccounts(int[] accountIds, int location, int orgItemId);

        Task<int?> GetOrganizationIdByPackageId(int? packageId);

        Task<OrganizationUi> GetOrganization(int orgItemId);

        Task<int> GetOrganizationCustomerId(int orgItemId);

        Task<List<OrganizationO365ShortInfoUi>> GetPackageO365Organizations(int packageId);

        Task<O365OneDriveInfoRow[]> GetO365OneDriveInfo(O365OneDriveInfoFilter filter);

        Task<string[]> GetUserADPropertyValues(int orgItemId, string propertyName);

        Task<string[]> GetDepartmentsFromUserRoles(int orgItemId);

        Task<string[]> GetJobTitlesFromUserRoles(int orgItemId);
    }
}
