using TalleRex.EnterpriseServer.Base.Common;
using DataSet = System.Data.DataSet;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Code.Packages;
using TalleRex.EnterpriseServer.Code.Wiazards;
using SecurityContext = TalleRex.EnterpriseServer.Code.Common.SecurityContext;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.EnterpriseServer.ClientBuiltin;

/// <summary>
/// Wraps one esPackagesController and exposes each of its calls as an awaitable method. Calls whose
/// controller method is synchronous run through Task.Run, so the controller work and any database
/// access happen on a thread-pool thread, not on the caller's thread. Calls whose controller method
/// already returns a task are awaited directly. Exceptions thrown by the controller are rethrown to
/// the caller when it awaits, in both cases.
/// </summary>
public class esPackages
{
    /// <summary>
    /// Created once in the constructor and never reassigned, so every call on this instance goes to
    /// the same controller.
    /// </summary>
    private readonly esPackagesController _base;

    public esPackages(
        IPackageController packageController,
        IUserCreationWizard userCreationWizard,
        SecurityContext securityContext,
        ISystemController systemController
    )
    {
        // Each esPackages builds its own controller from the injected services. Two instances
        // therefore share those services, including the SecurityContext, but not the controller
        // object. Any per-call permission checks use whatever context was injected here.
        _base = new(packageController, userCreationWizard, securityContext, systemController);
    }

    /// <summary>
    /// Returns the list of hosting plans available for a user
    /// </summary>
    /// <param name="userId">User Id</param>
    /// <param name="inheritableByReseller">false - parent users hosting plans
    /// (applied to spaces), true - reseller's hosting plans (applied to users)</param>
    /// <returns>DataSet</returns>
    public async Task<DataSet> GetHostingPlansAsync(int userId, bool? inheritableByReseller, bool importAll)
        => await Task.Run(() => _base.GetHostingPlans(userId, inheritableByReseller, importAll));

    /// <summary>
    /// Typed counterpart of GetHostingPlansAsync with the same three arguments, for callers that
    /// want HostingPlanInfo objects rather than a DataSet.
    /// </summary>
    public async Task<HostingPlanInfo[]> GetHostingPlansArrayAsync(int userId, bool? inheritableByReseller, bool importAll)
        => await Task.Run(() => _base.GetHostingPlansArray(userId, inheritableByReseller, importAll));

    /// <summary>
    /// Returns the list of hosting addons available for a user
    /// </summary>
    /// <param name="userId">User Id</param>
    /// <param name="inheritableByReseller">false - parent users hosting plans
    /// (applied to spaces), true - reseller's hosting plans (applied to users)</param>
    /// <returns>DataSet</returns>
    public async Task<DataSet> GetHostingAddonsAsync(int userId, bool? inheritableByReseller, bool importAll)
        => await Task.Run(() => _base.GetHostingAddons(userId, inheritableByReseller, importAll));

    /// <summary>
    /// The controller method is already asynchronous, so it is awaited directly rather than wrapped
    /// in Task.Run like the DataSet variant above.
    /// </summary>
    public async Task<HostingAddonInfo[]> GetHostingAddonsArrayAsync(int userId, bool? inheritableByReseller, bool importAll)
        => await _base.GetHostingAddonsArray(userId, inheritableByReseller, importAll);

    /// <summary>
    /// Awaited directly because the controller returns a task.
    /// </summary>
    public async Task<bool> HasAvailableInheritableAddonsAsync(int userId)
        => await _base.HasAvailableInheritableAddons(userId);

    /// <summary>
    /// Awaited directly. The answer depends on the quantity passed, so check again with the exact
    /// quantity before adding the addon.
    /// </summary>
    public async Task<bool> AddonExceedsQuotaAsync(int packageId, int addonId, int quantity)
        => await _base.AddonExceedsQuota(packageId, addonId, quantity);

    /// <summary>
    /// Returns HostingPlanInfo object that represents a hosting plan
    /// </summary>
    /// <param name="planId">Hosting plan Id</param>
    /// <returns>HostingPlanInfo object that represents a hosting plan</returns>
    public async Task<HostingPlanInfo> GetHostingPlanAsync(int planId)
        => await Task.Run(() => _base.GetHostingPlan(planId));

    /// <summary>
    /// Runs the synchronous controller call on the thread pool.
    /// </summary>
    public async Task<PackagePlanSummary> GetPackagePlanSummaryAsync(int packageId)
        => await Task.Run(() => _base.GetPackagePlanSummary(packageId));

    /// <summary>
    /// Runs the synchronous controller call on the thread pool. The int returned is whatever the
    /// controller yields for the plan.
    /// </summary>
    public async Task<int> GetHostingPlanPackageIdAsync(int planId)
        => await Task.Run(() => _base.GetHostingPlanPackageId(planId));

    /// <summary>
    /// Paging and search values are passed through unchanged. Any validation of pageSize, pageIndex
    /// or searchColumn happens in the controller.
    /// </summary>
    public async Task<Base.Common.PagedData<DataSetQuotaValue>> GetHostingPlanOffersAsync(int packageId, int planId,
               int serverId, bool isO365Addon, int pageSize, int pageIndex,
               string searchInput, string searchColumn)
        => await _base.GetHostingPlanOffers(packageId, planId, serverId, isO365Addon, pageSize, pageIndex, searchInput, searchColumn);

