/*
 * Client-side implementation of the virtual networks controller interface, turning each call into
 * a POST to a route under Settings/VirtualNetworks through the base class helpers. It covers paged
 * listing, reading, creating or updating, deleting, allocating to and deallocating from a package,
 * listing a package's networks and private addresses, and import helpers that look up subnets,
 * users for a service and packages for a service and user. Every operation has a plain overload
 * and one forwarding an optional cancellation token and timeout, both posting the same route and
 * body.
 */
using BlazorComponentBus;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualNetworks;
using Microsoft.AspNetCore.Components;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings
{
    public class VirtualNetworksProxy :
        ProxyBase<IVirtualNetworksController>,
        IVirtualNetworksController
    {
        /// <summary>
        /// Stores nothing itself; the factory and navigation manager are passed to the base class.
        /// </summary>
        public VirtualNetworksProxy(
            IHttpClientFactory httpClientFactory,
            NavigationManager navigationManager
            ):
            base(httpClientFactory, navigationManager)
        {
        }

        /// <summary>
        /// The filter object is the body itself, and the reply is one page of extended network rows
        /// wrapped in TablePagedDataUi.
        /// </summary>
        public async Task<TablePagedDataUi<VirtualNetworkExtendedUi>> GetVirtualNetworksExtended(VirtualNetworksTablePagedFilter filter) =>
            await Post<TablePagedDataUi<VirtualNetworkExtendedUi>>("Settings/VirtualNetworks/GetVirtualNetworksExtended", filter);
        
        public async Task<TablePagedDataUi<VirtualNetworkExtendedUi>> GetVirtualNetworksExtended(VirtualNetworksTablePagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<TablePagedDataUi<VirtualNetworkExtendedUi>>("Settings/VirtualNetworks/GetVirtualNetworksExtended", filter, cancellationToken, timeout);        

        /// <summary>
        /// Only the network id is posted, bare rather than wrapped in an object.
        /// </summary>
        public async Task DeleteVirtualNetwork(int id) =>
            await Post("Settings/VirtualNetworks/DeleteVirtualNetwork", id);
        
        public async Task DeleteVirtualNetwork(int id, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post("Settings/VirtualNetworks/DeleteVirtualNetwork", id, cancellationToken, timeout);

        /// <summary>
        /// Network id and package id are sent together; the anonymous type names them id and
        /// packageId after the parameters, so renaming either changes what Post receives.
        /// </summary>
        public async Task DeallocateVirtualNetwork(int id, int packageId) =>
            await Post("Settings/VirtualNetworks/DeallocateVirtualNetwork", new { id, packageId });
        
        public async Task DeallocateVirtualNetwork(int id, int packageId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post("Settings/VirtualNetworks/DeallocateVirtualNetwork", new { id, packageId }, cancellationToken, timeout);

        /// <summary>
        /// Reads one network by id as the same VirtualNetworkUi type that
        /// CreateOrUpdateVirtualNetwork posts.
        /// </summary>
        public async Task<VirtualNetworkUi> GetVirtualNetwork(int id) =>
            await Post<VirtualNetworkUi>("Settings/VirtualNetworks/GetVirtualNetwork", id);
        
        public async Task<VirtualNetworkUi> GetVirtualNetwork(int id, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<VirtualNetworkUi>("Settings/VirtualNetworks/GetVirtualNetwork", id, cancellationToken, timeout);

        /// <summary>
        /// One route serves both create and update; the whole model is posted as the body and
        /// nothing is read back.
        /// </summary>
        public async Task CreateOrUpdateVirtualNetwork(VirtualNetworkUi model) =>
            await Post("Settings/VirtualNetworks/CreateOrUpdateVirtualNetwork", model);
        
        public async Task CreateOrUpdateVirtualNetwork(VirtualNetworkUi model, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post("Settings/VirtualNetworks/CreateOrUpdateVirtualNetwork", model, cancellationToken, timeout);

        /// <summary>
        /// Returns the bool the server sends for the given package, with no handling here.
        /// </summary>
        public async Task<bool> IsNumberOfVirtualNetworksEnabled(int packageId) =>
            await Post<bool>("Settings/VirtualNetworks/IsNumberOfVirtualNetworksEnabled", packageId);
        
        public async Task<bool> IsNumberOfVirtualNetworksEnabled(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<bool>("Settings/VirtualNetworks/IsNumberOfVirtualNetworksEnabled", packageId, cancellationToken, timeout);

        /// <summary>
        /// An empty anonymous object is posted since the call takes no input.
        /// </summary>
        public async Task<ServiceVirtualNetworkSubnetsUi[]> GetAvailableForImportVirtualNetworkSubnets() =>
            await Post<ServiceVirtualNetworkSubnetsUi[]>("Settings/VirtualNetworks/GetAvailableForImportVirtualNetworkSubnets", new { });
        
        public async Task<ServiceVirtualNetworkSubnetsUi[]> GetAvailableForImportVirtualNetworkSubnets(CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<ServiceVirtualNetworkSubnetsUi[]>("Settings/VirtualNetworks/GetAvailableForImportVirtualNetworkSubnets", new { }, cancellationToken, timeout);

        /// <summary>
        /// The service id is posted bare and the reply is an array of users.
        /// </summary>
        public async Task<UserInfoUi[]> GetUsersForImportNetwork(int serviceId) =>
            await Post<UserInfoUi[]>("Settings/VirtualNetworks/GetUsersForImportNetwork", serviceId);
        
        public async Task<UserInfoUi[]> GetUsersForImportNetwork(int serviceId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<UserInfoUi[]>("Settings/VirtualNetworks/GetUsersForImportNetwork", serviceId, cancellationToken, timeout);

        /// <summary>
        /// Service and user ids are paired in one object, unlike GetUsersForImportNetwork, which
        /// posts the service id bare.
        /// </summary>
        public async Task<PackageInfoUi[]> GetPackagesForImportNetwork(int serviceId, int userId) =>
            await Post<PackageInfoUi[]>("Settings/VirtualNetworks/GetPackagesForImportNetwork", new { serviceId, userId });
        
        public async Task<PackageInfoUi[]> GetPackagesForImportNetwork(int serviceId, int userId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<PackageInfoUi[]>("Settings/VirtualNetworks/GetPackagesForImportNetwork", new { serviceId, userId }, cancellationToken, timeout);

        /// <summary>
        /// Posts the import model as it is; no result is read back.
        /// </summary>
        public async Task ImportVirtualNetwork(VirtualNetworkImportModel model) =>
            await Post("Settings/VirtualNetworks/ImportVirtualNetwork", model);
        
        public async Task ImportVirtualNetwork(VirtualNetworkImportModel model, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post("Settings/VirtualNetworks/ImportVirtualNetwork", model, cancellationToken, timeout);

        /// <summary>
        /// Posts the package id bare and expects an array of networks back.
        /// </summary>
        public async Task<VirtualNetworkUi[]> GetVirtualNetworks(int packageId) =>
            await Post<VirtualNetworkUi[]>("Settings/VirtualNetworks/GetVirtualNetworks", packageId);
        
        public async Task<VirtualNetworkUi[]> GetVirtualNetworks(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<VirtualNetworkUi[]>("Settings/VirtualNetworks/GetVirtualNetworks", packageId, cancellationToken, timeout);

        /// <summary>
        /// The model is nested under a model property next to packageId rather than posted as the
        /// body itself, unlike CreateOrUpdateVirtualNetwork.
        /// </summary>
        public async Task AllocateVirtualNetwork(int packageId, VirtualNetworkAllocationModel model) =>
            await Post("Settings/VirtualNetworks/AllocateVirtualNetwork", new { packageId, model });
        
        public async Task AllocateVirtualNetwork(int packageId, VirtualNetworkAllocationModel model, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post("Settings/VirtualNetworks/AllocateVirtualNetwork", new { packageId, model }, cancellationToken, timeout);

        /// <summary>
        /// The filter alone forms the body; the reply is one page of private addresses in
        /// TablePagedDataUi.
        /// </summary>
        public async Task<TablePagedDataUi<PrivateIpAddressUi>> GetPackagePrivateIPAddresses(VdcPrivateNetworkFilter filter) =>
            await Post<TablePagedDataUi<PrivateIpAddressUi>>("Settings/VirtualNetworks/GetPackagePrivateIPAddresses", filter);
        
        public async Task<TablePagedDataUi<PrivateIpAddressUi>> GetPackagePrivateIPAddresses(VdcPrivateNetworkFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout) =>
            await Post<TablePagedDataUi<PrivateIpAddressUi>>("Settings/VirtualNetworks/GetPackagePrivateIPAddresses", filter, cancellationToken, timeout);
    }
}
