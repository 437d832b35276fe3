using System.Data;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Code.Packages;
using TalleRex.EnterpriseServer.Code.Wiazards;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esPackages: passes each call on to the service that does the work, with the arguments as given.
/// The security context and system controller are taken as esPackages hands them over; the package
/// service does its own access checks.
/// </summary>
public class esPackagesController
{
    private readonly IPackageController _packageController;
    private readonly IUserCreationWizard _userCreationWizard;

    public esPackagesController(IPackageController packageController, IUserCreationWizard userCreationWizard, SecurityContext securityContext, ISystemController systemController)
    {
        _packageController = packageController;
        _userCreationWizard = userCreationWizard;
    }

    public DataSet GetHostingPlans(int userId, bool? inheritableByReseller, bool importAll) => _packageController.GetHostingPlans(userId, inheritableByReseller, importAll);

    public HostingPlanInfo[] GetHostingPlansArray(int userId, bool? inheritableByReseller, bool importAll) => _packageController.GetHostingPlansArray(userId, inheritableByReseller, importAll);

    public DataSet GetHostingAddons(int userId, bool? inheritableByReseller, bool importAll) => _packageController.GetHostingAddons(userId, inheritableByReseller, importAll);

    public Task<HostingAddonInfo[]> GetHostingAddonsArray(int userId, bool? inheritableByReseller, bool importAll) => _packageController.GetHostingAddonsArray(userId, inheritableByReseller, importAll);

    public Task<bool> HasAvailableInheritableAddons(int userId) => _packageController.HasAvailableInheritableAddons(userId);

    public Task<bool> AddonExceedsQuota(int packageId, int addonId, int quantity) => _packageController.AddonExceedsQuota(packageId, addonId, quantity);

    public HostingPlanInfo GetHostingPlan(int planId) => _packageController.GetHostingPlan(planId);

    public PackagePlanSummary GetPackagePlanSummary(int packageId) => _packageController.GetPackagePlanSummary(packageId);

    public int GetHostingPlanPackageId(int planId) => _packageController.GetHostingPlanPackageId(planId);

    public Task<Base.Common.PagedData<DataSetQuotaValue>> GetHostingPlanOffers(int packageId, int planId, int serverId, bool isO365Addon, int pageSize, int pageIndex, string searchInput, string searchColumn) => _packageController.GetHostingPlanOffers(packageId, planId, serverId, isO365Addon, pageSize, pageIndex, searchInput, searchColumn);

    public Task<List<DataSetQuotaGroup>> GetHostingPlanQuotasWithoutOffers(int packageId, int planId, int serverId) => _packageController.GetHostingPlanQuotasWithoutOffers(packageId, planId, serverId);

    public Task<List<HostingPlanQuotaInfo>> GetSelectedHostingPlanOffers(int packageId, int planId, int serverId) => _packageController.GetSelectedHostingPlanOffers(packageId, planId, serverId);

    public DataSet GetHostingPlanQuotas(int packageId, int planId, int serverId) => _packageController.GetHostingPlanQuotas(packageId, planId, serverId);

    public HostingPlanContext GetHostingPlanContext(int planId) => _packageController.GetHostingPlanContext(planId);

    public List<HostingPlanInfo> GetUserAvailableHostingPlans(int userId, int ownerId) => _packageController.GetUserAvailableHostingPlans(userId, ownerId);

    public List<HostingPlanInfo> GetUserAvailableHostingAddons(int userId) => _packageController.GetUserAvailableHostingAddons(userId);

    public int AddHostingPlan(HostingPlanInfo plan) => _packageController.AddHostingPlan(plan);

    public PackageResult UpdateHostingPlan(HostingPlanInfo plan) => _packageController.UpdateHostingPlan(plan);

    public int DeleteHostingPlan(int planId) => _packageController.DeleteHostingPlan(planId);

    public bool CheckResourceGroupExistsInHostigPlans(string groupName) => _packageController.CheckResourceGroupExistsInHostigPlans(groupName);