    /// <summary>
    /// The controller result is awaited, then copied into an array so callers get a fixed-size
    /// snapshot.
    /// </summary>
    public async Task<DataSetQuotaGroup[]> GetHostingPlanQuotasWithoutOffersAsync(int packageId, int planId, int serverId)
        => (await _base.GetHostingPlanQuotasWithoutOffers(packageId, planId, serverId)).ToArray();

    /// <summary>
    /// Same pattern as above: await the controller task, then materialize the result with ToArray.
    /// </summary>
    public async Task<HostingPlanQuotaInfo[]> GetSelectedHostingPlanOffersAsync(int packageId, int planId, int serverId)
        => (await _base.GetSelectedHostingPlanOffers(packageId, planId, serverId)).ToArray();

    /// <summary>
    /// DataSet form of the plan quotas for the given package, plan and server.
    /// </summary>
    public async Task<DataSet> GetHostingPlanQuotasAsync(int packageId, int planId, int serverId)
        => await Task.Run(() => _base.GetHostingPlanQuotas(packageId, planId, serverId));


    /// <summary>
    /// Returns HostingPlanContext object that represents hosting plan quotas
    /// </summary>
    /// <param name="planId">Hosting plan Id</param>
    /// <returns>HostingPlanContext object</returns>
    public async Task<HostingPlanContext> GetHostingPlanContextAsync(int planId)
        => await Task.Run(() => _base.GetHostingPlanContext(planId));


    /// <summary>
    /// Gets array of hosting plans available to user
    /// </summary>
    /// <param name="userId">User ID</param>
    /// <param name="ownerId">User owner</param>
    /// <returns>HostingPlanInfo array</returns>
    public async Task<HostingPlanInfo[]> GetUserAvailableHostingPlansAsync(int userId, int ownerId)
        => (await Task.Run(() => _base.GetUserAvailableHostingPlans(userId, ownerId))).ToArray();

    /// <summary>
    /// The controller result is materialized into an array after the thread-pool call completes.
    /// </summary>
    public async Task<HostingPlanInfo[]> GetUserAvailableHostingAddonsAsync(int userId)
        => (await Task.Run(() => _base.GetUserAvailableHostingAddons(userId))).ToArray();

    /// <summary>
    /// Adds a new hosting plan.
    /// </summary>
    /// <param name="plan">HostingPlanInfo object that represents a hosting plan</param>
    public async Task<int> AddHostingPlanAsync(HostingPlanInfo plan)
        => await Task.Run(() => _base.AddHostingPlan(plan));

    /// <summary>
    /// Updates a hosting plan.
    /// </summary>
    /// <param name="plan">HostingPlanInfo object that represents a hosting plan</param>
    public async Task<PackageResult> UpdateHostingPlanAsync(HostingPlanInfo plan)
        => await Task.Run(() => _base.UpdateHostingPlan(plan));

    /// <summary>
    /// Deletes a hosting plan.
    /// </summary>
    /// <param name="planId">Hosting plan Id</param>
    /// <returns><2 - operation failed - hosting plan is in use. 2 - operation is successful. </returns>
    public async Task<int> DeleteHostingPlanAsync(int planId)
        => await Task.Run(() => _base.DeleteHostingPlan(planId));

    /// <summary>
    /// The group name is passed as given. Matching rules such as case sensitivity belong to the
    /// controller.
    /// </summary>
    public async Task<bool> CheckResourceGroupExistsInHostigPlansAsync(string groupName)
        => await Task.Run(() => _base.CheckResourceGroupExistsInHostigPlans(groupName));

    /// <summary>
    /// Addons are passed as HostingPlanInfo, the same type used for hosting plans.
    /// </summary>
    public async Task<int> AddHostingAddonAsync(HostingPlanInfo plan)
        => await Task.Run(() => _base.AddHostingAddon(plan));

    /// <summary>
    /// Addon update also takes HostingPlanInfo and returns a PackageResult, mirroring
    /// UpdateHostingPlanAsync.
    /// </summary>
    public async Task<PackageResult> UpdateHostingAddonAsync(HostingPlanInfo plan)
        => await Task.Run(() => _base.UpdateHostingAddon(plan));

    /// <summary>
    /// The meaning of the returned int is set by the controller, like DeleteHostingPlanAsync.
    /// </summary>
    public async Task<int> DeleteHostingAddonAsync(int planId)
        => await Task.Run(() => _base.DeleteHostingAddon(planId));

    /// <summary>
    /// Returns packages for specified user
    /// </summary>
    /// <param name="userId">User Id</param>
    /// <returns>PackageInfo[]</returns>
    public async Task<PackageInfo[]> GetPackagesAsync(int userId)
        => (await Task.Run(() => _base.GetPackages(userId))).ToArray();

    /// <summary>
    /// Unlike GetPackagesAsync, this returns only ids. The result is copied into an array.
    /// </summary>
    public async Task<int[]> GetPackageIdsNoRecurseAsync(int userId)
        => (await Task.Run(() => _base.GetPackageIdsNoRecurse(userId))).ToArray();

    /// <summary>
    /// Returns packages including nested ones
    /// </summary>
    /// <param name="packageId">Spce Id</param>
    /// <returns>DataSet</returns>
    public async Task<DataSet> GetNestedPackagesSummaryAsync(int packageId)
        => await Task.Run(() => _base.GetNestedPackagesSummary(packageId));

