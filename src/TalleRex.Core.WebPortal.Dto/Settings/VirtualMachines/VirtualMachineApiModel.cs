/*
 * Defines the data shapes for virtual machine creation, import, editing, listing, replication and
 * network details. CreateVirtualMachineModel nests ExternalNetworkEditModel,
 * PrivateNetworkEditModel and VirtualMachineTemplateUi, each created with the parent, so a new
 * create request has no null sections. VirtualMachineTemplateUi stores most options as a Value and
 * AllowUserControl pair, and VirtualMachineTemplateEditUi extends it with id and service fields.
 * VirtualMachineUi gathers runtime state with adapter, disk and dynamic-memory children, while the
 * two paged filters reuse TableSearchPagedFilter and add a package id.
 */
using System;
using System.Collections.Generic;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines
{
    /// <summary>
    /// Pairs a certificate thumbprint with a display title; the accessors are written set-then-get
    /// but act as ordinary auto-properties.
    /// </summary>
    public class CertificateInfoUi
    {
        public string Thumbprint { set; get; }

        public string Title { set; get; }
    }

    /// <summary>
    /// HostName and the three nested models are created with the instance. AdminPassword and
    /// ConfirmAdminPassword are plain strings with no attribute, and this class does not compare
    /// them.
    /// </summary>
    public class CreateVirtualMachineModel
    {
        public int PackageId { get; set; }

        public bool SendSummary { get; set; }

        public string SummaryEmail { get; set; }

        public string Server { get; set; }

        /// <summary>
        /// Target-typed new gives each instance its own empty PrincipalName, so callers can set its
        /// members without allocating one first.
        /// </summary>
        public PrincipalName HostName { get; set; } = new();

        public int TemplateId { get; set; }

        public string AdminPassword { get; set; }

        public string ConfirmAdminPassword { get; set; }

        public bool SavePasswordInVault { get; set; }

        public ExternalNetworkEditModel ExternalNetwork { get; set; } = new ExternalNetworkEditModel();

        public PrivateNetworkEditModel PrivateNetwork { get; set; } = new PrivateNetworkEditModel();

        public bool SkipAddManagementNetwork { get; set; }

        public VirtualMachineTemplateUi Template { get; set; } = new VirtualMachineTemplateUi();
    }

    /// <summary>
    /// ExportPath is a separate string that starts null whatever IsExportVps holds.
    /// </summary>
    public class DeleteVirtualMachineModel
    {
        public bool IsSaveFiles { get; set; }

        public bool IsExportVps { get; set; }

        public string ExportPath { get; set; }
    }

    /// <summary>
    /// Dynamic memory block used by VirtualMachineUi; unlike the template it has no
    /// AllowUserControl flags, and all values default to zero or false.
    /// </summary>
    public class DynamicMemoryUi
    {
        public bool Enabled { get; set; }

        public int Minimum { get; set; }

        public int Maximum { get; set; }

        public int Buffer { get; set; }

        public int Priority { get; set; }
    }

    /// <summary>
    /// Addresses come either as explicit int values or as a random count; RandomAddressesCount is
    /// nullable so a missing count differs from zero, and IpAddresses starts empty.
    /// </summary>
    public class ExternalNetworkEditModel
    {
        public int[] IpAddresses { get; set; } = Array.Empty<int>();

        public int? RandomAddressesCount { get; set; }

        public bool IsRandom { get; set; }

        public bool Skip { get; set; }
    }

    public class HostingAddonListItem
    {
        public int PlanId { get; set; }

        public string PlanName { get; set; }
    }

    public class MoveVirtualMachineModel
    {
        public int DestinationServiceId { get; set; }
    }

    /// <summary>
    /// IPAddresses is an array of per-address records and starts null, unlike the single
    /// IPAddresses string on VirtualMachineNetworkAdapterUi.
    /// </summary>
    public class NetworkAdapterDetailsUi
    {
        public string NetworkFormat { get; set; }

        public bool IsDhcp { get; set; }

        public string SubnetMask { get; set; }

        public NetworkAdapterIPAddressUi[] IPAddresses { get; set; }
    }

    /// <summary>
    /// SubnetMask and SubnetMaskCidr are two separate strings; neither is computed from the other
    /// here, so whoever fills the object must set both.
    /// </summary>
    public class NetworkAdapterIPAddressUi
    {
        public int AddressId { get; set; }

        public string IPAddress { get; set; }

        public string NatAddress { get; set; }

        public bool IsPrimary { get; set; }

        public string SubnetMask { get; set; }

        public string SubnetMaskCidr { get; set; }

        public string DefaultGateway { get; set; }
    }

    public class NetworkPoliciesModel
    {
        public bool IsVirtualNetworksEnabled { get; set; }

        public bool IsExternalNetworkAvailability { get; set; }

        public bool IsManagementNetworkAvailability { get; set; }

        public bool IsExternalNetworkQuotaEnabled { get; set; }

        public bool IsPrivateNetworkQuotaEnabled { get; set; }

        public bool IsManagementNetworkQuotaEnabled { get; set; }

        public int PrivateIpAddressesCount { get; set; }
    }

    /// <summary>
    /// Value is decimal, so readings keep exact base-10 digits rather than binary floating point.
    /// </summary>
    public class PerformanceMetricUi
    {
        public DateTime Date { get; set; }

        public decimal Value { get; set; }
    }

    public class PrivateIpAddressUi
    {
        public string IpAddress { get; set; }

        public int ItemId { get; set; }

        public string ItemName { get; set; }

        public bool IsPrimary { get; set; }
    }

    /// <summary>
    /// Same shape as ExternalNetworkEditModel except that addresses are strings rather than int
    /// values; IpAddresses likewise starts as an empty array.
    /// </summary>
    public class PrivateNetworkEditModel
    {
        public string[] IpAddresses { get; set; } = Array.Empty<string>();

        public int? RandomAddressesCount { get; set; }

        public bool IsRandom { get; set; }

        public bool Skip { get; set; }
    }

    /// <summary>
    /// DateTime and TimeSpan members are non-nullable, so an unset timestamp reads
    /// DateTime.MinValue and an unset latency reads TimeSpan.Zero; sizes are held as strings.
    /// </summary>
    public class ReplicationDetailInfoUi
    {
        public string PrimaryServerName { get; set; }

        public string ReplicaServerName { get; set; }

        public DateTime LastSynhronizedAt { get; set; }

        public ReplicationHealthUi Health { get; set; }

        public ReplicationStateUi State { get; set; }

        public VmReplicationModeUi Mode { get; set; }

        public string HealthDetails { get; set; }

        public DateTime FromTime { get; set; }

        public DateTime ToTime { get; set; }

        public string AverageSize { get; set; }

        public string MaximumSize { get; set; }

        public TimeSpan AverageLatency { get; set; }

        public int Errors { get; set; }

        public string PendingSize { get; set; }

        public int SuccessfulReplications { get; set; }

        public int MissedReplicationCount { get; set; }
    }

    public class UpdateHostNameModel
    {
        public PrincipalName HostName { get; set; } = new();

        public bool IsUpdateNetBios { get; set; }
    }

    /// <summary>
    /// Inherits the paging and search fields of TableSearchPagedFilter and adds a non-nullable
    /// PackageId that reads zero when not supplied.
    /// </summary>
    public class VdcPrivateNetworkFilter : TableSearchPagedFilter
    {
        public int PackageId { get; set; }
    }

    public class VirtualHardDiskInfoUi
    {
        public string Path { get; set; }
    }

    /// <summary>
    /// A password pair plus a vault flag; no attribute or check here links Password and
    /// ConfirmPassword.
    /// </summary>
    public class VirtualMachineChangePasswordModel
    {
        public string Password { get; set; }

        public string ConfirmPassword { get; set; }

        public bool SavePasswordInVault { get; set; }
    }

    public class VirtualMachineConfigurationDetailsUi
    {
        public string OperatingSystemTemplate { get; set; }
    }

    /// <summary>
    /// ExternalAddresses starts as an empty int array holding several values, while
    /// ManagementAddress is a single int defaulting to zero; the four Allowed flags and
    /// IsEnableRemoteDesktop default to false.
    /// </summary>
    public class VirtualMachineImportModel
    {
        public int ServiceId { get; set; }

        public string VirtualMachineId { get; set; }

        public string AdminPassword { get; set; }

        public int[] ExternalAddresses { get; set; } = Array.Empty<int>();

        public bool StartShutdownAllowed { get; set; }

        public bool PauseResumeAllowed { get; set; }

        public bool RebootAllowed { get; set; }

        public bool ResetAllowed { get; set; }

        public string ExternalNicMacAddress { get; set; }

        public string ManagementNicMacAddress { get; set; }

        public int ManagementAddress { get; set; }

        public bool IsEnableRemoteDesktop { get; set; }
    }

    public class VirtualMachineMetaItemUi
    {
        public int ItemId { get; set; }

        public string ItemName { get; set; }

        public int PackageId { get; set; }

        public string PackageName { get; set; }

        public string UserName { get; set; }

        public string StorageSpaceName { get; set; }

        public string ExternalIp { get; set; }

        public string VirtualIp { get; set; }

        public string IpAddress { get; set; }
    }

    /// <summary>
    /// Represents virtual machine network adapter
    /// </summary>
    public class VirtualMachineNetworkAdapterUi
    {
        public string Name { get; set; }

        public string MacAddress { get; set; }

        public string SwitchName { get; set; }

        public string Status { get; set; }

        public string IPAddresses { get; set; }

        public bool DynamicMacAddressEnabled { get; set; }
    }

    /// <summary>
    /// Unlike VirtualMachinesGridOptions, IsPackageActive here has no initializer and starts false.
    /// </summary>
    public class VirtualMachinePoliciesModel
    {
        public bool IsStartShutdownQuotaEnabled { get; set; }

        public bool IsPauseResumeQuotaEnabled { get; set; }

        public bool IsResetQuotaEnabled { get; set; }

        public bool IsRebootQuotaEnabled { get; set; }

        public bool IsPackageActive { get; set; }
    }

    /// <summary>
    /// Every flag defaults to false except IsPackageActive, which starts true, so options built
    /// without package data treat the package as active.
    /// </summary>
    public class VirtualMachinesGridOptions
    {
        public bool IsVirtualNetworksEnabled { get; set; }

        public bool IsIpAddressEnabled { get; set; }

        public bool IsExternalIpEnabled { get; set; }

        public bool SpaceEnabled { get; set; }

        public bool IsReplicationEnabled { get; set; }

        public bool IsReplicationManagementAllowed { get; set; }

        public bool AllowEditAndDetach { get; set; }

        public bool IsCreateAllowed { get; set; }

        public bool IsImportAllowed { get; set; }

        public bool IsResetAllowed { get; set; }

        public bool IsPauseResumeAllowed { get; set; }

        public bool IsStartShutdownAllowed { get; set; }

        public bool IsPackageActive { get; set; } = true;

        public ReplicaModeUi ReplicaMode { get; set; }

        public bool HasAccessToVirtualMachineNetwork { get; set; }

        public bool HasAccessToPrivateNetwork { get; set; }

        public bool HasAccessToExternalNetwork { get; set; }
    }

    /// <summary>
    /// Children nests snapshots of the same type to form a tree; it has no initializer, so a node
    /// starts with null rather than an empty list.
    /// </summary>
    public class VirtualMachineSnapshotUi
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string ParentId { get; set; }

        public bool IsExpanded { get; set; }

        public IList<VirtualMachineSnapshotUi> Children { get; set; }
    }

    public class VirtualMachinesTablePagedFilter : TableSearchPagedFilter
    {
        public int PackageId { get; set; }
    }

    /// <summary>
    /// Adds Id, ServiceId and a nullable HostingAddonId, where null stays distinct from zero.
    /// </summary>
    public class VirtualMachineTemplateEditUi : VirtualMachineTemplateUi
    {
        public int Id { get; set; }

        public int? HostingAddonId { get; set; }

        public int ServiceId { get; set; }
    }

    public class VirtualMachineTemplateRow
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// Most options come as an XxxValue property and a matching XxxAllowUserControl boolean, for
    /// example DynamicMemoryMaximumValue with DynamicMemoryMaximumAllowUserControl. Generation is
    /// nullable here but not on VirtualMachineUi, and AvailabilitySets starts null.
    /// </summary>
    public class VirtualMachineTemplateUi
    {
        public string Name { get; set; }

        public string ScvmmTemplaetId { get; set; }

        public string FileTemplateName { get; set; }

        public int CpuCores { get; set; }

        public int RamSize { get; set; }

        public int HddSize { get; set; }

        public GenerationType? Generation { get; set; }

        public int HddIoPsMinValue { get; set; }

        public bool HddIoPsMinAllowUserControl { get; set; }

        public int HddIoPsMaxValue { get; set; }

        public bool HddIoPsMaxAllowUserControl { get; set; }

        public bool DynamicMemoryEnabledValue { get; set; }

        public bool DynamicMemoryEnabledAllowUserControl { get; set; }

        public int DynamicMemoryMinimumValue { get; set; }

        public bool DynamicMemoryMinimumAllowUserControl { get; set; }

        public int DynamicMemoryMaximumValue { get; set; }

        public bool DynamicMemoryMaximumAllowUserControl { get; set; }

        public int DynamicMemoryBufferValue { get; set; }

        public bool DynamicMemoryBufferAllowUserControl { get; set; }

        public int DynamicMemoryPriorityValue { get; set; }

        public bool DynamicMemoryPriorityAllowUserControl { get; set; }

        public int SnapshotsValue { get; set; }

        public bool SnapshotsAllowUserControl { get; set; }

        public bool DvdInstalledValue { get; set; }

        public bool DvdInstalledAllowUserControl { get; set; }

        public bool BootFromCdValue { get; set; }

        public bool BootFromCdAllowUserControl { get; set; }

        public bool NumLockValue { get; set; }

        public bool NumLockAllowUserControl { get; set; }

        public bool DisableSecureBootValue { get; set; }

        public bool DisableSecureBootAllowUserControl { get; set; }

        public string OperatingSystemTemplate { get; set; }

        public string[] AvailabilitySets { get; set; }
    }

    /// <summary>
    /// DynamicMemory, Adapters and Disks have no initializers and start null, and CreatedDate reads
    /// DateTime.MinValue until set.
    /// </summary>
    public class VirtualMachineUi
    {
        public int Id { get; set; }

        public DynamicMemoryUi DynamicMemory { get; set; }

        public GenerationType Generation { get; set; }

        public string VirtualMachineId { get; set; }

        public string Name { get; set; }

        public string VirtualHardDrivePath { get; set; }

        public int CpuCores { get; set; }

        public int RamSize { get; set; }

        public int HddSize { get; set; }

        public bool DvdDriveInstalled { get; set; }

        public bool BootFromCd { get; set; }

        public bool NumLockEnabled { get; set; }

        public VirtualMachineNetworkAdapterUi[] Adapters { get; set; }

        public string Hostname { get; set; }

        public VirtualMachineStateUi State { get; set; }

        public long Uptime { get; set; }

        public OperationalStatusUi Heartbeat { get; set; }

        public DateTime CreatedDate { get; set; }

        public int ServiceId { get; set; }

        public VirtualHardDiskInfoUi[] Disks { get; set; }

        public ReplicationStateUi ReplicationState { get; set; }

        public string CurrentTaskId { get; set; }

        public VirtualMachineProvisioningStatusUi ProvisioningStatus { get; set; }
    }

    public class VirtualPrivateServer
    {
        public int ServiceId { get; set; }

        public string FullServiceName { get; set; }
    }

    /// <summary>
    /// ReplicaFrequency is a nullable enum, so an unchosen frequency differs from the enum's first
    /// value; VhdToReplicate starts null.
    /// </summary>
    public class VmReplicationUi
    {
        public string Thumbprint { get; set; }

        public string[] VhdToReplicate { get; set; }

        public ReplicaFrequencyUi? ReplicaFrequency { get; set; }

        public int AdditionalRecoveryPoints { get; set; }

        public int VssSnapshotFrequencyHour { get; set; }
    }
}