    public int AddHostingAddon(HostingPlanInfo plan) => _packageController.AddHostingAddon(plan);

    public PackageResult UpdateHostingAddon(HostingPlanInfo plan) => _packageController.UpdateHostingAddon(plan);

    public int DeleteHostingAddon(int planId) => _packageController.DeleteHostingAddon(planId);

    public List<PackageInfo> GetPackages(int userId) => _packageController.GetPackages(userId);

    public List<int> GetPackageIdsNoRecurse(int userId) => _packageController.GetPackageIdsNoRecurse(userId);

    public DataSet GetNestedPackagesSummary(int packageId) => _packageController.GetNestedPackagesSummary(packageId);

    public DataSet GetRawPackages(int userId) => _packageController.GetRawPackages(userId);

    public Task<bool> GetPackageAddonsHistoryExistsForTicket(string ticketId, DateTime? startDateTime) => _packageController.GetPackageAddonsHistoryExistsForTicket(ticketId, startDateTime);

    public DataSet SearchServiceItemsPaged(int userId, int itemTypeId, string filterValue, string sortColumn, int startRow, int maximumRows) => _packageController.SearchServiceItemsPaged(userId, itemTypeId, filterValue, sortColumn, startRow, maximumRows);

    public DataSet GetSearchObject(int userId, string filterColumn, string filterValue, int statusId, int roleId, string sortColumn, int startRow, int maximumRows, string colType, string fullType) => _packageController.GetSearchObject(userId, filterColumn, filterValue, statusId, roleId, sortColumn, startRow, maximumRows, colType, fullType);

    public DataSet GetTextSearchObject(int userId, string filterValue) => _packageController.GetTextSearchObject(userId, filterValue);

    public DataSet GetSearchObjectQuickFind(int userId, string filterColumn, string filterValue, int statusId, int roleId, string sortColumn, int maximumRows, string colType, string fullType) => _packageController.GetSearchObjectQuickFind(userId, filterColumn, filterValue, statusId, roleId, sortColumn, maximumRows, colType, fullType);

    public DataSet GetSearchTableByColumns(string PagedStored, string FilterValue, int MaximumRows, bool Recursive, int PoolID, int ServerID, int StatusID, int PlanID, int OrgID, string ItemTypeName, string GroupName, int packageId, string VPSType, int RoleID, int UserID, string FilterColumns) => _packageController.GetSearchTableByColumns(PagedStored, FilterValue, MaximumRows, Recursive, PoolID, ServerID, StatusID, PlanID, OrgID, ItemTypeName, GroupName, packageId, VPSType, RoleID, UserID, FilterColumns);

    public DataSet GetPackagesPaged(int userId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows) => _packageController.GetPackagesPaged(userId, filterColumn, filterValue, sortColumn, startRow, maximumRows);

    public DataSet GetNestedPackagesPaged(int packageId, string filterColumn, string filterValue, int statusId, int planId, int serverId, string sortColumn, int startRow, int maximumRows) => _packageController.GetNestedPackagesPaged(packageId, filterColumn, filterValue, statusId, planId, serverId, sortColumn, startRow, maximumRows);

    public List<PackageInfo> GetPackagePackages(int packageId) => _packageController.GetPackagePackages(packageId);

    public int GetPackageServiceId(int packageId, string groupName) => _packageController.GetPackageServiceId(packageId, groupName);

    public int GetPackageServiceIdByQuotaGroup(int packageId, string groupName) => _packageController.GetPackageServiceIdByQuotaGroup(packageId, groupName);

    public List<int> GetPackageServiceIds(int packageId, string groupName) => _packageController.GetPackageServiceIds(packageId, groupName);

    public int[] GetPackageServiceIdsAsCluster(int packageId, string groupName) => _packageController.GetPackageServiceIdsAsCluster(packageId, groupName);