    /// <summary>
    /// Returns raw packages list that belong to the specified user
    /// </summary>
    /// <param name="userId">User id</param>
    /// <returns>DataSet containing raw packages information</returns>
    public async Task<DataSet> GetRawPackagesAsync(int userId)
        => await Task.Run(() => _base.GetRawPackages(userId));

    /// <summary>
    /// Awaited directly. A null startDateTime is passed through to the controller as is.
    /// </summary>
    public async Task<bool> GetPackageAddonsHistoryExistsForTicketAsync(string ticketId, DateTime? startDateTime)
        => await _base.GetPackageAddonsHistoryExistsForTicket(ticketId, startDateTime);

    /// <summary>
    /// startRow and maximumRows are passed through unchanged. The controller decides how
    /// out-of-range values are handled.
    /// </summary>
    public async Task<DataSet> SearchServiceItemsPagedAsync(int userId, int itemTypeId, string filterValue,
        string sortColumn, int startRow, int maximumRows)
        => await Task.Run(() => _base.SearchServiceItemsPaged(userId, itemTypeId, filterValue, sortColumn, startRow, maximumRows));

    /// <summary>
    /// All filter, sort and paging arguments go to the controller in the same order as declared
    /// here. Keep the order in step if either signature changes.
    /// </summary>
    public async Task<DataSet> GetSearchObjectAsync(int userId, string filterColumn, string filterValue,
        int statusId, int roleId, string sortColumn, int startRow, int maximumRows, string colType, string fullType)
        => await Task.Run(() => _base.GetSearchObject(userId, filterColumn, filterValue, statusId, roleId, sortColumn, startRow, maximumRows, colType, fullType));

    /// <summary>
    /// Free-text search scoped by userId. The filter value is passed unmodified.
    /// </summary>
    public async Task<DataSet> GetTextSearchObjectAsync(int userId, string filterValue)
        => await Task.Run(() => _base.GetTextSearchObject(userId, filterValue));

    /// <summary>
    /// Quick-find variant of GetSearchObjectAsync. It takes no startRow, so only maximumRows limits
    /// the result.
    /// </summary>
    public async Task<DataSet> GetSearchObjectQuickFindAsync(int userId, string filterColumn, string filterValue,
        int statusId, int roleId, string sortColumn, int maximumRows, string colType, string fullType)
        => await Task.Run(() => _base.GetSearchObjectQuickFind(userId, filterColumn, filterValue, statusId, roleId, sortColumn, maximumRows, colType, fullType));

    /// <summary>
    /// Returns raw packages filtered paginated
    /// </summary>
    /// <param name="FilterValue">Filter value</param>
    /// <param name="MaximumRows">Maximum rows</param>
    /// <returns>DataSet containing filtered packages</returns>
    public async Task<DataSet> GetSearchTableByColumnsAsync(string PagedStored, string FilterValue, int MaximumRows, bool Recursive, int PoolID, int ServerID, int StatusID, int PlanID, int OrgID, string ItemTypeName, string GroupName, int packageId, string VPSType, int RoleID, int UserID, string FilterColumns)
        => await Task.Run(() => _base.GetSearchTableByColumns(PagedStored, FilterValue, MaximumRows, Recursive, PoolID, ServerID, StatusID, PlanID, OrgID, ItemTypeName, GroupName, packageId, VPSType, RoleID, UserID, FilterColumns));

    /// <summary>
    /// Paging arguments are forwarded unchanged to the controller.
    /// </summary>
    public async Task<DataSet> GetPackagesPagedAsync(int userId, string filterColumn, string filterValue,
        string sortColumn, int startRow, int maximumRows)
        => await Task.Run(() => _base.GetPackagesPaged(userId, filterColumn, filterValue, sortColumn, startRow, maximumRows));

    /// <summary>
    /// Returns packages patinated
    /// </summary>
    /// <param name="packageId">Parent pacakge Id</param>
    /// <param name="filterColumn">Column to filter</param>
    /// <param name="filterValue">Value to filter</param>
    /// <param name="statusId">Package status id</param>
    /// <param name="planId">Hosting plan Id</param>
    /// <param name="serverId">Server Id</param>
    /// <param name="sortColumn">Column to sort by</param>
    /// <param name="startRow">Start row</param>
    /// <param name="maximumRows">Maximum rows</param>
    /// <returns></returns>
    public async Task<DataSet> GetNestedPackagesPagedAsync(int packageId, string filterColumn, string filterValue,
        int statusId, int planId, int serverId, string sortColumn, int startRow, int maximumRows)
        => await Task.Run(() => _base.GetNestedPackagesPaged(packageId, filterColumn, filterValue, statusId, planId, serverId, sortColumn, startRow, maximumRows));

    /// <summary>
    /// Returns packages including nested ones
    /// </summary>
    /// <param name="packageId">Package Id</param>
    /// <returns>PackageInfo[]</returns>
    public async Task<PackageInfo[]> GetPackagePackagesAsync(int packageId)
        => (await Task.Run(() => _base.GetPackagePackages(packageId))).ToArray();

