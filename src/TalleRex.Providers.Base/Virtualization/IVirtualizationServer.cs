using TalleRex.Providers.Base.Virtualization.Config;
using TalleRex.Providers.Base.Virtualization.Replication;

namespace TalleRex.Providers.Base.Virtualization
{
    /// <summary>
    /// Virtualization service (Hyper-V and SCVMM): hosts, virtual machines, snapshots, switches,
    /// DVD media, KVP exchange, virtual hard disks, jobs, replication and the SCVMM networks,
    /// availability sets and templates.
    /// </summary>
    public interface IVirtualizationServer
    {
        string GetVmServer(string vmId);
        string[] GetServers();
        int GetProcessorCoresNumber(string server);
        PerformanceMetric[] GetPerformanceMetrics(string vmId, PerformanceMetricCounter counter);
        void UpdateMacAddress(string vmId, string adapter, string mac);
        VirtualMachine GetVirtualMachine(string vmId);
        VirtualMachine GetVirtualMachineWithServerAndClusterName(string vmId, string dispatchedServerName, string dispatchedClusterName);
        VirtualMachine GetVirtualMachineEx(string vmId, VMInfoMode mode);
        VirtualMachine[] GetVirtualMachines();
        byte[] GetVirtualMachineThumbnailImage(string vmId, ThumbnailSize size);
        VirtualMachine CreateVirtualMachine(string server, VirtualMachine vm);
        VirtualMachine UpdateVirtualMachine(VirtualMachine vm);
        JobResult ChangeVirtualMachineState(string vmId, VirtualMachineRequestedState newState);
        JobResult ChangeVirtualMachineStateByName(string vmId, string vmName, VirtualMachineRequestedState newState);
        ReturnCode ShutDownVirtualMachine(string vmId, bool force, string reason);
        ReturnCode ShutDownVirtualMachineByName(string vmId, string vmName, bool force, string reason);
        ConcreteJob[] GetVirtualMachineJobs(string vmId);
        JobResult RenameVirtualMachine(string vmId, string name);
        JobResult DeleteVirtualMachine(string vmId);
        JobResult DeleteVirtualMachineEx(string vmId);
        JobResult ExportVirtualMachine(string vmId, string exportPath);
        VirtualMachineSnapshot[] GetVirtualMachineSnapshots(string vmId);
        VirtualMachineSnapshot GetSnapshot(string vmId, string snapshotId);
        JobResult CreateSnapshot(string vmId);
        JobResult RenameSnapshot(string vmId, string snapshotId, string name);
        JobResult ApplySnapshot(string vmId, string snapshotId);
        JobResult DeleteSnapshot(string vmId, string snapshotId);
        JobResult DeleteSnapshotSubtree(string vmId, string snapshotId);
        byte[] GetSnapshotThumbnailImage(string vmId, string snapshotId, ThumbnailSize size);
        VirtualSwitch[] GetExternalSwitches(string computerName);
        VirtualSwitch[] GetSwitches(string server);
        bool SwitchExists(string server, string switchId);
        VirtualSwitch CreateSwitch(string server, string name);
        ReturnCode DeleteSwitch(string server, string switchId);
        bool IsExtendedDvdOperationsSupported();
        LibraryItem[] GetLibraryIsoImages();
        string GetInsertedDvd(string vmId, string vmName);
        LibraryItem GetInsertedDvdEx(string vmName);
        JobResult InsertDvd(string vmId, string vmName, string isoPath);
        JobResult EjectDvd(string vmId, string vmName);
        KvpExchangeDataItem[] GetKVPItems(string vmId);
        KvpExchangeDataItem[] GetStandardKVPItems(string vmId);
        JobResult AddKVPItems(string vmId, KvpExchangeDataItem[] items);
        JobResult RemoveKVPItems(string vmId, string[] itemNames);
        JobResult ModifyKVPItems(string vmId, KvpExchangeDataItem[] items);
        VirtualHardDiskInfo GetVirtualHardDiskInfo(string server, string vhdPath);
        MountedDiskInfo MountVirtualHardDisk(string server, string vhdPath);
        ReturnCode UnmountVirtualHardDisk(string server, string vhdPath);
        JobResult ExpandVirtualHardDisk(string server, string vhdPath, ulong sizeGB);
        JobResult ConvertVirtualHardDisk(string server, string sourcePath, string destinationPath, VirtualHardDiskType diskType);
        void DeleteRemoteFile(string server, string path);
        void ExpandDiskVolume(string server, string diskAddress, string volumeName);
        string ReadRemoteFile(string server, string path);
        void WriteRemoteFile(string server, string path, string content);
        ConcreteJob GetJob(string jobId);
        ConcreteJob[] GetAllJobs();
        ChangeJobStateReturnCode ChangeJobState(string jobId, ConcreteJobRequestedState newState);
        CertificateInfo[] GetCertificates(string remoteServer);
        void SetReplicaServer(string remoteServer, string thumbprint, string storagePath);
        void UnsetReplicaServer(string remoteServer);
        ReplicationServerInfo GetReplicaServer(string remoteServer);
        void EnableVmReplication(string vmId, string replicaServer, VmReplication replication);
        void SetVmReplication(string vmId, string replicaServer, VmReplication replication);
        void TestReplicationServer(string vmId, string replicaServer, string localThumbprint);
        void StartInitialReplication(string vmId);
        VmReplication GetReplication(string vmId);
        void DisableVmReplication(string vmId);
        ReplicationDetailInfo GetReplicationInfo(string vmId);
        void PauseReplication(string vmId);
        void ResumeReplication(string vmId);
        bool ConnectToScvmmServer(string server);
        string[] GetAvailabilitySets();
        void SetAvailabilitySet(string vm, string[] sets);
        string[] GetVmAvailabilitySets(string vm);
        void SetCustomerSubnets(string customer, SubnetVlan[] subnets);
        PortProfile[] GetPortProfiles();
        void SetVirtualNetwork(string customer, string vmId);
        VirtualNetworkSubnets[] GetVirtualNetworkSubnets();
        VirtualNetworkSubnets GetVirtualNetworkSubnetsByName(string name);
        ScvmmVmTemplate[] GetScvmmTemplates();    }
}