    public int[] GetAllPackageServiceIdsDynamic(int packageId, string groupName) => _packageController.GetAllPackageServiceIdsDynamic(packageId, groupName);

    public int GetPackageServiceIDByParentPackageIdAndGroupName(int parentPackageId, string groupName) => _packageController.GetPackageServiceIDByParentPackageIdAndGroupName(parentPackageId, groupName);

    public List<PackageInfo> GetMyPackages(int userId) => _packageController.GetMyPackages(userId);

    public DataSet GetRawMyPackages(int userId) => _packageController.GetRawMyPackages(userId);

    public Task<int> GetDefaultPackageId(int userId) => _packageController.GetDefaultPackageId(userId);

    public PackageInfo GetPackage(int packageId) => _packageController.GetPackage(packageId);

    public int GetPackageOwnerId(int packageId) => _packageController.GetPackageOwnerId(packageId);

    public PackageInfo[] GetPackagesByIds(int[] packageIds) => _packageController.GetPackagesByIds(packageIds);

    public PackageContext GetPackageContext(int packageId, bool excludeMSOQuotas) => _packageController.GetPackageContext(packageId, excludeMSOQuotas);

    public DataSet GetPackageQuotas(int packageId) => _packageController.GetPackageQuotas(packageId);

    public DataSet GetNotOverriddenPackageQuotas(int packageId) => _packageController.GetNotOverriddenPackageQuotas(packageId);

    public DataSet GetPackageQuotasForEdit(int packageId) => _packageController.GetPackageQuotasForEdit(packageId);

    public Task<List<HostingPlanQuotaInfo>> GetSelectedPackageOffers(int packageId) => _packageController.GetSelectedPackageOffers(packageId);

    public Task<Base.Common.PagedData<DataSetQuotaValue>> GetPackageOffers(int packageId, bool isO365Addon, int pageSize, int pageIndex, string searchInput, string searchColumn) => _packageController.GetPackageOffers(packageId, isO365Addon, pageSize, pageIndex, searchInput, searchColumn);

    public Task<List<DataSetQuotaGroup>> GetPackageQuotasWithoutOffers(int packageId) => _packageController.GetPackageQuotasWithoutOffers(packageId);

    public int GetPackageQuotaUsage(int packageId, int quotaId) => _packageController.GetPackageQuotaUsage(packageId, quotaId);

    public HostingPlanQuotaUsage[] GetPlanQuotaUsage(int planId, int quotaId) => _packageController.GetPlanQuotaUsage(planId, quotaId);

    public PackageResult AddPackage(int userId, int planId, string packageName, string packageComments, int statusId, DateTime purchaseDate) => _packageController.AddPackage(userId, planId, packageName, packageComments, statusId, purchaseDate);

    public PackageResult UpdatePackage(PackageInfo package) => _packageController.UpdatePackage(package);

    public PackageResult UpdatePackageLiteral(int packageId, int statusId, int planId, DateTime purchaseDate, string packageName, string packageComments) => _packageController.UpdatePackageLiteral(packageId, statusId, planId, purchaseDate, packageName, packageComments);

    public int UpdatePackageName(int packageId, string packageName, string packageComments) => _packageController.UpdatePackageName(packageId, packageName, packageComments);

    public int SwitchPackageService(int packageId, int serviceId, string resourceGroupName) => _packageController.SwitchPackageService(packageId, serviceId, resourceGroupName);

    public int UpdatePackageResellerData(int packageId, int parentPackageId, int planId) => _packageController.UpdatePackageResellerData(packageId, parentPackageId, planId);

    public int DeletePackage(int packageId, int[] organizationIdsForLeaveO365Users, bool deleteSpaceDirectory) => _packageController.DeletePackage(packageId, organizationIdsForLeaveO365Users, deleteSpaceDirectory);

    public int ChangePackageStatus(int packageId, PackageStatus status) => _packageController.ChangePackageStatus(packageId, status);

    public void DistributePackageServices(int serverId) => _packageController.DistributePackageServices(serverId);

