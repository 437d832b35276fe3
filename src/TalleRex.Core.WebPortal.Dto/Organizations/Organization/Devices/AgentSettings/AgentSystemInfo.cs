/*
 * Describes a device's hardware, software, network and update state as a tree rooted at
 * SystemInfoUi. Its sections point to the smaller types here or to others such as BiosUi and
 * TpmUi. Every section of SystemInfoUi is nullable, so a consumer must check each one before
 * reading it. Lists of disks, adapters and apps are wrapped in their own small types, which keeps
 * each section a single object. The types hold data only; nothing here fills, converts or checks
 * the values.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings
{
    public class AppUi
    {
        public string? Name { get; set; }
        public string? Version { get; set; }
        public string? Vendor { get; set; }
        /// <summary>
        /// Nullable, so an app can be listed without an Intune id.
        /// </summary>
        public int? IntuneAppId { get; set; }
        public string? WinAgentSettingsKey { get; set; }
    }
    public class CentralProcessor
    {
        public string? Caption { get; set; }
        public string? Name { get; set; }
        public int NumberOfCores { get; set; }
        public int Revision { get; set; }
        public string? Status { get; set; }
        public string? Family { get; set; }
        public string? MaxClockSpeed { get; set; }
    }
    public class DiskLogical
    {
        public string? Caption { get; set; }
        public string? DeviceId { get; set; }
        public string? Name { get; set; }
        public string? FileSystem { get; set; }
        /// <summary>
        /// Byte and gigabyte sizes are separate fields, and nothing here derives one from the
        /// other, so both must be filled. Bytes need a long: a 1 TB drive is about
        /// 1,000,000,000,000 bytes, past int.MaxValue of 2,147,483,647, while the GB figure fits in
        /// an int.
        /// </summary>
        public long FreeSpaceB { get; set; }
        public int FreeSpaceGB { get; set; }
        public long SizeB { get; set; }
        public int SizeGB { get; set; }
        public string? VolumeName { get; set; }
        public string? VolumeSerialNumber { get; set; }
        public string? DriveType { get; set; }
        public bool IsBitlockerEnabled { get; set; }
        /// <summary>
        /// Nullable unlike IsBitlockerEnabled, so the key state can be left unknown while
        /// encryption is still reported as true or false.
        /// </summary>
        public bool? IsBitLockerKeySaved { get; set; }
    }
    public class DiskPhysical
    {
        public string? Caption { get; set; }
        public string? DeviceId { get; set; }
        public string? Name { get; set; }
        public string? FirmwareRevision { get; set; }
        public string? InterfaceType { get; set; }
        public string? Manufacturer { get; set; }
        public string? Model { get; set; }
        public int Partitions { get; set; }
        public string? SerialNumber { get; set; }
        public long SizeB { get; set; }
        public int SizeGB { get; set; }
        public string? Status { get; set; }
    }
    public class DisksLogicalUi
    {
        public List<DiskLogical>? Disks { get; set; }
    }
    public class DisksPhysicalUi
    {
        public List<DiskPhysical>? Disks { get; set; }
    }
    public class IpUi
    {
        public string? InternalIp { get; set; }
        public string? ExternalIp { get; set; }
    }
    public class LoadedUserUi
    {
        public string? Email { get; set; }
        public string? UserName { get; set; }
        public bool IsAzureAd { get; set; }
        public bool IsOrgUser { get; set; }
        public bool IsDeletedOrgUser { get; set; }
        public int? AccountId { get; set; }
    }
    public class Location
    {
        /// <summary>
        /// Starts Items as an empty list so callers can add to it or loop over it without a null
        /// check, unless it is later set to null.
        /// </summary>
        public Location()
        {
            Items = new List<LocationDetails>();
        }

        public decimal[]? GeoLocation { get; set; }
        public ICollection<LocationDetails> Items { get; set; }
        public string? Status { get; set; }
    }
    public class LocationDetails
    {
        public string? Title { get; set; }
        public string? Url { get; set; }
        public string? AgentVersion { get; set; }
        public string? TemplateType { get; set; }
        /// <summary>
        /// Not nullable, so an unset heartbeat reads DateTime.MinValue rather than null.
        /// </summary>
        public DateTime LastHeartbeat { get; set; }
    }
    public class NetworkAdapterUi
    {
        public string? InterfaceDescription { get; set; }
        public string? MediaConnectState { get; set; }
        public string? Name { get; set; }
        public bool Virtual { get; set; }
        public NetworkAdapterConnectionTypeEnumUi? ConnectionType { get; set; }
    }
    public class NetworkUi
    {
        public List<NetworkAdapterUi>? Adapters { get; set; }
    }
    /// <summary>
    /// Inside this namespace the name OperatingSystem refers to this class rather than
    /// System.OperatingSystem, because types in the enclosing namespace are found before those
    /// brought in by using directives.
    /// </summary>
    public class OperatingSystem
    {
        public string? Caption { get; set; }
        public string? MachineName { get; set; }
        public string? BuildNumber { get; set; }
        public string? Architecture { get; set; }
        public string? WindowsDirectory { get; set; }
        public string? Version { get; set; }
        public string? DisplayVersion { get; set; }
        public string? ServicePack { get; set; }
        public string? SerialNumber { get; set; }
        public string? WindowsActivationStatus { get; set; }
    }
    public class SoftwareUi
    {
        public AppUi[]? Apps { get; set; }
    }
    /// <summary>
    /// Each section can be missing while others are filled; WmiErrorMessage sits beside them as a
    /// plain string.
    /// </summary>
    public class SystemInfoUi
    {
        public OperatingSystem? OS { get; set; }
        public CentralProcessor? CPU { get; set; }
        public BiosUi? Bios { get; set; }
        public TpmUi? Tpm { get; set; }
        public MotherboardUi? Motherboard { get; set; }
        public MonitorUi? Monitor { get; set; }
        public SystemUi? System { get; set; }
        public NetworkUi? Network { get; set; }
        public DisksPhysicalUi? DisksPhysical { get; set; }
        public DisksLogicalUi? DisksLogical { get; set; }
        public SoftwareUi? Software { get; set; }
        public UpdatesUi? Updates { get; set; }
        public AntivirusInfoUi? Antivirus { get; set; }
        public IpUi? Ip { get; set; }
        public WarrantyUi? Warranty { get; set; }
        public string? ScreenConnectId { get; set; }
        public WindowsUpdateHealthUi? WindowsUpdateHealth { get; set; }
        public string? WmiErrorMessage { get; set; }
    }
    public class SystemUi
    {
        public string? CurrentUserName { get; set; }
        public string? Domain { get; set; }
        public string? DomainRole { get; set; }
        public string? Name { get; set; }
        public int NumberOfLogicalProcessors { get; set; }
        public int NumberOfProcessors { get; set; }
        public string? PCSystemType { get; set; }
        public string? SystemType { get; set; }
        /// <summary>
        /// Memory is held twice, as a byte count in a long and as a double in GB, and neither is
        /// computed from the other here.
        /// </summary>
        public long TotalPhysicalMemory { get; set; }
        public double TotalPhysicalMemoryGB { get; set; }
        public string? Workgroup { get; set; }
        public bool AzureAdJoined { get; set; }
        public LoadedUserUi[]? LoadedUsers { get; set; }
        public string? Windows11Compatibility { get; set; }
        /// <summary>
        /// A nullable bool gives three states, so an unknown policy stays distinct from false;
        /// LegacyWindowsUpdatePolicyPresent works the same way.
        /// </summary>
        public bool? WuPolicyGpoManaged { get; set; }
        public bool? LegacyWindowsUpdatePolicyPresent { get; set; }
        public CloudUpdateModeEnumUi? ActualCloudUpdateMode { get; set; }
        public CloudUpdateTransitionStatusUi? CloudUpdateTransitionStatus { get; set; }
        public string? CloudUpdateTransitionError { get; set; }
    }
    public class Update
    {
        public string? Title { get; set; }
        public string? Description { get; set; }
        public string? UpdateType { get; set; }
        public bool IsOptional { get; set; }
        public DateTime LastDeploymentChangeTime { get; set; }
    }
    /// <summary>
    /// Each category is its own nullable list, so a missing category (null) can be told apart from
    /// one with no updates (empty).
    /// </summary>
    public class UpdatesUi
    {
        public List<Update>? CriticalUpdates { get; set; }
        public List<Update>? DefinitionUpdates { get; set; }
        public List<Update>? Drivers { get; set; }
        public List<Update>? FeaturePacks { get; set; }
        public List<Update>? SecurityUpdates { get; set; }
        public List<Update>? ServicePacks { get; set; }
        public List<Update>? Tools { get; set; }
        public List<Update>? UpdateRollups { get; set; }
        public List<Update>? Updates { get; set; }
        public List<Update>? FailedUpdates { get; set; }
        public DateTime? DateOfLastWindowsUpdate { get; set; }
    }
    public class WarrantyUi
    {
        /// <summary>
        /// Not nullable, so an unset warranty end reads DateTime.MinValue.
        /// </summary>
        public DateTime EndDate { get; set; }
    }
    public class WindowsUpdateHealthUi
    {
        public string? Status { get; set; }
        public bool WuServiceRunning { get; set; }
        public bool BitsServiceHealthy { get; set; }
        public bool CryptSvcRunning { get; set; }
        public bool WuApiResponsive { get; set; }
        /// <summary>
        /// Free space here is a single long count of megabytes, unlike the byte and GB pairs used
        /// for disks.
        /// </summary>
        public long FreeDiskSpaceMB { get; set; }
        public bool RebootPendingForUpdates { get; set; }
        public string? LastError { get; set; }
        public bool RemediationAttempted { get; set; }
        /// <summary>
        /// Nullable, unlike LocationDetails.LastHeartbeat, so a health record can have no check
        /// time.
        /// </summary>
        public DateTime? CheckTimeUtc { get; set; }
        public DateTime? LastSearchSuccessDate { get; set; }
    }
}
