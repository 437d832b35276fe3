namespace TalleRex.Core.WebPortal.Controllers.Settings
{
    using System.Collections.Generic;

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Packages;
    using TalleRex.Core.WebPortal.Dto.Server;
    using TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV;
    using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
    using TalleRex.Core.WebPortal.Dto.Shared;

    /// <summary>
    /// Actions of the WebPortal server's VirtualMachinesController, called by the client through its proxy.
    /// </summary>
    public interface IVirtualMachinesController
    {
        Task<TablePagedDataUi<VirtualMachineMetaItemUi>> GetVirtualMachines(VirtualMachinesTablePagedFilter filter);

        Task<VirtualMachinesGridOptions> GetVirtualMachinesGridOptions(int? packageId);

        Task DetachPackageItem(int itemId);

        Task<string> GetReplicationStatus(int itemId);

        Task<bool> AnyVmTemplate();

        Task ChangeVirtualMachineState(int itemId, VirtualMachineRequestedStateUi state);

        Task CreateSnapshot(int itemId);

        Task<int> ImportVirtualMachine(int packageId, VirtualMachineImportModel model);

        Task<VirtualPrivateServer[]> GetVirtualPrivateServers();

        Task<VirtualMachineUi[]> GetVirtualMachinesByServiceId(int serviceId, int packageId);

        Task<VirtualMachineUi> GetVirtualMachineExtendedInfo(int serviceId, string id);

        Task<NetworkPoliciesModel> GetNetworkPolicies(int packageId);

        Task<IPAddressInfoUi[]> GetUnAllottedIPAddresses(int packageId, IPAddressPoolUi pool);

        Task<VirtualMachineUi> CreateVirtualMachine(CreateVirtualMachineModel model);

        Task<string[]> GetServers(int packageId);

        Task<IntKeyValueUi[]> GetVmTemplatesDataSource(int packageId);

        Task<VirtualMachineTemplateUi> GetVmTemplateById(int templateId);

        Task<VirtualMachineTemplateEditUi> GetVmTemplateEditById(int templateId);

        Task<bool> GetAzureKeyVaultEnabled(int userId);

        Task<bool> IsScVmmEnabled(int packageId);

        Task<string[]> GetAvailabilitySets(int packageId);

        Task<NetworkAdapterDetailsUi> GetPrivateNetworkDetails(int packageId);

        Task<VirtualMachineUi> GetVirtualMachineItem(int id);

        Task<bool> IsVirtualMachineManagementAllowed(int packageId);

        Task<VirtualMachineUi> GetVirtualMachineGeneralDetails(int id);

        Task<byte[]> GetVirtualMachineThumbnail(int id);

        Task<VirtualMachinePoliciesModel> GetVirtualMachinePolicies(int packageId);

        Task UpdateVirtualMachineHostName(int id, UpdateHostNameModel model);

        Task<PerformanceMetricUi[]> GetPerformanceMetrics(int id, string virtualMachineId, PerformanceMetricCounterUi counter);

        Task<VirtualMachineTemplateUi> GetVirtualMachineConfigurationDetails(int id);

        Task ChangeAdministratorPassword(int id, int packageId, string vmName, VirtualMachineChangePasswordModel model);

        Task EjectDvdDisk(int id);

        Task<LibraryItemUi> GetInsertedDvdDisk(int id);

        Task<List<VirtualMachineSnapshotUi>> GetVirtualMachineSnapshots(int id);

        Task ApplySnapshot(int id, string snapshotId);

        Task RenameSnapshot(int id, string snapshotId, string newName);

        Task DeleteSnapshot(int id, string snapshotId);

        Task DeleteSnapshotSubtree(int id, string snapshotId);

        Task<VirtualMachineNetworkAdapterUi[]> GetVirtualMachineNetworkingDetails(int id);

        Task<NetworkAdapterIPAddressUi[]> GetExternalNetworkAdapterIpAddresses(int id);

        Task DeleteVirtualMachineExternalIPAddresses(int id, int[] ipAddressesIds);

        Task SetVirtualMachinePrimaryExternalIPAddress(int id, int selectedItem);

        Task UpdateMacAddress(int id, string adapterName, string macAddress);

        Task AddVirtualMachineExternalIPAddresses(int id, bool isRandom, int addressesCount, int[] addressesIds);

        Task<NetworkAdapterDetailsUi> GetPrivateNetworkAdapterDetails(int id);

        Task AddVirtualMachinePrivateIPAddresses(int id, bool isRandom, int addressesCount, string[] addresses);

        Task SetVirtualMachinePrimaryPrivateIPAddress(int id, int selectedItem);

        Task DeleteVirtualMachinePrivateIPAddresses(int id, int[] ipAddressesIds);

        Task<LibraryItemUi[]> GetLibraryDisks(int id);

        Task InsertDvdDisk(int id, string isoPath);

        Task<string> GetServiceSettingServerName(int serviceId);

        Task<VmReplicationUi> GetReplication(int id);

        Task<ReplicationDetailInfoUi> GetReplicationInfo(int id);

        Task<CertificateInfoUi[]> GetCertificates(int serviceId, string computerName);

        Task DisableVmReplication(int id);

        Task ResumeReplication(int id);

        Task PauseReplication(int id);

        Task SetVmReplication(int id, VmReplicationUi vmReplica);

        Task UpdateVirtualMachineConfiguration(int id, VirtualMachineTemplateUi model);

        Task<KeyValueUi[]> GetScVmmTemplates(int packageId);

        Task<KeyValueUi[]> GetOperatingSystemTemplates(int packageId);

        Task DeleteVirtualMachine(int id, DeleteVirtualMachineModel model);

        Task<string> GetDefaultExportPath(int id);

        Task MovePackageItem(int id, MoveVirtualMachineModel model);

        Task<VirtualMachineTemplateRow[]> GetVmTemplates();

        Task DeleteVmTemplate(int id);

        Task<HostingAddonListItem[]> GetHostingAddons(int adminId, bool inheritableByReseller, bool importAll);

        Task SetVmTemplate(VirtualMachineTemplateEditUi template);

        Task<ServiceInfoUi> GetServiceInfo(int serviceId);

        Task<ProviderInfoUi> GetProvider(int providerId);

        Task<KeyValueUi[]> GetScVmmTemplatesByServiceId(int serviceId);

        Task<KeyValueUi[]> GetOperatingSystemTemplatesByServiceId(int serviceId);
    }
}