    public string EvaluateUserPackageTempate(int userId, int packageId, string template) => _packageController.EvaluateUserPackageTempate(userId, packageId, template);

    public PackageSettings GetPackageSettings(int packageId, string settingsName) => _packageController.GetPackageSettings(packageId, settingsName);

    public PackageSettings GetPackageSettingsRecord(int userId, int packageId, string settingsName) => _packageController.GetPackageSettingsRecord(userId, packageId, settingsName);

    public int UpdatePackageSettings(PackageSettings settings) => _packageController.UpdatePackageSettings(settings);

    public bool SetDefaultTopPackage(int userId, int packageId) => _packageController.SetDefaultTopPackage(userId, packageId);

    public DataSet GetPackageAddons(int packageId) => _packageController.GetPackageAddons(packageId);

    public PackageAddonInfo[] GetPackageAddonsArray(int packageId) => _packageController.GetPackageAddonsArray(packageId);

    public PackageAddonInfo GetPackageAddon(int packageAddonId) => _packageController.GetPackageAddon(packageAddonId);

    public PackageResult AddPackageAddonById(int packageId, int addonPlanId, int quantity) => _packageController.AddPackageAddonById(packageId, addonPlanId, quantity);

    public PackageResult AddPackageAddon(PackageAddonInfo addon) => _packageController.AddPackageAddon(addon);

    public PackageResult AddPackageAddonLiteral(int packageId, int planId, int quantity, int statusId, DateTime purchaseDate, string comments) => _packageController.AddPackageAddonLiteral(packageId, planId, quantity, statusId, purchaseDate, comments);

    public PackageResult UpdatePackageAddon(PackageAddonInfo addon) => _packageController.UpdatePackageAddon(addon);

    public PackageResult UpdatePackageAddonLiteral(int packageAddonId, int planId, int quantity, int statusId, DateTime purchaseDate, string comments) => _packageController.UpdatePackageAddonLiteral(packageAddonId, planId, quantity, statusId, purchaseDate, comments);

    public int DeletePackageAddon(int packageAddonId) => _packageController.DeletePackageAddon(packageAddonId);

    public int DeletePackageAddonWithUserId(int packageAddonId, int deletedByUserId) => _packageController.DeletePackageAddonWithUserId(packageAddonId, deletedByUserId);

    public int DeleteSimilarPackageAddonsWithUserId(int packageAddonId, int deletedByUserId) => _packageController.DeleteSimilarPackageAddonsWithUserId(packageAddonId, deletedByUserId);

    public HostingAddOnCustomer[] GetHostingAddOnCustomers(int planId) => _packageController.GetHostingAddOnCustomers(planId);

    public HostingPlanCustomer[] GetHostingPlanCustomers(int planId) => _packageController.GetHostingPlanCustomers(planId);

    public int CheckAbilityOfPackageAddonChange(int packageAddonId, int packageId, int newAddonPlanId, int newQuantity, PackageStatus newStatus) => _packageController.CheckAbilityOfPackageAddonChange(packageAddonId, packageId, newAddonPlanId, newQuantity, newStatus);

    public DataSet GetSearchableServiceItemTypes() => _packageController.GetSearchableServiceItemTypes();

    public DataSet GetRawPackageItemsByType(int packageId, string itemTypeName, bool recursive) => _packageController.GetRawPackageItemsByType(packageId, itemTypeName, recursive);

    public DataSet GetRawPackageItemsPaged(int packageId, string groupName, string typeName, int serverId, bool recursive, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows) => _packageController.GetRawPackageItemsPaged(packageId, groupName, typeName, serverId, recursive, filterColumn, filterValue, sortColumn, startRow, maximumRows);

    public DataSet GetRawPackageItemsPagedFiltered(int packageId, string groupName, string typeName, int serverId, int serviceId, bool recursive, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows) => _packageController.GetRawPackageItemsPagedFiltered(packageId, groupName, typeName, serverId, serviceId, recursive, filterColumn, filterValue, sortColumn, startRow, maximumRows);

