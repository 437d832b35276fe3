using System;
using System.Collections.Generic;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.Virtualization;
using TalleRex.Providers.Base.Virtualization.Config;
using TalleRex.EnterpriseServer.Base.Virtualization;
using TalleRex.EnterpriseServer.Base.Log;
using TalleRex.Providers.Base.Virtualization.Replication;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Code.Virtualization;

namespace TalleRex.EnterpriseServer.Controllers
{
    public class esVirtualizationServerController
    {
        private readonly IVirtualizationServerController _virtualizationServerController;

        public esVirtualizationServerController(IVirtualizationServerController virtualizationServerController)
        {
            _virtualizationServerController = virtualizationServerController;
        }

        public TalleRex.EnterpriseServer.Base.Virtualization.NetworkAdapterDetails GetExternalNetworkDetails(int packageId)
        {
            return _virtualizationServerController.GetExternalNetworkDetails(packageId);
        }

        public TalleRex.Providers.Base.ResultObjects.IntResult ImportVirtualMachine(int packageId, int serviceId, string vmId, string osTemplateFile, string adminPassword, bool startShutdownAllowed, bool pauseResumeAllowed, bool rebootAllowed, bool resetAllowed, bool reinstallAllowed, string externalNicMacAddress, int[] externalAddresses, string managementNicMacAddress, int managementAddress)
        {
            return _virtualizationServerController.ImportVirtualMachine(packageId, serviceId, vmId, osTemplateFile, adminPassword, startShutdownAllowed, pauseResumeAllowed, rebootAllowed, resetAllowed, reinstallAllowed, externalNicMacAddress, externalAddresses, managementNicMacAddress, managementAddress);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject UpdateVirtualMachineConfiguration(int itemId, int cpuCores, int ramMB, int hddGB, int hddIOPSmin, int hddIOPSmax, int snapshots, bool dvdInstalled, bool bootFromCD, bool numLock, VirtualMachine otherSettings)
        {
            return _virtualizationServerController.UpdateVirtualMachineConfiguration(itemId, cpuCores, ramMB, hddGB, hddIOPSmin, hddIOPSmax, snapshots, dvdInstalled, bootFromCD, numLock, otherSettings);
        }

        public TalleRex.Providers.Base.Virtualization.VirtualSwitch[] GetExternalSwitches(int serviceId, string computerName)
        {
            return _virtualizationServerController.GetExternalSwitches(serviceId, computerName);
        }

        public TalleRex.Providers.Base.Virtualization.PerformanceMetric[] GetPerformanceMetrics(int itemId, string vmId, TalleRex.Providers.Base.Virtualization.PerformanceMetricCounter counter)
        {
            return _virtualizationServerController.GetPerformanceMetrics(itemId, vmId, counter);
        }

        public TalleRex.EnterpriseServer.Base.Servers.ServiceInfo[] GetStorageSupportedServices()
        {
            return _virtualizationServerController.GetStorageSupportedServices();
        }

        public TalleRex.Providers.Base.Virtualization.ScvmmVmTemplate[] GetScVmmTemplates(int packageId)
        {
            return _virtualizationServerController.GetScVmmTemplates(packageId);
        }

        public TalleRex.Providers.Base.Virtualization.ScvmmVmTemplate[] GetScVmmTemplatesByServiceId(int serviceId)
        {
            return _virtualizationServerController.GetScVmmTemplatesByServiceId(serviceId);
        }

        public List<TalleRex.Providers.Base.Common.KeyValue> GetServiceSettingsByPackageId(int packageId)
        {
            return _virtualizationServerController.GetServiceSettingsByPackageId(packageId);
        }

        public List<TalleRex.Providers.Base.Common.KeyValue> GetServiceSettingsByServiceId(int serviceId)
        {
            return _virtualizationServerController.GetServiceSettingsByServiceId(serviceId);
        }

        public string[] GetServers(int packageId)
        {
            return _virtualizationServerController.GetServers(packageId);
        }

        public string GetVmServer(int packageId, string vmId)
        {
            return _virtualizationServerController.GetVmServer(packageId, vmId);
        }

        public TalleRex.EnterpriseServer.Base.Virtualization.VirtualMachineMetaItemsPaged GetVirtualMachines(int packageId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, bool recursive)
        {
            return _virtualizationServerController.GetVirtualMachines(packageId, filterColumn, filterValue, sortColumn, startRow, maximumRows, recursive);
        }

        public TalleRex.Providers.Base.Virtualization.VirtualMachine[] GetVirtualMachinesByServiceId(int serviceId)
        {
            return _virtualizationServerController.GetVirtualMachinesByServiceId(serviceId);
        }

        public TalleRex.EnterpriseServer.Base.Virtualization.VirtualMachineMetaItem[] GetVirtualMachinesBySpaceId(int serviceId)
        {
            return _virtualizationServerController.GetVirtualMachinesBySpaceId(serviceId);
        }

        public TalleRex.Providers.Base.Virtualization.VirtualMachine GetVirtualMachineItem(int itemId)
        {
            return _virtualizationServerController.GetVirtualMachineItem(itemId);
        }

        public string EvaluateVirtualMachineTemplate(int itemId, string template)
        {
            return _virtualizationServerController.EvaluateVirtualMachineTemplate(itemId, template);
        }

        public TalleRex.EnterpriseServer.Base.Virtualization.PrivateIPAddressesPaged GetPackagePrivateIPAddressesPaged(int packageId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return _virtualizationServerController.GetPackagePrivateIPAddressesPaged(packageId, filterColumn, filterValue, sortColumn, startRow, maximumRows);
        }

        public List<TalleRex.EnterpriseServer.Base.Virtualization.PrivateIPAddress> GetPackagePrivateIPAddresses(int packageId)
        {
            return _virtualizationServerController.GetPackagePrivateIPAddresses(packageId);
        }

        public TalleRex.EnterpriseServer.Base.Virtualization.NetworkAdapterDetails GetPrivateNetworkDetails(int packageId)
        {
            return _virtualizationServerController.GetPrivateNetworkDetails(packageId);
        }

        public List<TalleRex.EnterpriseServer.Base.Virtualization.VirtualMachinePermission> GetSpaceUserPermissions(int packageId)
        {
            return _virtualizationServerController.GetSpaceUserPermissions(packageId);
        }

        public int UpdateSpaceUserPermissions(int packageId, VirtualMachinePermission[] permissions)
        {
            return _virtualizationServerController.UpdateSpaceUserPermissions(packageId, permissions);
        }

        public List<TalleRex.EnterpriseServer.Base.Log.LogRecord> GetSpaceAuditLog(int packageId, DateTime startPeriod, DateTime endPeriod, int severity, string sortColumn, int startRow, int maximumRows)
        {
            return _virtualizationServerController.GetSpaceAuditLog(packageId, startPeriod, endPeriod, severity, sortColumn, startRow, maximumRows);
        }

        public List<TalleRex.EnterpriseServer.Base.Log.LogRecord> GetVirtualMachineAuditLog(int itemId, DateTime startPeriod, DateTime endPeriod, int severity, string sortColumn, int startRow, int maximumRows)
        {
            return _virtualizationServerController.GetVirtualMachineAuditLog(itemId, startPeriod, endPeriod, severity, sortColumn, startRow, maximumRows);
        }

        public TalleRex.Providers.Base.Virtualization.Config.LibraryItem[] GetOperatingSystemTemplates(int packageId)
        {
            return _virtualizationServerController.GetOperatingSystemTemplates(packageId);
        }

        public TalleRex.Providers.Base.Virtualization.Config.LibraryItem[] GetOperatingSystemTemplatesByServiceId(int serviceId)
        {
            return _virtualizationServerController.GetOperatingSystemTemplatesByServiceId(serviceId);
        }

        public int GetMaximumCpuCoresNumber(int packageId, string server)
        {
            return _virtualizationServerController.GetMaximumCpuCoresNumber(packageId, server);
        }

        public string GetDefaultExportPath(int itemId)
        {
            return _virtualizationServerController.GetDefaultExportPath(itemId);
        }

        public TalleRex.Providers.Base.ResultObjects.IntResult GetOperatingSystemTemplateDiskSize(int packageId, string server, string osTemplateFile)
        {
            return _virtualizationServerController.GetOperatingSystemTemplateDiskSize(packageId, server, osTemplateFile);
        }

        public TalleRex.Providers.Base.ResultObjects.IntResult CreateDefaultVirtualMachine(int packageId, string server, string hostname, string osTemplate, string password, string summaryLetterEmail)
        {
            return _virtualizationServerController.CreateDefaultVirtualMachine(packageId, server, hostname, osTemplate, password, summaryLetterEmail);
        }

        public TalleRex.Providers.Base.ResultObjects.IntResult CreateVirtualMachine(int packageId, string server, string hostname, string osTemplateFile, string password, string summaryLetterEmail, int cpuCores, int ramMB, int hddGB, int hddIOPSmin, int hddIOPSmax, int snapshots, bool dvdInstalled, bool bootFromCD, bool numLock, int externalAddressesNumber, bool randomExternalAddresses, int[] externalAddresses, int privateAddressesNumber, bool randomPrivateAddresses, string[] privateAddresses, bool skipAddManagementNetwork, VirtualMachine otherSettings, string[] availabilitySets, string scvmmTemplateId)
        {
            return _virtualizationServerController.CreateVirtualMachine(packageId, server, hostname, osTemplateFile, password, summaryLetterEmail, cpuCores, ramMB, hddGB, hddIOPSmin, hddIOPSmax, snapshots, dvdInstalled, bootFromCD, numLock, externalAddressesNumber, randomExternalAddresses, externalAddresses, privateAddressesNumber, randomPrivateAddresses, privateAddresses, skipAddManagementNetwork, otherSettings, availabilitySets, scvmmTemplateId);
        }

        public byte[] GetVirtualMachineThumbnail(int itemId, TalleRex.Providers.Base.Virtualization.ThumbnailSize size)
        {
            return _virtualizationServerController.GetVirtualMachineThumbnail(itemId, size);
        }

        public TalleRex.Providers.Base.Virtualization.VirtualMachine GetVirtualMachineGeneralDetails(int itemId)
        {
            return _virtualizationServerController.GetVirtualMachineGeneralDetails(itemId);
        }

        public TalleRex.Providers.Base.Virtualization.VirtualMachine GetVirtualMachineWithServerAndClusterName(int itemId, string dispatchedServerName, string dispatchedClusterName)
        {
            return _virtualizationServerController.GetVirtualMachineWithServerAndClusterName(itemId, dispatchedServerName, dispatchedClusterName);
        }

        public TalleRex.Providers.Base.Virtualization.VirtualMachineNetworkAdapter[] GetVirtualMachineNetworkingDetails(int itemId)
        {
            return _virtualizationServerController.GetVirtualMachineNetworkingDetails(itemId);
        }

        public TalleRex.Providers.Base.Virtualization.VirtualMachine GetVirtualMachineExtendedInfo(int serviceId, string vmId)
        {
            return _virtualizationServerController.GetVirtualMachineExtendedInfo(serviceId, vmId);
        }

        public int CancelVirtualMachineJob(string jobId)
        {
            return _virtualizationServerController.CancelVirtualMachineJob(jobId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject UpdateVirtualMachineHostName(int itemId, string hostname, bool updateNetBIOS)
        {
            return _virtualizationServerController.UpdateVirtualMachineHostName(itemId, hostname, updateNetBIOS);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject ChangeVirtualMachineState(int itemId, TalleRex.Providers.Base.Virtualization.VirtualMachineRequestedState state)
        {
            return _virtualizationServerController.ChangeVirtualMachineState(itemId, state);
        }

        public List<TalleRex.Providers.Base.Virtualization.ConcreteJob> GetVirtualMachineJobs(int itemId)
        {
            return _virtualizationServerController.GetVirtualMachineJobs(itemId);
        }

        public void UpdateMacAddress(int itemId, string adapter, string mac)
        {
            _virtualizationServerController.UpdateMacAddress(itemId, adapter, mac);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject ChangeAdministratorPassword(int itemId, string password)
        {
            return _virtualizationServerController.ChangeAdministratorPassword(itemId, password);
        }

        public TalleRex.Providers.Base.Virtualization.VirtualMachine GetVirtualMachineConfigurationDetails(int itemId)
        {
            return _virtualizationServerController.GetVirtualMachineConfigurationDetails(itemId);
        }

        public TalleRex.Providers.Base.Virtualization.Config.LibraryItem GetInsertedDvdDisk(int itemId)
        {
            return _virtualizationServerController.GetInsertedDvdDisk(itemId);
        }

        public TalleRex.Providers.Base.Virtualization.Config.LibraryItem[] GetLibraryDisks(int itemId)
        {
            return _virtualizationServerController.GetLibraryDisks(itemId);
        }

        public TalleRex.EnterpriseServer.Base.Servers.ServiceInfo[] GetServicesWithExtendedDvdSupport()
        {
            return _virtualizationServerController.GetServicesWithExtendedDvdSupport();
        }

        public List<TalleRex.EnterpriseServer.Base.Servers.ServiceInfo> GetAllVPSServices()
        {
            return _virtualizationServerController.GetAllVPSServices();
        }

        public TalleRex.Providers.Base.Virtualization.Config.LibraryItem[] GetLibraryDisksForPolicyEditor(int serviceId)
        {
            return _virtualizationServerController.GetLibraryDisksForPolicyEditor(serviceId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject InsertDvdDisk(int itemId, string isoPath)
        {
            return _virtualizationServerController.InsertDvdDisk(itemId, isoPath);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject EjectDvdDisk(int itemId)
        {
            return _virtualizationServerController.EjectDvdDisk(itemId);
        }

        public TalleRex.Providers.Base.Virtualization.VirtualMachineSnapshot[] GetVirtualMachineSnapshots(int itemId)
        {
            return _virtualizationServerController.GetVirtualMachineSnapshots(itemId);
        }

        public TalleRex.Providers.Base.Virtualization.VirtualMachineSnapshot GetSnapshot(int itemId, string snaphostId)
        {
            return _virtualizationServerController.GetSnapshot(itemId, snaphostId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject CreateSnapshot(int itemId)
        {
            return _virtualizationServerController.CreateSnapshot(itemId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject ApplySnapshot(int itemId, string snapshotId)
        {
            return _virtualizationServerController.ApplySnapshot(itemId, snapshotId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject RenameSnapshot(int itemId, string snapshotId, string newName)
        {
            return _virtualizationServerController.RenameSnapshot(itemId, snapshotId, newName);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject DeleteSnapshot(int itemId, string snapshotId)
        {
            return _virtualizationServerController.DeleteSnapshot(itemId, snapshotId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject DeleteSnapshotSubtree(int itemId, string snapshotId)
        {
            return _virtualizationServerController.DeleteSnapshotSubtree(itemId, snapshotId);
        }

        public byte[] GetSnapshotThumbnail(int itemId, string snapshotId, TalleRex.Providers.Base.Virtualization.ThumbnailSize size)
        {
            return _virtualizationServerController.GetSnapshotThumbnail(itemId, snapshotId, size);
        }

        public TalleRex.EnterpriseServer.Base.Virtualization.NetworkAdapterDetails GetExternalNetworkAdapterDetails(int itemId)
        {
            return _virtualizationServerController.GetExternalNetworkAdapterDetails(itemId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject AddVirtualMachineExternalIPAddresses(int itemId, bool selectRandom, int addressesNumber, int[] addressId)
        {
            return _virtualizationServerController.AddVirtualMachineExternalIPAddresses(itemId, selectRandom, addressesNumber, addressId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject SetVirtualMachinePrimaryExternalIPAddress(int itemId, int addressId)
        {
            return _virtualizationServerController.SetVirtualMachinePrimaryExternalIPAddress(itemId, addressId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject DeleteVirtualMachineExternalIPAddresses(int itemId, int[] addressId)
        {
            return _virtualizationServerController.DeleteVirtualMachineExternalIPAddresses(itemId, addressId);
        }

        public TalleRex.EnterpriseServer.Base.Virtualization.NetworkAdapterDetails GetPrivateNetworkAdapterDetails(int itemId)
        {
            return _virtualizationServerController.GetPrivateNetworkAdapterDetails(itemId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject AddVirtualMachinePrivateIPAddresses(int itemId, bool selectRandom, int addressesNumber, string[] addresses)
        {
            return _virtualizationServerController.AddVirtualMachinePrivateIPAddresses(itemId, selectRandom, addressesNumber, addresses);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject SetVirtualMachinePrimaryPrivateIPAddress(int itemId, int addressId)
        {
            return _virtualizationServerController.SetVirtualMachinePrimaryPrivateIPAddress(itemId, addressId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject DeleteVirtualMachinePrivateIPAddresses(int itemId, int[] addressId)
        {
            return _virtualizationServerController.DeleteVirtualMachinePrivateIPAddresses(itemId, addressId);
        }

        public List<TalleRex.EnterpriseServer.Base.Virtualization.VirtualMachinePermission> GetVirtualMachinePermissions(int itemId)
        {
            return _virtualizationServerController.GetVirtualMachinePermissions(itemId);
        }

        public int UpdateVirtualMachineUserPermissions(int itemId, VirtualMachinePermission[] permissions)
        {
            return _virtualizationServerController.UpdateVirtualMachineUserPermissions(itemId, permissions);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject DeleteVirtualMachine(int itemId, bool saveFiles, bool exportVps, string exportPath)
        {
            return _virtualizationServerController.DeleteVirtualMachine(itemId, saveFiles, exportVps, exportPath);
        }

        public int ReinstallVirtualMachine(int itemId, string adminPassword, bool preserveVirtualDiskFiles, bool saveVirtualDisk, bool exportVps, string exportPath)
        {
            return _virtualizationServerController.ReinstallVirtualMachine(itemId, adminPassword, preserveVirtualDiskFiles, saveVirtualDisk, exportVps, exportPath);
        }

        public string GetVirtualMachineSummaryText(int itemId)
        {
            return _virtualizationServerController.GetVirtualMachineSummaryText(itemId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject SendVirtualMachineSummaryLetter(int itemId, string to, string bcc)
        {
            return _virtualizationServerController.SendVirtualMachineSummaryLetter(itemId, to, bcc);
        }

        public TalleRex.Providers.Base.Virtualization.Replication.CertificateInfo[] GetCertificates(int serviceId, string remoteServer)
        {
            return _virtualizationServerController.GetCertificates(serviceId, remoteServer);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject SetReplicaServer(int serviceId, string remoteServer, string thumbprint, string storagePath)
        {
            return _virtualizationServerController.SetReplicaServer(serviceId, remoteServer, thumbprint, storagePath);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject UnsetReplicaServer(int serviceId, string remoteServer)
        {
            return _virtualizationServerController.UnsetReplicaServer(serviceId, remoteServer);
        }

        public TalleRex.Providers.Base.Virtualization.Replication.ReplicationServerInfo GetReplicaServer(int serviceId, string remoteServer)
        {
            return _virtualizationServerController.GetReplicaServer(serviceId, remoteServer);
        }

        public TalleRex.Providers.Base.Virtualization.Replication.VmReplication GetReplication(int itemId)
        {
            return _virtualizationServerController.GetReplication(itemId);
        }

        public TalleRex.Providers.Base.Virtualization.Replication.ReplicationDetailInfo GetReplicationInfo(int itemId)
        {
            return _virtualizationServerController.GetReplicationInfo(itemId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject SetVmReplication(int itemId, VmReplication replication)
        {
            return _virtualizationServerController.SetVmReplication(itemId, replication);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject DisableVmReplication(int itemId)
        {
            return _virtualizationServerController.DisableVmReplication(itemId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject PauseReplication(int itemId)
        {
            return _virtualizationServerController.PauseReplication(itemId);
        }

        public TalleRex.Providers.Base.ResultObjects.ResultObject ResumeReplication(int itemId)
        {
            return _virtualizationServerController.ResumeReplication(itemId);
        }

        public TalleRex.EnterpriseServer.Base.Virtualization.VirtualNetwork[] GetVirtualNetworks(int? packageId)
        {
            return _virtualizationServerController.GetVirtualNetworks(packageId);
        }

        public TalleRex.EnterpriseServer.Base.Virtualization.VirtualNetworkExtended[] GetVirtualNetworksExtended(int? packageId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return _virtualizationServerController.GetVirtualNetworksExtended(packageId, filterColumn, filterValue, sortColumn, startRow, maximumRows);
        }

        public TalleRex.EnterpriseServer.Base.Virtualization.VirtualNetwork GetVirtualNetwork(int id)
        {
            return _virtualizationServerController.GetVirtualNetwork(id);
        }

        public int CreateOrUpdateVirtualNetwork(VirtualNetwork network)
        {
            return _virtualizationServerController.CreateOrUpdateVirtualNetwork(network);
        }

        public void DeleteVirtualNetwork(int id)
        {
            _virtualizationServerController.DeleteVirtualNetwork(id);
        }

        public void AllocateVirtualNetwork(int id, int packageId)
        {
            _virtualizationServerController.AllocateVirtualNetwork(id, packageId);
        }

        public void DeallocateVirtualNetwork(int id, int packageId)
        {
            _virtualizationServerController.DeallocateVirtualNetwork(id, packageId);
        }

        public TalleRex.Providers.Base.Virtualization.PortProfile[] GetPortProfiles(int serviceId)
        {
            return _virtualizationServerController.GetPortProfiles(serviceId);
        }

        public TalleRex.EnterpriseServer.Base.Virtualization.ServiceVirtualNetworkSubnets[] GetAllVirtualNetworkSubnets()
        {
            return _virtualizationServerController.GetAllVirtualNetworkSubnets();
        }

        public TalleRex.EnterpriseServer.Base.Virtualization.ServiceVirtualNetworkSubnets[] GetAvailableForImportVirtualNetworkSubnets()
        {
            return _virtualizationServerController.GetAvailableForImportVirtualNetworkSubnets();
        }

        public TalleRex.EnterpriseServer.Base.Users.UserInfo[] GetUsersForImportNetwork(int serviceId)
        {
            return _virtualizationServerController.GetUsersForImportNetwork(serviceId);
        }

        public TalleRex.EnterpriseServer.Base.Packages.PackageInfo[] GetPackagesForImportNetwork(int serviceId, int userId)
        {
            return _virtualizationServerController.GetPackagesForImportNetwork(serviceId, userId);
        }

        public void ImportVirtualNetwork(int serviceId, string networkName, int userId, int packageId)
        {
            _virtualizationServerController.ImportVirtualNetwork(serviceId, networkName, userId, packageId);
        }

        public bool IsVirtualNetworkEnabled(int packageId)
        {
            return _virtualizationServerController.IsVirtualNetworkEnabled(packageId);
        }

        public bool IsVirtualNetworkEnabledByServiceId(int serviceId)
        {
            return _virtualizationServerController.IsVirtualNetworkEnabledByServiceId(serviceId);
        }

        public bool IsScVmmEnabled(int packageId)
        {
            return _virtualizationServerController.IsScVmmEnabled(packageId);
        }

        public string[] GetAvailabilitySets(int packageId)
        {
            return _virtualizationServerController.GetAvailabilitySets(packageId);
        }

        public bool ConnectToScmmServer(int serviceId, string server)
        {
            return _virtualizationServerController.ConnectToScmmServer(serviceId, server);
        }

        public TalleRex.EnterpriseServer.Base.Virtualization.VmTemplate[] GetVmTemplates()
        {
            return _virtualizationServerController.GetVmTemplates();
        }

        public TalleRex.EnterpriseServer.Base.Virtualization.VmTemplate[] GetVmTemplatesByPackageId(int packageId)
        {
            return _virtualizationServerController.GetVmTemplatesByPackageId(packageId);
        }

        public bool AnyVmTemplate()
        {
            return _virtualizationServerController.AnyVmTemplate();
        }

        public TalleRex.EnterpriseServer.Base.Virtualization.VmTemplate GetVmTemplateById(int id)
        {
            return _virtualizationServerController.GetVmTemplateById(id);
        }

        public int SetVmTemplate(VmTemplate template)
        {
            return _virtualizationServerController.SetVmTemplate(template);
        }

        public void DeleteVmTemplate(int id)
        {
            _virtualizationServerController.DeleteVmTemplate(id);
        }
    }
}