    /// <summary>
    /// Serice ID by package Id and group name
    /// </summary>
    public async Task<int> GetPackageServiceIdAsync(int packageId, string groupName)
        => await Task.Run(() => _base.GetPackageServiceId(packageId, groupName));

    /// <summary>
    /// Looks up the service by quota group rather than resource group. The int result comes
    /// straight from the controller.
    /// </summary>
    public async Task<int> GetPackageServiceIdByQuotaGroupAsync(int packageId, string groupName)
        => await Task.Run(() => _base.GetPackageServiceIdByQuotaGroup(packageId, groupName));

    /// <summary>
    /// Serices ID array by package Id and group name
    /// </summary>
    public async Task<int[]> GetPackageServiceIdsAsync(int packageId, string groupName)
        => (await Task.Run(() => _base.GetPackageServiceIds(packageId, groupName))).ToArray();

    /// <summary>
    /// List of IDs of service available for cluster interface
    /// </summary>
    /// <param name="packageId">Package Id</param>
    /// <param name="groupName">Resource group name</param>
    /// <returns></returns>
    public async Task<int[]> GetPackageServiceIdsAsClusterAsync(int packageId, string groupName)
        => await Task.Run(() => _base.GetPackageServiceIdsAsCluster(packageId, groupName));

    /// <summary>
    /// Dynamic loading of cluster components
    /// </summary>
    /// <param name="packageId">Package Id</param>
    /// <param name="groupName">Resource group name</param>
    /// <returns></returns>
    public async Task<int[]> GetAllPackageServiceIdsDynamicAsync(int packageId, string groupName)
        => await Task.Run(() => _base.GetAllPackageServiceIdsDynamic(packageId, groupName));


    /// <summary>
    /// ID service printed on the parent spaces
    /// </summary>
    /// <param name="parentPackageId">Parent space package ID</param>
    /// <param name="groupName">Resource group name</param>
    /// <returns></returns>
    public async Task<int> GetPackageServiceIDByParentPackageIdAndGroupNameAsync(int parentPackageId, string groupName)
        => await Task.Run(() => _base.GetPackageServiceIDByParentPackageIdAndGroupName(parentPackageId, groupName));

    /// <summary>
    /// Returns packages for specified user
    /// </summary>
    /// <param name="userId">User Id</param>
    /// <returns>PackageInfo[]</returns>
    public async Task<PackageInfo[]> GetMyPackagesAsync(int userId)
        => (await Task.Run(() => _base.GetMyPackages(userId))).ToArray();

    /// <summary>
    /// Returns raw packages list that belong to the specified user
    /// </summary>
    /// <param name="userId">User id</param>
    /// <returns>DataSet containing raw packages information</returns>
    public async Task<DataSet> GetRawMyPackagesAsync(int userId)
        => await Task.Run(() => _base.GetRawMyPackages(userId));

    /// <summary>
    /// Returns the top available space (or user's own space)
    /// </summary>
    /// <param name="userId">User ID</param>
    /// <returns>Default PackageInfo</returns>
    public async Task<int> GetDefaultPackageIdAsync(int userId)
        => await _base.GetDefaultPackageId(userId);

    /// <summary>
    /// Gets the package
    /// </summary>
    /// <param name="packageId">Package ID</param>
    /// <returns>Package data</returns>
    public async Task<PackageInfo> GetPackageAsync(int packageId)
        => await Task.Run(() => _base.GetPackage(packageId));


    /// <summary>
    /// Returns package owner ID.
    /// </summary>
    /// <param name="packageId">Package ID</param>
    /// <returns>Package owner ID</returns>
    public async Task<int> GetPackageOwnerIdAsync(int packageId)
        => await Task.Run(() => _base.GetPackageOwnerId(packageId));

    /// <summary>
    /// Returns PackageInfo[] that represents the list of user packages
    /// </summary>
    /// <param name="packageIds">Packages Ids to retrieve</param>
    /// <returns>PackageInfo[]</returns>
    public async Task<PackageInfo[]> GetPackagesByIdsAsync(int[] packageIds)
        => await Task.Run(() => _base.GetPackagesByIds(packageIds));

    /// <summary>
    /// excludeMSOQuotas defaults to false, so callers that omit it get the context without that
    /// exclusion.
    /// </summary>
    public async Task<PackageContext> GetPackageContextAsync(int packageId, bool excludeMSOQuotas = false)
        => await Task.Run(() => _base.GetPackageContext(packageId, excludeMSOQuotas));

    /// <summary>
    /// Returns the DataSet from the controller as is.
    /// </summary>
    public async Task<DataSet> GetPackageQuotasAsync(int packageId)
        => await Task.Run(() => _base.GetPackageQuotas(packageId));

    /// <summary>
    /// Sibling of GetPackageQuotasAsync. Which rows count as not overridden is decided by the
    /// controller.
    /// </summary>
    public async Task<DataSet> GetNotOverriddenPackageQuotasAsync(int packageId)
        => await Task.Run(() => _base.GetNotOverriddenPackageQuotas(packageId));

    /// <summary>
    /// Gets package quotas for edit
    /// </summary>
    /// <param name="packageId">Package ID</param>
    /// <returns>DataSet with package quotas for edit</returns>
    public async Task<DataSet> GetPackageQuotasForEditAsync(int packageId)
        => await Task.Run(() => _base.GetPackageQuotasForEdit(packageId));