    public DataSet GetRawPackageItems(int packageId) => _packageController.GetRawPackageItems(packageId);

    public int DetachPackageItem(int itemId) => _packageController.DetachPackageItem(itemId);

    public int MovePackageItem(int itemId, int destinationServiceId) => _packageController.MovePackageItem(itemId, destinationServiceId);

    public int GetPackageItemServiceId(int itemId) => _packageController.GetPackageItemServiceId(itemId);

    public QuotaValueInfo GetPackageQuota(int packageId, string quotaName) => _packageController.GetPackageQuota(packageId, quotaName);

    public QuotaValueInfo GetLicenseQuota(string quotaName) => _packageController.GetLicenseQuota(quotaName);

    public int SendAccountSummaryLetter(int userId, string to, string cc) => _packageController.SendAccountSummaryLetter(userId, to, cc);

    public int SendPackageSummaryLetter(int packageId, string to, string cc) => _packageController.SendPackageSummaryLetter(packageId, to, cc);

    public string GetEvaluatedPackageTemplateBody(int packageId) => _packageController.GetEvaluatedPackageTemplateBody(packageId);

    public string GetEvaluatedAccountTemplateBody(int userId) => _packageController.GetEvaluatedAccountTemplateBody(userId);

    public PackageResult AddPackageWithResources(int userId, int planId, string spaceName, int statusId, bool sendLetter, bool createResources, string domainName, bool createWebSite, bool createFtpAccount, string ftpAccountName, bool createMailAccount, string hostName) => _packageController.AddPackageWithResources(userId, planId, spaceName, statusId, sendLetter, createResources, domainName, createWebSite, createFtpAccount, ftpAccountName, createMailAccount, hostName);

    public int CreateUserWizard(int parentPackageId, string username, string password, int roleId, string firstName, string lastName, string email, string secondaryEmail, bool htmlMail, bool sendAccountLetter, bool createPackage, int planId, bool sendPackageLetter, string domainName, bool tempDomain, bool createWebSite, bool createFtpAccount, string ftpAccountName, bool createMailAccount, string hostName, bool createZoneRecord) => _userCreationWizard.CreateUserWizard(parentPackageId, username, password, roleId, firstName, lastName, email, secondaryEmail, htmlMail, sendAccountLetter, createPackage, planId, sendPackageLetter, domainName, tempDomain, createWebSite, createFtpAccount, ftpAccountName, createMailAccount, hostName, createZoneRecord);

    public DataSet GetPackagesBandwidthPaged(int userId, int packageId, DateTime startDate, DateTime endDate, string sortColumn, int startRow, int maximumRows) => _packageController.GetPackagesBandwidthPaged(userId, packageId, startDate, endDate, sortColumn, startRow, maximumRows);

    public DataSet GetPackagesDiskspacePaged(int userId, int packageId, string sortColumn, int startRow, int maximumRows) => _packageController.GetPackagesDiskspacePaged(userId, packageId, sortColumn, startRow, maximumRows);

    public DataSet GetPackageBandwidth(int packageId, DateTime startDate, DateTime endDate) => _packageController.GetPackageBandwidth(packageId, startDate, endDate);

    public DataSet GetPackageDiskspace(int packageId) => _packageController.GetPackageDiskspace(packageId);

    public DataSet GetOverusageSummaryReport(int userId, int packageId, DateTime startDate, DateTime endDate) => _packageController.GetOverusageSummaryReport(userId, packageId, startDate, endDate);

    public DataSet GetDiskspaceOverusageDetailsReport(int userId, int packageId) => _packageController.GetDiskspaceOverusageDetailsReport(userId, packageId);

    public DataSet GetBandwidthOverusageDetailsReport(int userId, int packageId, DateTime startDate, DateTime endDate) => _packageController.GetBandwidthOverusageDetailsReport(userId, packageId, startDate, endDate);
}
