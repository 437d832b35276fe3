/*
 * Client-side proxy that implements IPackageController by sending each call as an HTTP POST to a
 * route under Packages/Package/ whose last segment matches the method name, using helpers
 * inherited from ProxyBase<IPackageController>. Every operation comes as a pair of overloads: one
 * takes only its business arguments, and the other also accepts an optional CancellationToken and
 * TimeSpan timeout, which it passes to the helper unchanged. A single argument is posted as the
 * body on its own, while several are wrapped in an anonymous object whose property names are the
 * parameter names. Methods with a result call Post<T> or PostNullable<T>, and those without one
 * call the non-generic Post. The class keeps no state of its own and hands the IHttpClientFactory
 * and NavigationManager straight to the base constructor.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Packages.SpaceSettings;
using TalleRex.Core.WebPortal.Dto.Server;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Users;
using System.Threading;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Packages
{
    /// <inheritdoc />
    public class PackageProxy : ProxyBase<IPackageController>, IPackageController
    {
        /// <inheritdoc />
        public PackageProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
            : base(httpClientFactory, navigationManager)
        {
        }

        /// <inheritdoc />
        public async Task<PackageContextUi> GetPackageContext(int packageId)
        {
            // The int id is posted as the entire request body rather than as a named field, and
            // Post<PackageContextUi> supplies the typed result.
            return await Post<PackageContextUi>("Packages/Package/GetPackageContext", packageId);
        }

        /// <inheritdoc />
        public async Task<PackageContextUi> GetPackageContext(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            // Same route as the overload above; the optional token and timeout go to Post as
            // given, so passing null for either leaves the outcome to ProxyBase.
            return await Post<PackageContextUi>("Packages/Package/GetPackageContext", packageId, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task<PackageDetailsUi> GetPackageDetails(int packageId)
        {
            // Only the bare package id is sent; the PackageDetailsUi returned here is also the
            // type UpdatePackageDetails posts back.
            return await Post<PackageDetailsUi>("Packages/Package/GetPackageDetails", packageId);
        }

        /// <inheritdoc />
        public async Task<PackageDetailsUi> GetPackageDetails(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            // Forwards the token and timeout unchanged to the same route as the overload above.
            return await Post<PackageDetailsUi>("Packages/Package/GetPackageDetails", packageId, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task<int> GetPackageOwner(int packageId)
        {
            // The owner comes back as a plain int from Post<int>, with no nullable wrapper in this
            // method.
            return await Post<int>("Packages/Package/GetPackageOwner", packageId);
        }

        /// <inheritdoc />
        public async Task<int> GetPackageOwner(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            // Forwards the token and timeout unchanged to the same route as the overload above.
            return await Post<int>("Packages/Package/GetPackageOwner", packageId, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task<PackageResultUi> UpdatePackageDetails(PackageDetailsUi packageDetails)
        {
            // Posts the whole PackageDetailsUi as the body and returns the PackageResultUi the
            // route answers with.
            return await Post<PackageResultUi>("Packages/Package/UpdatePackageDetails", packageDetails);
        }

        /// <inheritdoc />
        public async Task<PackageResultUi> UpdatePackageDetails(PackageDetailsUi packageDetails, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<PackageResultUi>("Packages/Package/UpdatePackageDetails", packageDetails, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task SetDefaultTopPackage(int selectedUserId, int packageId)
        {
            // Two values are sent, so they are wrapped in an anonymous object whose properties
            // take the parameter names selectedUserId and packageId; renaming either parameter
            // renames the posted property. The non-generic Post is used because nothing is
            // returned.
            await Post("Packages/Package/SetDefaultTopPackage", new {selectedUserId, packageId });
        }

        /// <inheritdoc />
        public async Task SetDefaultTopPackage(int selectedUserId, int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Packages/Package/SetDefaultTopPackage", new {selectedUserId, packageId }, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task ChangePackageStatus(int packageId, PackageStatusUi status)
        {
            // The status value is posted next to packageId in one anonymous object, and ProxyBase
            // decides how it is written into the body.
            await Post("Packages/Package/ChangePackageStatus", new {packageId, status });
        }

        /// <inheritdoc />
        public async Task ChangePackageStatus(int packageId, PackageStatusUi status, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Packages/Package/ChangePackageStatus", new {packageId, status }, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task<TablePagedDataUi<ServiceItemRow>> GetPackageServiceItemsPaged(ServiceItemsTablePagedFilter filter)
        {
            // The filter object is the whole body; this method adds no paging arguments of its own
            // and returns the page as TablePagedDataUi<ServiceItemRow>.
            return await Post<TablePagedDataUi<ServiceItemRow>>("Packages/Package/GetPackageServiceItemsPaged", filter);
        }

        /// <inheritdoc />
        public async Task<TablePagedDataUi<ServiceItemRow>> GetPackageServiceItemsPaged(ServiceItemsTablePagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TablePagedDataUi<ServiceItemRow>>("Packages/Package/GetPackageServiceItemsPaged", filter, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task DetachPackageItem(int itemId)
        {
            // itemId alone is the body and nothing is returned, so a caller learns of a failure
            // only from how Post reports it.
            await Post("Packages/Package/DetachPackageItem", itemId);
        }

        /// <inheritdoc />
        public async Task DetachPackageItem(int itemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Packages/Package/DetachPackageItem", itemId, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task<HostingPlanInfoRow[]> GetHostingPlansArray(int userId, bool? inheritableByReseller, bool importAll)
        {
            // inheritableByReseller is a nullable bool, so the anonymous object can carry null as
            // well as true or false, while importAll is a plain bool and is always present as a
            // property.
            return await Post<HostingPlanInfoRow[]>("Packages/Package/GetHostingPlansArray", new {userId, inheritableByReseller, importAll});
        }

        /// <inheritdoc />
        public async Task<HostingPlanInfoRow[]> GetHostingPlansArray(int userId, bool? inheritableByReseller, bool importAll, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<HostingPlanInfoRow[]>("Packages/Package/GetHostingPlansArray", new {userId, inheritableByReseller, importAll}, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task<PackageDetailsUi[]> GetMyPackages(int userId)
        {
            // userId is posted bare, so the caller chooses which user's packages are requested.
            return await Post<PackageDetailsUi[]>("Packages/Package/GetMyPackages", userId);
        }

        /// <inheritdoc />
        public async Task<PackageDetailsUi[]> GetMyPackages(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            // Forwards the token and timeout unchanged to the same route as the overload above.
            return await Post<PackageDetailsUi[]>("Packages/Package/GetMyPackages", userId, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task<HostingPlanEditModel> GetHostingPlan(int planId)
        {
            // Uses PostNullable rather than Post, as do GetHostingAddon, GetPackageServiceProvider
            // and GetPackageByResellerId; keep that helper when editing these lookups so their
            // result handling stays as it is.
            return await PostNullable<HostingPlanEditModel>("Packages/Package/GetHostingPlan", planId);
        }

        /// <inheritdoc />
        public async Task<HostingPlanEditModel> GetHostingPlan(int planId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            // The overload with a token and timeout also uses PostNullable, so both forms of the
            // lookup go through the same helper.
            return await PostNullable<HostingPlanEditModel>("Packages/Package/GetHostingPlan", planId, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task<HostingAddonEditModel> GetHostingAddon(int addonId)
        {
            return await PostNullable<HostingAddonEditModel>("Packages/Package/GetHostingAddon", addonId);
        }

        /// <inheritdoc />
        public async Task<HostingAddonEditModel> GetHostingAddon(int addonId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<HostingAddonEditModel>("Packages/Package/GetHostingAddon", addonId, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task<ServerShortInfoUi[]> GetRawAllServers()
        {
            // No arguments are needed, so an empty anonymous object is posted as the body, which
            // keeps the call on the same body-taking Post<T> overload the other methods use.
            return await Post<ServerShortInfoUi[]>("Packages/Package/GetRawAllServers", new {});
        }

        /// <inheritdoc />
        public async Task<ServerShortInfoUi[]> GetRawAllServers(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<ServerShortInfoUi[]>("Packages/Package/GetRawAllServers", new {}, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task<HostingAddonInfoUi[]> GetHostingAddonsArray(int userId, bool? inheritableByReseller, bool importAl)
        {
            // The third parameter, and so the posted property, is named importAl, whereas
            // GetHostingPlansArray sends importAll; the anonymous object takes its property names
            // from the parameters, so the two payloads differ in that field name.
            return await Post<HostingAddonInfoUi[]>("Packages/Package/GetHostingAddonsArray", new {userId, inheritableByReseller, importAl});
        }

        /// <inheritdoc />
        public async Task<HostingAddonInfoUi[]> GetHostingAddonsArray(int userId, bool? inheritableByReseller, bool importAl, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<HostingAddonInfoUi[]>("Packages/Package/GetHostingAddonsArray", new {userId, inheritableByReseller, importAl}, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task<bool> HasAvailableInheritableAddons(int userId)
        {
            // userId is posted bare and the route's answer comes back directly through Post<bool>.
            return await Post<bool>("Packages/Package/HasAvailableInheritableAddons", userId);
        }

        /// <inheritdoc />
        public async Task<bool> HasAvailableInheritableAddons(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            // Forwards the token and timeout unchanged to the same route as the overload above.
            return await Post<bool>("Packages/Package/HasAvailableInheritableAddons", userId, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task<HostingAddOnCustomerUi[]> GetHostingAddOnCustomers(int planId)
        {
            // The parameter is named planId, but a single value is sent unwrapped, so only its
            // value reaches the add-on customers route and the name does not.
            return await Post<HostingAddOnCustomerUi[]>("Packages/Package/GetHostingAddOnCustomers", planId);
        }

        /// <inheritdoc />
        public async Task<HostingAddOnCustomerUi[]> GetHostingAddOnCustomers(int planId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<HostingAddOnCustomerUi[]>("Packages/Package/GetHostingAddOnCustomers", planId, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task<HostingPlanCustomerUi[]> GetHostingPlanCustomers(int planId)
        {
            return await Post<HostingPlanCustomerUi[]>("Packages/Package/GetHostingPlanCustomers", planId);
        }

        /// <inheritdoc />
        public async Task<HostingPlanCustomerUi[]> GetHostingPlanCustomers(int planId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<HostingPlanCustomerUi[]>("Packages/Package/GetHostingPlanCustomers", planId, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task DeleteHostingPlan(int planId)
        {
            // A plan delete posts only the id and returns nothing; DeleteHostingAddon has the same
            // shape on its own route.
            await Post("Packages/Package/DeleteHostingPlan", planId);
        }

        /// <inheritdoc />
        public async Task DeleteHostingPlan(int planId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Packages/Package/DeleteHostingPlan", planId, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task DeleteHostingAddon(int addonId)
        {
            // Only addonId is posted; no result is read back.
            await Post("Packages/Package/DeleteHostingAddon", addonId);
        }

        /// <inheritdoc />
        public async Task DeleteHostingAddon(int addonId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Packages/Package/DeleteHostingAddon", addonId, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task<HostingPlanResultUi> SaveHostingPlan(HostingPlanEditModel model, bool shouldCopyCurrentHostingPlan, bool shouldImportInheritedHostingPlan)
        {
            // The edit model and two bool flags travel together in one anonymous object with the
            // properties model, shouldCopyCurrentHostingPlan and shouldImportInheritedHostingPlan,
            // and the result is a HostingPlanResultUi.
            return await Post<HostingPlanResultUi>("Packages/Package/SaveHostingPlan", new {model, shouldCopyCurrentHostingPlan, shouldImportInheritedHostingPlan});
        }

        /// <inheritdoc />
        public async Task<HostingPlanResultUi> SaveHostingPlan(HostingPlanEditModel model, bool shouldCopyCurrentHostingPlan, bool shouldImportInheritedHostingPlan, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<HostingPlanResultUi>("Packages/Package/SaveHostingPlan", new {model, shouldCopyCurrentHostingPlan, shouldImportInheritedHostingPlan}, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task<int> SaveHostingAddon(HostingAddonEditModel model, bool shouldCopyCurrentHostingAddon, bool shouldImportInheritedHostingAddon)
        {
            // Unlike SaveHostingPlan, which returns a HostingPlanResultUi, the add-on save returns
            // a bare int from Post<int>.
            return await Post<int>("Packages/Package/SaveHostingAddon", new {model, shouldCopyCurrentHostingAddon, shouldImportInheritedHostingAddon});
        }

        /// <inheritdoc />
        public async Task<int> SaveHostingAddon(HostingAddonEditModel model, bool shouldCopyCurrentHostingAddon, bool shouldImportInheritedHostingAddon, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<int>("Packages/Package/SaveHostingAddon", new {model, shouldCopyCurrentHostingAddon, shouldImportInheritedHostingAddon}, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task<PackageIPAddressUi[]> GetPackageUnassignedIPAddresses(int packageId, int orgItemId, IPAddressPoolUi ipAddressPool)
        {
            // Three values are bundled into one anonymous object with the properties packageId,
            // orgItemId and ipAddressPool, and the result is an array of PackageIPAddressUi.
            return await Post<PackageIPAddressUi[]>("Packages/Package/GetPackageUnassignedIPAddresses", new {packageId, orgItemId, ipAddressPool});
        }

        /// <inheritdoc />
        public async Task<PackageIPAddressUi[]> GetPackageUnassignedIPAddresses(int packageId, int orgItemId, IPAddressPoolUi ipAddressPool, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<PackageIPAddressUi[]>("Packages/Package/GetPackageUnassignedIPAddresses", new {packageId, orgItemId, ipAddressPool}, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task<ProviderInfoUi> GetPackageServiceProvider(int packageId, ResourceGroupsUi resourceGroupUi)
        {
            // resourceGroupUi is posted under that exact property name next to packageId. This
            // lookup uses PostNullable, while GetPackageServiceId, which takes the same arguments,
            // uses Post<int>.
            return await PostNullable<ProviderInfoUi>("Packages/Package/GetPackageServiceProvider", new {packageId, resourceGroupUi});
        }

        /// <inheritdoc />
        public async Task<ProviderInfoUi> GetPackageServiceProvider(int packageId, ResourceGroupsUi resourceGroupUi, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<ProviderInfoUi>("Packages/Package/GetPackageServiceProvider", new {packageId, resourceGroupUi}, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task<int> GetPackageServiceId(int packageId, ResourceGroupsUi resourceGroupUi)
        {
            // Sends the same anonymous object shape as GetPackageServiceProvider but reads a plain
            // int back.
            return await Post<int>("Packages/Package/GetPackageServiceId", new {packageId, resourceGroupUi});
        }

        /// <inheritdoc />
        public async Task<int> GetPackageServiceId(int packageId, ResourceGroupsUi resourceGroupUi, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<int>("Packages/Package/GetPackageServiceId", new {packageId, resourceGroupUi}, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task<string> GetResourceGroupString(ResourceGroupsUi resourceGroupUi)
        {
            // The ResourceGroupsUi value is the whole body and the route answers with a string.
            return await Post<string>("Packages/Package/GetResourceGroupString", resourceGroupUi);
        }

        /// <inheritdoc />
        public async Task<string> GetResourceGroupString(ResourceGroupsUi resourceGroupUi, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<string>("Packages/Package/GetResourceGroupString", resourceGroupUi, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task<PackageDetailsUi> GetPackageByResellerId(int? userId)
        {
            // userId is an int?, so null can be posted as the entire body, and the result goes
            // through PostNullable.
            return await PostNullable<PackageDetailsUi>("Packages/Package/GetPackageByResellerId", userId);
        }

        /// <inheritdoc />
        public async Task<PackageDetailsUi> GetPackageByResellerId(int? userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<PackageDetailsUi>("Packages/Package/GetPackageByResellerId", userId, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task<PackageAddonInfoUi> GetPackageAddon(int packageAddonId)
        {
            return await Post<PackageAddonInfoUi>("Packages/Package/GetPackageAddon", packageAddonId);
        }

        /// <inheritdoc />
        public async Task<PackageAddonInfoUi> GetPackageAddon(int packageAddonId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<PackageAddonInfoUi>("Packages/Package/GetPackageAddon", packageAddonId, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task<PackageResultUi> AddPackageWithResources(int userId, HostingSpaceCreateUi hostingSpaceUi)
        {
            // userId and the HostingSpaceCreateUi are sent together in one anonymous object, and
            // the route answers with the same PackageResultUi type that UpdatePackageDetails
            // returns.
            return await Post<PackageResultUi>("Packages/Package/AddPackageWithResources", new {userId, hostingSpaceUi});
        }

        /// <inheritdoc />
        public async Task<PackageResultUi> AddPackageWithResources(int userId, HostingSpaceCreateUi hostingSpaceUi, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<PackageResultUi>("Packages/Package/AddPackageWithResources", new {userId, hostingSpaceUi}, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task<HostingSpaceCreateConfigureInfoUi> HostingSpaceCreateConfigureInfo(int userId, int planId)
        {
            // Passes default for the token and timeout arguments, so this call goes through the
            // same four-argument Post overload the next method uses, rather than the shorter
            // overload the other token-less methods call; the default literals take their values
            // from that overload's parameter types.
            return await Post<HostingSpaceCreateConfigureInfoUi>("Packages/Package/HostingSpaceCreateConfigureInfo", new {userId, planId}, default, default);
        }

        /// <inheritdoc />
        public async Task<HostingSpaceCreateConfigureInfoUi> HostingSpaceCreateConfigureInfo(int userId, int planId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            // Forwards the caller's token and timeout in the same positions that the overload
            // above fills with default.
            return await Post<HostingSpaceCreateConfigureInfoUi>("Packages/Package/HostingSpaceCreateConfigureInfo", new {userId, planId}, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task<PackageDetailsUi> GetPackage(int packageId)
        {
            // Posts to GetPackage, which is a separate route from GetPackageDetails, although both
            // methods take a package id and return PackageDetailsUi.
            return await Post<PackageDetailsUi>("Packages/Package/GetPackage", packageId);
        }

        /// <inheritdoc />
        public async Task<PackageDetailsUi> GetPackage(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<PackageDetailsUi>("Packages/Package/GetPackage", packageId, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task SendAccountSummaryLetter(int userId, string to, string cc)
        {
            // to and cc are strings posted next to userId; a null for either is placed into the
            // anonymous object unchanged.
            await Post("Packages/Package/SendAccountSummaryLetter", new {userId, to, cc});
        }

        /// <inheritdoc />
        public async Task SendAccountSummaryLetter(int userId, string to, string cc, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Packages/Package/SendAccountSummaryLetter", new {userId, to, cc}, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task<string> GetEvaluatedAccountTemplateBody(int userId)
        {
            // Only userId is sent and the evaluated body comes back as a string;
            // GetEvaluatedPackageTemplateBody does the same, keyed by package id.
            return await Post<string>("Packages/Package/GetEvaluatedAccountTemplateBody", userId);
        }

        /// <inheritdoc />
        public async Task<string> GetEvaluatedAccountTemplateBody(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<string>("Packages/Package/GetEvaluatedAccountTemplateBody", userId, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task<string> GetEvaluatedPackageTemplateBody(int packageId)
        {
            return await Post<string>("Packages/Package/GetEvaluatedPackageTemplateBody", packageId);
        }

        /// <inheritdoc />
        public async Task<string> GetEvaluatedPackageTemplateBody(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<string>("Packages/Package/GetEvaluatedPackageTemplateBody", packageId, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task SendPackageSummaryLetter(int packageId, string to, string cc)
        {
            // Same shape as SendAccountSummaryLetter, but keyed by packageId on the package
            // summary route.
            await Post("Packages/Package/SendPackageSummaryLetter", new {packageId, to, cc});
        }

        /// <inheritdoc />
        public async Task SendPackageSummaryLetter(int packageId, string to, string cc, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Packages/Package/SendPackageSummaryLetter", new {packageId, to, cc}, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task<SpaceSummaryLetterUi> GetPackageSummaryLetter(int userId)
        {
            // The parameter is named userId, but it is posted bare, so only its value reaches the
            // package summary letter route.
            return await Post<SpaceSummaryLetterUi>("Packages/Package/GetPackageSummaryLetter", userId);
        }

        /// <inheritdoc />
        public async Task<SpaceSummaryLetterUi> GetPackageSummaryLetter(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<SpaceSummaryLetterUi>("Packages/Package/GetPackageSummaryLetter", userId, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task<List<PackageItemUi>> GetPackageItems(int packageId)
        {
            // Returns a List<PackageItemUi> rather than an array, as typed in the Post call;
            // GetPackagePackagesNames likewise returns a List.
            return await Post<List<PackageItemUi>>("Packages/Package/GetPackageItems", packageId);
        }

        /// <inheritdoc />
        public async Task<List<PackageItemUi>> GetPackageItems(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<List<PackageItemUi>>("Packages/Package/GetPackageItems", packageId, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task<List<string>> GetPackagePackagesNames(int packageId)
        {
            return await Post<List<string>>("Packages/Package/GetPackagePackagesNames", packageId);
        }

        /// <inheritdoc />
        public async Task<List<string>> GetPackagePackagesNames(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<List<string>>("Packages/Package/GetPackagePackagesNames", packageId, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task DeletePackage(int packageId, List<int> organizationIds, bool deleteSpaceDirectory)
        {
            // organizationIds is a List<int> placed in the anonymous object with packageId and
            // deleteSpaceDirectory, and a null list is carried as null.
            await Post("Packages/Package/DeletePackage", new {packageId, organizationIds, deleteSpaceDirectory});
        }

        /// <inheritdoc />
        public async Task DeletePackage(int packageId, List<int> organizationIds, bool deleteSpaceDirectory, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Packages/Package/DeletePackage", new {packageId, organizationIds, deleteSpaceDirectory}, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task ImportHostingPlans(int userId)
        {
            // The import calls post only the user id and return nothing; ImportHostingAddons below
            // has the same shape.
            await Post("Packages/Package/ImportHostingPlans", userId);
        }

        /// <inheritdoc />
        public async Task ImportHostingPlans(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Packages/Package/ImportHostingPlans", userId, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task ImportHostingAddons(int userId)
        {
            await Post("Packages/Package/ImportHostingAddons", userId);
        }

        /// <inheritdoc />
        public async Task ImportHostingAddons(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Packages/Package/ImportHostingAddons", userId, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task<PackageSettingModel> GetPackageSettings(int packageId, string settingsName)
        {
            // settingsName goes with packageId in one anonymous object, and the
            // PackageSettingModel returned is the same type that UpdatePackageSettings posts back.
            return await Post<PackageSettingModel>("Packages/Package/GetPackageSettings", new {packageId, settingsName});
        }

        /// <inheritdoc />
        public async Task<PackageSettingModel> GetPackageSettings(int packageId, string settingsName, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<PackageSettingModel>("Packages/Package/GetPackageSettings", new {packageId, settingsName}, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task UpdatePackageSettings(PackageSettingModel settings)
        {
            // The full settings model is the body and nothing is returned.
            await Post("Packages/Package/UpdatePackageSettings", settings);
        }

        /// <inheritdoc />
        public async Task UpdatePackageSettings(PackageSettingModel settings, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Packages/Package/UpdatePackageSettings", settings, cancellationToken, timeout); 
        }

        /// <inheritdoc />
        public async Task<HostingPlanQuotaInfoUi[]> GetSelectedPackageOffers(int packageId)
        {
            // packageId is posted bare and the offers arrive as a HostingPlanQuotaInfoUi array.
            return await Post<HostingPlanQuotaInfoUi[]>("Packages/Package/GetSelectedPackageOffers", packageId);
        }

        /// <inheritdoc />
        public async Task<HostingPlanQuotaInfoUi[]> GetSelectedPackageOffers(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            // Like every other token-and-timeout overload here, this one forwards both values
            // unchanged.
            return await Post<HostingPlanQuotaInfoUi[]>("Packages/Package/GetSelectedPackageOffers", packageId, cancellationToken, timeout); 
        }
    }
}
