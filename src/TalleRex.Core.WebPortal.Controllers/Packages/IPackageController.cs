namespace TalleRex.Core.WebPortal.Controllers.Packages
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Packages;
    using TalleRex.Core.WebPortal.Dto.Packages.SpaceSettings;
    using TalleRex.Core.WebPortal.Dto.Server;
    using TalleRex.Core.WebPortal.Dto.Shared;
    using TalleRex.Core.WebPortal.Dto.Users;

    /// <summary>
    /// Actions of the WebPortal server's PackageController, called by the client through its proxy.
    /// </summary>
    public interface IPackageController
    {
        Task<PackageContextUi> GetPackageContext(int packageId);

        Task<PackageDetailsUi> GetPackageDetails(int packageId);

        Task<int> GetPackageOwner(int packageId);

        Task<PackageResultUi> UpdatePackageDetails(PackageDetailsUi packageDetails);

        Task SetDefaultTopPackage(int selectedUserId, int packageId);

        Task ChangePackageStatus(int packageId, PackageStatusUi status);

        Task<TablePagedDataUi<ServiceItemRow>> GetPackageServiceItemsPaged(ServiceItemsTablePagedFilter filter);

        Task DetachPackageItem(int itemId);

        /// <summary>The lists of inherited plans and add-ons leave importAll out: plans for import are not asked for by default.</summary>
        Task<HostingPlanInfoRow[]> GetHostingPlansArray(int userId, bool? inheritableByReseller, bool importAll = false);

        Task<PackageDetailsUi[]> GetMyPackages(int userId);

        Task<HostingPlanEditModel> GetHostingPlan(int planId);

        Task<HostingAddonEditModel> GetHostingAddon(int addonId);

        Task<ServerShortInfoUi[]> GetRawAllServers();

        Task<HostingAddonInfoUi[]> GetHostingAddonsArray(int userId, bool? inheritableByReseller, bool importAl = false);

        Task<bool> HasAvailableInheritableAddons(int userId);

        Task<HostingAddOnCustomerUi[]> GetHostingAddOnCustomers(int planId);

        Task<HostingPlanCustomerUi[]> GetHostingPlanCustomers(int planId);

        Task DeleteHostingPlan(int planId);

        Task DeleteHostingAddon(int addonId);

        Task<HostingPlanResultUi> SaveHostingPlan(HostingPlanEditModel model, bool shouldCopyCurrentHostingPlan, bool shouldImportInheritedHostingPlan);

        Task<int> SaveHostingAddon(HostingAddonEditModel model, bool shouldCopyCurrentHostingAddon, bool shouldImportInheritedHostingAddon);

        Task<PackageIPAddressUi[]> GetPackageUnassignedIPAddresses(int packageId, int orgItemId, IPAddressPoolUi ipAddressPool);

        Task<ProviderInfoUi> GetPackageServiceProvider(int packageId, ResourceGroupsUi resourceGroupUi);

        Task<int> GetPackageServiceId(int packageId, ResourceGroupsUi resourceGroupUi);

        Task<string> GetResourceGroupString(ResourceGroupsUi resourceGroupUi);

        Task<PackageDetailsUi> GetPackageByResellerId(int? userId);

        Task<PackageAddonInfoUi> GetPackageAddon(int packageAddonId);

        Task<PackageResultUi> AddPackageWithResources(int userId, HostingSpaceCreateUi hostingSpaceUi);

        Task<HostingSpaceCreateConfigureInfoUi> HostingSpaceCreateConfigureInfo(int userId, int planId);

        Task<PackageDetailsUi> GetPackage(int packageId);

        Task SendAccountSummaryLetter(int userId, string to, string cc);

        Task<string> GetEvaluatedAccountTemplateBody(int userId);

        Task<string> GetEvaluatedPackageTemplateBody(int packageId);

        Task SendPackageSummaryLetter(int packageId, string to, string cc);

        Task<SpaceSummaryLetterUi> GetPackageSummaryLetter(int userId);

        Task<List<PackageItemUi>> GetPackageItems(int packageId);

        Task<List<string>> GetPackagePackagesNames(int packageId);

        Task DeletePackage(int packageId, List<int> organizationIds, bool deleteSpaceDirectory);

        Task ImportHostingPlans(int userId);

        Task ImportHostingAddons(int userId);

        Task<PackageSettingModel> GetPackageSettings(int packageId, string settingsName);

        Task UpdatePackageSettings(PackageSettingModel settings);

        Task<HostingPlanQuotaInfoUi[]> GetSelectedPackageOffers(int packageId);
    }
}
