/*
 * Exposes an IVirtualizationServer over HTTP. Each authenticated POST action is routed by
 * controller and method name, forwards its bound arguments to the provider, and returns the
 * provider's value unchanged. The actions are grouped by area: host information, virtual machines,
 * snapshots, switches, DVD media, key-value exchange items, virtual disks and remote files, jobs,
 * replication, and a last group for availability sets, networks and templates. The provider is
 * resolved on the first action call and cached for the controller instance. Outcomes reported in a
 * JobResult, ReturnCode or ChangeJobStateReturnCode travel in the response body with a success
 * status, while an exception from the provider propagates to the ASP.NET Core pipeline.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Providers.Base.Virtualization;
using TalleRex.Providers.Base.Virtualization.Config;
using TalleRex.Providers.Base.Virtualization.Replication;
using System;

namespace TalleRex.Core.Server.Controllers.Providers
{
    /// <summary>
    /// Every action needs an authenticated caller. The template has no route parameters, so all
    /// inputs come from request binding.
    /// </summary>
    [Authorize]
    [Route("[controller]/[action]")]
    public class VirtualizationServerController : ApiControllerBase
    {
        /// <summary>
        /// Holds the cached provider, which stays null until the first action reads Provider.
        /// </summary>
        private IVirtualizationServer _provider;
        public VirtualizationServerController(IServiceProvider serviceProvider) : base(serviceProvider) { }
        /// <summary>
        /// A null from GetProvider is not kept as resolved: ?? sees null again on the next read and
        /// calls GetProvider once more.
        /// </summary>
        private IVirtualizationServer Provider => _provider ?? (_provider = GetProvider<IVirtualizationServer>());

        // ---------------------------------------------------------------
        // Server info
        // ---------------------------------------------------------------

        [HttpPost]
        public string GetVmServer(string vmId)
        {
            // vmId is forwarded as a string without parsing, so the provider alone decides which
            // id formats it accepts.
            return Provider.GetVmServer(vmId);
        }

        /// <summary>
        /// The fully qualified attribute used from here on is the same HttpPost attribute as the
        /// short form above, and both spellings behave identically.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpPost]
        public string[] GetServers()
        {
            return Provider.GetServers();
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public int GetProcessorCoresNumber(string server)
        {
            // The controller keeps no copy of the core count, so each request calls the provider
            // again for the named server.
            return Provider.GetProcessorCoresNumber(server);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public PerformanceMetric[] GetPerformanceMetrics(string vmId, PerformanceMetricCounter counter)
        {
            // counter is forwarded without any check that it is a defined enum value.
            return Provider.GetPerformanceMetrics(vmId, counter);
        }


        // virtual machines

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public void UpdateMacAddress(string vmId, string adapter, string mac)
        {
            // adapter and mac are forwarded as text without format checks, so the provider decides
            // what counts as a valid address.
            Provider.UpdateMacAddress(vmId, adapter, mac);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public VirtualMachine GetVirtualMachine(string vmId)
        {
            return Provider.GetVirtualMachine(vmId);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public VirtualMachine GetVirtualMachineWithServerAndClusterName(string vmId, string dispatchedServerName, string dispatchedClusterName)
        {
            // Both dispatched names are forwarded alongside vmId exactly as bound, including null
            // when the request leaves them out.
            return Provider.GetVirtualMachineWithServerAndClusterName(vmId, dispatchedServerName, dispatchedClusterName);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public VirtualMachine GetVirtualMachineEx(string vmId, VMInfoMode mode)
        {
            // mode is handed to the provider unchanged, and the VirtualMachine is returned as the
            // provider fills it.
            return Provider.GetVirtualMachineEx(vmId, mode);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public VirtualMachine[] GetVirtualMachines()
        {
            return Provider.GetVirtualMachines();
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public byte[] GetVirtualMachineThumbnailImage(string vmId, ThumbnailSize size)
        {
            // The thumbnail comes back as raw bytes in the body, which a JSON formatter writes as
            // a base64 string. A null array yields an empty 204 response under the default
            // formatters.
            return Provider.GetVirtualMachineThumbnailImage(vmId, size);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public VirtualMachine CreateVirtualMachine(string server, VirtualMachine vm)
        {
            // The response is whatever VirtualMachine the provider returns for the given server
            // and vm.
            return Provider.CreateVirtualMachine(server, vm);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public VirtualMachine UpdateVirtualMachine(VirtualMachine vm)
        {
            return Provider.UpdateVirtualMachine(vm);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public JobResult ChangeVirtualMachineState(string vmId, VirtualMachineRequestedState newState)
        {
            // The JobResult is passed back as is, so a failed state change reported inside it
            // still goes out with a success status.
            return Provider.ChangeVirtualMachineState(vmId, newState);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public JobResult ChangeVirtualMachineStateByName(string vmId, string vmName, VirtualMachineRequestedState newState)
        {
            // Both vmId and vmName reach the provider. The controller neither requires either one
            // nor checks that they refer to the same machine.
            return Provider.ChangeVirtualMachineStateByName(vmId, vmName, newState);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public ReturnCode ShutDownVirtualMachine(string vmId, bool force, string reason)
        {
            // force and reason go straight to the provider, and the ReturnCode result is sent back
            // without being mapped to an HTTP status.
            return Provider.ShutDownVirtualMachine(vmId, force, reason);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public ReturnCode ShutDownVirtualMachineByName(string vmId, string vmName, bool force, string reason)
        {
            return Provider.ShutDownVirtualMachineByName(vmId, vmName, force, reason);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public ConcreteJob[] GetVirtualMachineJobs(string vmId)
        {
            return Provider.GetVirtualMachineJobs(vmId);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public JobResult RenameVirtualMachine(string vmId, string name)
        {
            // name is neither validated nor trimmed before it is forwarded.
            return Provider.RenameVirtualMachine(vmId, name);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public JobResult DeleteVirtualMachine(string vmId)
        {
            return Provider.DeleteVirtualMachine(vmId);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public JobResult DeleteVirtualMachineEx(string vmId)
        {
            // This action calls its own provider method, but the controller handles both delete
            // variants identically.
            return Provider.DeleteVirtualMachineEx(vmId);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public JobResult ExportVirtualMachine(string vmId, string exportPath)
        {
            // exportPath is forwarded unchanged, and the provider interprets it.
            return Provider.ExportVirtualMachine(vmId, exportPath);
        }


        // snapshots

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public VirtualMachineSnapshot[] GetVirtualMachineSnapshots(string vmId)
        {
            // The snapshot actions take vmId and, where needed, a snapshotId string, and both are
            // forwarded unchanged.
            return Provider.GetVirtualMachineSnapshots(vmId);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public VirtualMachineSnapshot GetSnapshot(string vmId, string snapshotId)
        {
            return Provider.GetSnapshot(vmId, snapshotId);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public JobResult CreateSnapshot(string vmId)
        {
            // CreateSnapshot takes only vmId, and RenameSnapshot is the action that sets a
            // snapshot's name through this controller.
            return Provider.CreateSnapshot(vmId);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public JobResult RenameSnapshot(string vmId, string snapshotId, string name)
        {
            return Provider.RenameSnapshot(vmId, snapshotId, name);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public JobResult ApplySnapshot(string vmId, string snapshotId)
        {
            return Provider.ApplySnapshot(vmId, snapshotId);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public JobResult DeleteSnapshot(string vmId, string snapshotId)
        {
            return Provider.DeleteSnapshot(vmId, snapshotId);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public JobResult DeleteSnapshotSubtree(string vmId, string snapshotId)
        {
            // DeleteSnapshotSubtree is a separate provider call from DeleteSnapshot, and the
            // provider decides which snapshots it removes.
            return Provider.DeleteSnapshotSubtree(vmId, snapshotId);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public byte[] GetSnapshotThumbnailImage(string vmId, string snapshotId, ThumbnailSize size)
        {
            // Returns a byte-array response like the virtual machine thumbnail, selected
            // additionally by snapshotId.
            return Provider.GetSnapshotThumbnailImage(vmId, snapshotId, size);
        }


        // switches

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public VirtualSwitch[] GetExternalSwitches(string computerName)
        {
            // Takes a computerName where the other switch actions take server, and both are plain
            // strings passed through.
            return Provider.GetExternalSwitches(computerName);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public VirtualSwitch[] GetSwitches(string server)
        {
            return Provider.GetSwitches(server);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public bool SwitchExists(string server, string switchId)
        {
            // The bool answer is serialized directly as the response body.
            return Provider.SwitchExists(server, switchId);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public VirtualSwitch CreateSwitch(string server, string name)
        {
            return Provider.CreateSwitch(server, name);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public ReturnCode DeleteSwitch(string server, string switchId)
        {
            // A ReturnCode that reports failure comes back in the body rather than as an HTTP
            // error.
            return Provider.DeleteSwitch(server, switchId);
        }

        // dvd (with extensions)

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public bool IsExtendedDvdOperationsSupported()
        {
            // Lets a caller ask whether the extended DVD operations are supported. The controller
            // does not consult this before serving the DVD actions below.
            return Provider.IsExtendedDvdOperationsSupported();
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public LibraryItem[] GetLibraryIsoImages()
        {
            return Provider.GetLibraryIsoImages();
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public string GetInsertedDvd(string vmId, string vmName)
        {
            // The plain DVD actions take both vmId and vmName, while GetInsertedDvdEx takes only
            // vmName, and all of them are forwarded as received.
            return Provider.GetInsertedDvd(vmId, vmName);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public LibraryItem GetInsertedDvdEx(string vmName)
        {
            return Provider.GetInsertedDvdEx(vmName);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public JobResult InsertDvd(string vmId, string vmName, string isoPath)
        {
            // isoPath is forwarded unchanged and is not checked against the list from
            // GetLibraryIsoImages.
            return Provider.InsertDvd(vmId, vmName, isoPath);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public JobResult EjectDvd(string vmId, string vmName)
        {
            return Provider.EjectDvd(vmId, vmName);
        }


        // kvp exchange items

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public KvpExchangeDataItem[] GetKVPItems(string vmId)
        {
            // GetKVPItems and GetStandardKVPItems call separate provider methods for the same
            // vmId.
            return Provider.GetKVPItems(vmId);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public KvpExchangeDataItem[] GetStandardKVPItems(string vmId)
        {
            return Provider.GetStandardKVPItems(vmId);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public JobResult AddKVPItems(string vmId, KvpExchangeDataItem[] items)
        {
            // Arrays of items or names are bound from the request and handed over whole, and an
            // empty or null array is forwarded as such.
            return Provider.AddKVPItems(vmId, items);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public JobResult RemoveKVPItems(string vmId, string[] itemNames)
        {
            return Provider.RemoveKVPItems(vmId, itemNames);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public JobResult ModifyKVPItems(string vmId, KvpExchangeDataItem[] items)
        {
            return Provider.ModifyKVPItems(vmId, items);
        }


        // vhd management

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public VirtualHardDiskInfo GetVirtualHardDiskInfo(string server, string vhdPath)
        {
            // The virtual disk actions name a host server and a path string, and both are passed
            // through unchanged.
            return Provider.GetVirtualHardDiskInfo(server, vhdPath);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public MountedDiskInfo MountVirtualHardDisk(string server, string vhdPath)
        {
            // MountedDiskInfo is returned as the provider builds it. UnmountVirtualHardDisk takes
            // the same server and vhdPath pair.
            return Provider.MountVirtualHardDisk(server, vhdPath);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public ReturnCode UnmountVirtualHardDisk(string server, string vhdPath)
        {
            return Provider.UnmountVirtualHardDisk(server, vhdPath);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public JobResult ExpandVirtualHardDisk(string server, string vhdPath, ulong sizeGB)
        {
            // sizeGB is a ulong forwarded without conversion, and the controller applies no
            // minimum or maximum.
            return Provider.ExpandVirtualHardDisk(server, vhdPath, sizeGB);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public JobResult ConvertVirtualHardDisk(string server, string sourcePath, string destinationPath, VirtualHardDiskType diskType)
        {
            // sourcePath, destinationPath and diskType are forwarded unchanged.
            return Provider.ConvertVirtualHardDisk(server, sourcePath, destinationPath, diskType);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public void DeleteRemoteFile(string server, string path)
        {
            // The remote file actions pass server and path through to the provider exactly as
            // given.
            Provider.DeleteRemoteFile(server, path);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public void ExpandDiskVolume(string server, string diskAddress, string volumeName)
        {
            // diskAddress and volumeName are forwarded as text.
            Provider.ExpandDiskVolume(server, diskAddress, volumeName);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public string ReadRemoteFile(string server, string path)
        {
            // The file contents come back as a single string, so the whole file is held in memory
            // for the response.
            return Provider.ReadRemoteFile(server, path);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public void WriteRemoteFile(string server, string path, string content)
        {
            // content arrives as one string and is handed over whole.
            Provider.WriteRemoteFile(server, path, content);
        }


        // jobs

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public ConcreteJob GetJob(string jobId)
        {
            // The job actions look jobs up by a jobId string.
            return Provider.GetJob(jobId);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public ConcreteJob[] GetAllJobs()
        {
            return Provider.GetAllJobs();
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public ChangeJobStateReturnCode ChangeJobState(string jobId, ConcreteJobRequestedState newState)
        {
            // The ChangeJobStateReturnCode result is returned as the body without being turned
            // into an HTTP status.
            return Provider.ChangeJobState(jobId, newState);
        }


        // replication

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public CertificateInfo[] GetCertificates(string remoteServer)
        {
            // The replication actions take the remote server's name as a plain string, forwarded
            // as given.
            return Provider.GetCertificates(remoteServer);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public void SetReplicaServer(string remoteServer, string thumbprint, string storagePath)
        {
            // thumbprint and storagePath go to the provider unchanged, and the thumbprint is not
            // checked against GetCertificates.
            Provider.SetReplicaServer(remoteServer, thumbprint, storagePath);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public void UnsetReplicaServer(string remoteServer)
        {
            Provider.UnsetReplicaServer(remoteServer);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public ReplicationServerInfo GetReplicaServer(string remoteServer)
        {
            return Provider.GetReplicaServer(remoteServer);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public void EnableVmReplication(string vmId, string replicaServer, VmReplication replication)
        {
            // EnableVmReplication and SetVmReplication take the same three arguments but call
            // different provider methods. The controller does not check the current replication
            // state before either one.
            Provider.EnableVmReplication(vmId, replicaServer, replication);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public void SetVmReplication(string vmId, string replicaServer, VmReplication replication)
        {
            Provider.SetVmReplication(vmId, replicaServer, replication);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public void TestReplicationServer(string vmId, string replicaServer, string localThumbprint)
        {
            // localThumbprint is forwarded unchanged. Because the action returns no value, a
            // failed test can reach the caller only as an exception.
            Provider.TestReplicationServer(vmId, replicaServer, localThumbprint);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public void StartInitialReplication(string vmId)
        {
            Provider.StartInitialReplication(vmId);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public VmReplication GetReplication(string vmId)
        {
            return Provider.GetReplication(vmId);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public void DisableVmReplication(string vmId)
        {
            Provider.DisableVmReplication(vmId);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public ReplicationDetailInfo GetReplicationInfo(string vmId)
        {
            return Provider.GetReplicationInfo(vmId);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public void PauseReplication(string vmId)
        {
            Provider.PauseReplication(vmId);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public void ResumeReplication(string vmId)
        {
            Provider.ResumeReplication(vmId);
        }


        // scvmm

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public bool ConnectToScvmmServer(string server)
        {
            // Returns the provider's bool for the connection attempt, and a false result still
            // goes out as a successful HTTP response.
            return Provider.ConnectToScvmmServer(server);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public string[] GetAvailabilitySets()
        {
            return Provider.GetAvailabilitySets();
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public void SetAvailabilitySet(string vm, string[] sets)
        {
            // sets is a string array handed over whole, and vm is passed as a plain string.
            Provider.SetAvailabilitySet(vm, sets);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public string[] GetVmAvailabilitySets(string vm)
        {
            return Provider.GetVmAvailabilitySets(vm);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public void SetCustomerSubnets(string customer, SubnetVlan[] subnets)
        {
            // subnets is a bound SubnetVlan array, forwarded unchanged together with customer.
            Provider.SetCustomerSubnets(customer, subnets);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public PortProfile[] GetPortProfiles()
        {
            return Provider.GetPortProfiles();
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public void SetVirtualNetwork(string customer, string vmId)
        {
            Provider.SetVirtualNetwork(customer, vmId);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public VirtualNetworkSubnets[] GetVirtualNetworkSubnets()
        {
            return Provider.GetVirtualNetworkSubnets();
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public VirtualNetworkSubnets GetVirtualNetworkSubnetsByName(string name)
        {
            // Looks up one entry by name. A null result from the provider becomes a 204 response
            // under the default formatters.
            return Provider.GetVirtualNetworkSubnetsByName(name);
        }

        [Microsoft.AspNetCore.Mvc.HttpPost]
        public ScvmmVmTemplate[] GetScvmmTemplates()
        {
            // The templates array is returned unchanged, and an empty array is sent as an empty
            // JSON array rather than as 204.
            return Provider.GetScvmmTemplates();
        }
    }
}