    /// <summary>
    /// The controller task is awaited, then its result is copied into an array.
    /// </summary>
    public async Task<HostingPlanQuotaInfo[]> GetSelectedPackageOffersAsync(int packageId)
        => (await _base.GetSelectedPackageOffers(packageId)).ToArray();

    /// <summary>
    /// Paging and search values are passed through unchanged, as in GetHostingPlanOffersAsync.
    /// </summary>
    public async Task<Base.Common.PagedData<DataSetQuotaValue>> GetPackageOffersAsync(int packageId, bool isO365Addon,
               int pageSize, int pageIndex, string searchInput, string searchColumn)
        => await _base.GetPackageOffers(packageId, isO365Addon, pageSize, pageIndex, searchInput, searchColumn);

    /// <summary>
    /// The controller task is awaited, then its groups are copied into an array.
    /// </summary>
    public async Task<DataSetQuotaGroup[]> GetPackageQuotasWithoutOffersAsync(int packageId)
        => (await _base.GetPackageQuotasWithoutOffers(packageId)).ToArray();

    /// <summary>
    /// The usage value is returned as the controller computes it.
    /// </summary>
    public async Task<int> GetPackageQuotaUsageAsync(int packageId, int quotaId)
        => await Task.Run(() => _base.GetPackageQuotaUsage(packageId, quotaId));

    /// <summary>
    /// Usage is per plan and quota and comes back as an array from the controller.
    /// </summary>
    public async Task<HostingPlanQuotaUsage[]> GetPlanQuotaUsageAsync(int planId, int quotaId)
        => await Task.Run(() => _base.GetPlanQuotaUsage(planId, quotaId));

    /// <summary>
    /// Adds a new package
    /// </summary>
    /// <param name="userId">User ID</param>
    /// <param name="planId">Hosting plan ID</param>
    /// <param name="packageName">Package name</param>
    /// <param name="packageComments">Package comments</param>
    /// <param name="statusId">Package status id</param>
    /// <param name="purchaseDate">Package purchase date</param>
    /// <returns>PackageResult</returns>
    public async Task<PackageResult> AddPackageAsync(int userId, int planId, string packageName,
        string packageComments, int statusId, DateTime purchaseDate)
        => await Task.Run(() => _base.AddPackage(userId, planId, packageName, packageComments, statusId, purchaseDate));

    /// <summary>
    /// Updates existing package
    /// </summary>
    /// <param name="package">PackageInfo</param>
    /// <returns>PackageResult</returns>
    public async Task<PackageResult> UpdatePackageAsync(PackageInfo package)
        => await Task.Run(() => _base.UpdatePackage(package));

    /// <summary>
    /// Field-by-field form of UpdatePackageAsync. Note that the parameter order differs from
    /// AddPackageAsync, with statusId and planId before purchaseDate.
    /// </summary>
    public async Task<PackageResult> UpdatePackageLiteralAsync(int packageId, int statusId, int planId,
        DateTime purchaseDate, string packageName, string packageComments)
        => await Task.Run(() => _base.UpdatePackageLiteral(packageId, statusId, planId, purchaseDate, packageName, packageComments));

    /// <summary>
    /// Updates only the name and comments, not status, plan or purchase date.
    /// </summary>
    public async Task<int> UpdatePackageNameAsync(int packageId, string packageName, string packageComments)
        => await Task.Run(() => _base.UpdatePackageName(packageId, packageName, packageComments));

    /// <summary>
    /// resourceGroupName selects which of the package's services is switched to serviceId.
    /// </summary>
    public async Task<int> SwitchPackageServiceAsync(int packageId, int serviceId, string resourceGroupName)
        => await Task.Run(() => _base.SwitchPackageService(packageId, serviceId, resourceGroupName));

    /// <summary>
    /// Update package reseller data (plan Id, parenet package Id)
    /// </summary>
    /// <param name="packageId">Package Id being updated</param>
    /// <param name="parentPackageId">Parent package Id</param>
    /// <param name="planId">Plan Id</param>
    /// <returns></returns>
    public async Task<int> UpdatePackageResellerDataAsync(int packageId, int parentPackageId, int planId)
        => await Task.Run(() => _base.UpdatePackageResellerData(packageId, parentPackageId, planId));

    /// <summary>
    /// Deletes package
    /// </summary>
    /// <param name="packageId">Package Id</param>
    /// <returns>Result code, value less than 0 means error. Value - 2 means that operation getting failed because package is in use.</returns>
    public async Task<int> DeletePackageAsync(int packageId, int[] organizationIdsForLeaveO365Users, bool deleteSpaceDirectory)
        => await Task.Run(() => _base.DeletePackage(packageId, organizationIdsForLeaveO365Users, deleteSpaceDirectory));

    /// <summary>
    /// Changes package status
    /// </summary>
    /// <param name="packageId">Package Id</param>
    /// <param name="status">New status</param>
    /// <returns>Result code, value less than 0 means error. Value - 2 means that operation getting failed because package is in use.</returns>
    public async Task<int> ChangePackageStatusAsync(int packageId, PackageStatus status)
        => await Task.Run(() => _base.ChangePackageStatus(packageId, status));

    /// <summary>
    /// Returns no value. Completion and any exception are seen only when the returned task is
    /// awaited.
    /// </summary>
    public async Task DistributePackageServicesAsync(int serverId)
        => await Task.Run(() => _base.DistributePackageServices(serverId));


    /// <summary>
    /// Gets evaluated package template
    /// </summary>
    /// <param name="userId">User Id</param>
    /// <param name="packageId">Package Id</param>
    /// <param name="template">Template</param>
    /// <returns>Evaluated template</returns>
    public async Task<string> EvaluateUserPackageTempateAsync(int userId, int packageId, string template)
        => await Task.Run(() => _base.EvaluateUserPackageTempate(userId, packageId, template));

    /// <summary>
    /// Returns the data set containing package settings.
    /// </summary>
    /// <param name="packageId">Package's ID</param>
    /// <param name="settingsName">Settings name</param>
    /// <returns>Package settings object.</returns>
    public async Task<PackageSettings> GetPackageSettingsAsync(int packageId, string settingsName)
        => await Task.Run(() => _base.GetPackageSettings(packageId, settingsName));

    /// <summary>
    /// Returns the data set containing package settings.
    /// </summary>
    /// <param name="userId">User ID</param>
    /// <param name="packageId">Package's ID</param>
    /// <param name="settingsName">Settings name</param>
    /// <returns>Package settings object.</returns>
    public async Task<PackageSettings> GetPackageSettingsRecordAsync(int userId, int packageId, string settingsName)
        => await Task.Run(() => _base.GetPackageSettingsRecord(userId, packageId, settingsName));

    /// <summary>
    /// Update the package settings.
    /// </summary>
    /// <param name="settings">Package settings object</param>
    public async Task<int> UpdatePackageSettingsAsync(PackageSettings settings)
        => await Task.Run(() => _base.UpdatePackageSettings(settings));

    /// <summary>
    /// The bool is the controller's result, passed through unchanged.
    /// </summary>
    public async Task<bool> SetDefaultTopPackageAsync(int userId, int packageId)
        => await Task.Run(() => _base.SetDefaultTopPackage(userId, packageId));

    /// <summary>
    /// DataSet form. GetPackageAddonsArrayAsync below returns the same data as typed objects.
    /// </summary>
    public async Task<DataSet> GetPackageAddonsAsync(int packageId)
        => await Task.Run(() => _base.GetPackageAddons(packageId));

    /// <summary>
    /// Typed counterpart of GetPackageAddonsAsync.
    /// </summary>
    public async Task<PackageAddonInfo[]> GetPackageAddonsArrayAsync(int packageId)
        => await Task.Run(() => _base.GetPackageAddonsArray(packageId));

    /// <summary>
    /// Looks up a single addon by its package-addon id, not by the addon plan id.
    /// </summary>
    public async Task<PackageAddonInfo> GetPackageAddonAsync(int packageAddonId)
        => await Task.Run(() => _base.GetPackageAddon(packageAddonId));

    /// <summary>
    /// Adds an addon by plan id and quantity, without a PackageAddonInfo.
    /// </summary>
    public async Task<PackageResult> AddPackageAddonByIdAsync(int packageId, int addonPlanId, int quantity)
        => await Task.Run(() => _base.AddPackageAddonById(packageId, addonPlanId, quantity));

    /// <summary>
    /// Takes a populated PackageAddonInfo object.
    /// </summary>
    public async Task<PackageResult> AddPackageAddonAsync(PackageAddonInfo addon)
        => await Task.Run(() => _base.AddPackageAddon(addon));

    /// <summary>
    /// Field-by-field form of AddPackageAddonAsync.
    /// </summary>
    public async Task<PackageResult> AddPackageAddonLiteralAsync(int packageId, int planId, int quantity,
        int statusId, DateTime purchaseDate, string comments)
        => await Task.Run(() => _base.AddPackageAddonLiteral(packageId, planId, quantity, statusId, purchaseDate, comments));

    /// <summary>
    /// Takes a populated PackageAddonInfo object.
    /// </summary>
    public async Task<PackageResult> UpdatePackageAddonAsync(PackageAddonInfo addon)
        => await Task.Run(() => _base.UpdatePackageAddon(addon));

    /// <summary>
    /// Field-by-field form of UpdatePackageAddonAsync, keyed by packageAddonId.
    /// </summary>
    public async Task<PackageResult> UpdatePackageAddonLiteralAsync(int packageAddonId, int planId, int quantity,
        int statusId, DateTime purchaseDate, string comments)
        => await Task.Run(() => _base.UpdatePackageAddonLiteral(packageAddonId, planId, quantity, statusId, purchaseDate, comments));

    /// <summary>
    /// The meaning of the returned int is set by the controller.
    /// </summary>
    public async Task<int> DeletePackageAddonAsync(int packageAddonId)
        => await Task.Run(() => _base.DeletePackageAddon(packageAddonId));

    /// <summary>
    /// Same as DeletePackageAddonAsync, but also passes the id of the user performing the deletion.
    /// </summary>
    public async Task<int> DeletePackageAddonWithUserIdAsync(int packageAddonId, int deletedByUserId)
        => await Task.Run(() => _base.DeletePackageAddonWithUserId(packageAddonId, deletedByUserId));

    /// <summary>
    /// Targets the addons the controller treats as similar to packageAddonId, not only that one
    /// addon.
    /// </summary>
    public async Task<int> DeleteSimilarPackageAddonsWithUserIdAsync(int packageAddonId, int deletedByUserId)
        => await Task.Run(() => _base.DeleteSimilarPackageAddonsWithUserId(packageAddonId, deletedByUserId));

    /// <summary>
    /// Lists the customers of an addon plan, as returned by the controller.
    /// </summary>
    public async Task<HostingAddOnCustomer[]> GetHostingAddOnCustomersAsync(int planId)
        => await Task.Run(() => _base.GetHostingAddOnCustomers(planId));

    /// <summary>
    /// Lists the customers of a hosting plan, as returned by the controller.
    /// </summary>
    public async Task<HostingPlanCustomer[]> GetHostingPlanCustomersAsync(int planId)
        => await Task.Run(() => _base.GetHostingPlanCustomers(planId));

    /// <summary>
    /// Takes the proposed addon plan, quantity and status and returns the controller's result code.
    /// It is meant to be checked before calling UpdatePackageAddonAsync.
    /// </summary>
    public async Task<int> CheckAbilityOfPackageAddonChangeAsync(
        int packageAddonId, int packageId, int newAddonPlanId, int newQuantity, PackageStatus newStatus)
        => await Task.Run(() => _base.CheckAbilityOfPackageAddonChange(packageAddonId, packageId, newAddonPlanId, newQuantity, newStatus));

    /// <summary>
    /// Takes no arguments. The set of searchable types comes entirely from the controller.
    /// </summary>
    public async Task<DataSet> GetSearchableServiceItemTypesAsync()
        => await Task.Run(() => _base.GetSearchableServiceItemTypes());

    /// <summary>
    /// When recursive is true, the controller is asked to include nested packages.
    /// </summary>
    public async Task<DataSet> GetRawPackageItemsByTypeAsync(int packageId, string itemTypeName,
        bool recursive)
        => await Task.Run(() => _base.GetRawPackageItemsByType(packageId, itemTypeName, recursive));

    /// <summary>
    /// Ten arguments are forwarded by position. Keep their order identical to the controller's
    /// signature.
    /// </summary>
    public async Task<DataSet> GetRawPackageItemsPagedAsync(int packageId, string groupName,
        string typeName, int serverId, bool recursive, string filterColumn, string filterValue,
        string sortColumn, int startRow, int maximumRows)
        => await Task.Run(() => _base.GetRawPackageItemsPaged(packageId, groupName, typeName, serverId, recursive, filterColumn, filterValue, sortColumn, startRow, maximumRows));

    /// <summary>
    /// Same as GetRawPackageItemsPagedAsync with an extra serviceId inserted after serverId. Watch
    /// the argument order.
    /// </summary>
    public async Task<DataSet> GetRawPackageItemsPagedFilteredAsync(int packageId, string groupName,
        string typeName, int serverId, int serviceId, bool recursive, string filterColumn, string filterValue,
        string sortColumn, int startRow, int maximumRows)
        => await Task.Run(() => _base.GetRawPackageItemsPagedFiltered(packageId, groupName, typeName, serverId, serviceId, recursive, filterColumn, filterValue, sortColumn, startRow, maximumRows));

    /// <summary>
    /// Returns the raw items for one package as a DataSet.
    /// </summary>
    public async Task<DataSet> GetRawPackageItemsAsync(int packageId)
        => await Task.Run(() => _base.GetRawPackageItems(packageId));

    /// <summary>
    /// The meaning of the returned int is set by the controller.
    /// </summary>
    public async Task<int> DetachPackageItemAsync(int itemId)
        => await Task.Run(() => _base.DetachPackageItem(itemId));

    /// <summary>
    /// The item is moved to the destination service given by destinationServiceId.
    /// </summary>
    public async Task<int> MovePackageItemAsync(int itemId, int destinationServiceId)
        => await Task.Run(() => _base.MovePackageItem(itemId, destinationServiceId));

    /// <summary>
    /// Returns the service id currently linked to the item.
    /// </summary>
    public async Task<int> GetPackageItemServiceIdAsync(int itemId)
        => await Task.Run(() => _base.GetPackageItemServiceId(itemId));

    /// <summary>
    /// Looks up one quota for the package by name.
    /// </summary>
    public async Task<QuotaValueInfo> GetPackageQuotaAsync(int packageId, string quotaName)
        => await Task.Run(() => _base.GetPackageQuota(packageId, quotaName));

    /// <summary>
    /// Takes no package or user, only the quota name.
    /// </summary>
    public async Task<QuotaValueInfo> GetLicenseQuotaAsync(string quotaName)
        => await Task.Run(() => _base.GetLicenseQuota(quotaName));

    /// <summary>
    /// to and cc are passed through as given. Address handling happens in the controller.
    /// </summary>
    public async Task<int> SendAccountSummaryLetterAsync(int userId, string to, string cc)
        => await Task.Run(() => _base.SendAccountSummaryLetter(userId, to, cc));

    /// <summary>
    /// Package-level counterpart of SendAccountSummaryLetterAsync.
    /// </summary>
    public async Task<int> SendPackageSummaryLetterAsync(int packageId, string to, string cc)
        => await Task.Run(() => _base.SendPackageSummaryLetter(packageId, to, cc));

    /// <summary>
    /// Returns the letter body as text, for example to preview what SendPackageSummaryLetterAsync
    /// would send.
    /// </summary>
    public async Task<string> GetEvaluatedPackageTemplateBodyAsync(int packageId)
        => await Task.Run(() => _base.GetEvaluatedPackageTemplateBody(packageId));

    /// <summary>
    /// Account-level counterpart of GetEvaluatedPackageTemplateBodyAsync.
    /// </summary>
    public async Task<string> GetEvaluatedAccountTemplateBodyAsync(int userId)
        => await Task.Run(() => _base.GetEvaluatedAccountTemplateBody(userId));

    /// <summary>
    /// Twelve positional arguments, several of them adjacent bools. Swapping two would compile
    /// silently, so keep the order in step with the controller.
    /// </summary>
    public async Task<PackageResult> AddPackageWithResourcesAsync(int userId, int planId,
        string spaceName, int statusId, bool sendLetter, bool createResources, string domainName,
        bool createWebSite, bool createFtpAccount, string ftpAccountName, bool createMailAccount,
        string hostName)
        => await Task.Run(() => _base.AddPackageWithResources(userId, planId, spaceName, statusId, sendLetter, createResources, domainName, createWebSite, createFtpAccount, ftpAccountName, createMailAccount, hostName));

    /// <summary>
    /// Twenty-one positional arguments, many of them adjacent bools or strings, forwarded in
    /// declaration order. A reordering here would compile and silently change behaviour.
    /// </summary>
    public async Task<int> CreateUserWizardAsync(int parentPackageId, string username, string password, int roleId,
        string firstName, string lastName, string email, string secondaryEmail, bool htmlMail,
        bool sendAccountLetter, bool createPackage, int planId, bool sendPackageLetter, string domainName,
        bool tempDomain, bool createWebSite, bool createFtpAccount, string ftpAccountName, bool createMailAccount,
        string hostName, bool createZoneRecord)
        => await Task.Run(() => _base.CreateUserWizard(parentPackageId, username, password, roleId,
            firstName, lastName, email, secondaryEmail, htmlMail, sendAccountLetter, createPackage,
            planId, sendPackageLetter, domainName, tempDomain, createWebSite, createFtpAccount, ftpAccountName,
            createMailAccount, hostName, createZoneRecord));

    /// <summary>
    /// Gets space's bandwidth statistics summary
    /// </summary>
    /// <param name="userId">User Id</param>
    /// <param name="packageId">Package Id</param>
    /// <param name="startDate">Start date</param>
    /// <param name="endDate">End date</param>
    /// <returns>DataSet containing bandwidth summary information for the specified space</returns>
    public async Task<DataSet> GetPackagesBandwidthPagedAsync(int userId, int packageId, DateTime startDate,
        DateTime endDate, string sortColumn, int startRow, int maximumRows)
        => await Task.Run(() => _base.GetPackagesBandwidthPaged(userId, packageId, startDate, endDate, sortColumn, startRow, maximumRows));

    /// <summary>
    /// Gets space's HDD statistics summary
    /// </summary>
    /// <param name="userId">User Id</param>
    /// <param name="packageId">Package Id</param>
    /// <returns>DataSet containing disk space summary information for the specified space</returns>
    public async Task<DataSet> GetPackagesDiskspacePagedAsync(int userId, int packageId,
        string sortColumn, int startRow, int maximumRows)
        => await Task.Run(() => _base.GetPackagesDiskspacePaged(userId, packageId, sortColumn, startRow, maximumRows));

    /// <summary>
    /// Gets space's bandwidth history
    /// </summary>
    /// <param name="packageId">Package Id</param>
    /// <param name="startDate">Start date</param>
    /// <param name="endDate">End date</param>
    /// <returns></returns>
    public async Task<DataSet> GetPackageBandwidthAsync(int packageId, DateTime startDate, DateTime endDate)
        => await Task.Run(() => _base.GetPackageBandwidth(packageId, startDate, endDate));

    /// <summary>
    /// Gets space's HDD history
    /// </summary>
    /// <param name="packageId">Space's PackageId</param>
    /// <returns></returns>
    public async Task<DataSet> GetPackageDiskspaceAsync(int packageId)
        => await Task.Run(() => _base.GetPackageDiskspace(packageId));

    /// <summary>
    /// The date range applies to the report. The DataSet is returned unchanged.
    /// </summary>
    public async Task<DataSet> GetOverusageSummaryReportAsync(int userId, int packageId, DateTime startDate, DateTime endDate)
        => await Task.Run(() => _base.GetOverusageSummaryReport(userId, packageId, startDate, endDate));

    /// <summary>
    /// Takes no date range, unlike the bandwidth report.
    /// </summary>
    public async Task<DataSet> GetDiskspaceOverusageDetailsReportAsync(int userId, int packageId)
        => await Task.Run(() => _base.GetDiskspaceOverusageDetailsReport(userId, packageId));

    /// <summary>
    /// Bandwidth counterpart of the disk-space details report. It takes a date range.
    /// </summary>
    public async Task<DataSet> GetBandwidthOverusageDetailsReportAsync(int userId, int packageId, DateTime startDate, DateTime endDate)
        => await Task.Run(() => _base.GetBandwidthOverusageDetailsReport(userId, packageId, startDate, endDate));
}
