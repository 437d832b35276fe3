/*
 * Maps the DeviceInfo table, holding one row of agent-reported details per device: versions, disk,
 * firewall, antivirus, update state, network addresses, hardware identifiers and score fields,
 * with the raw Info text alongside. Its key is the owning device's ID, so each device has at most
 * one row here.
 */
using System;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

/// <summary>
/// The Guid index is not unique, so several rows may share a Guid; lookups that expect one row
/// should still handle more.
/// </summary>
[Table("DeviceInfo")]
[Index("Guid", Name = "IDX_DeviceInfo_Guid")]
public class DeviceInfoEntity
{
    /// <summary>
    /// Because Id is also the foreign key to DeviceEntity, EF Core does not generate it. It must be
    /// set to an existing device ID, or filled in by attaching IdNavigation, before saving.
    /// </summary>
    [Key]
    public int Id { get; set; }

    public Guid Guid { get; set; }

    public string Info { get; set; }

    [StringLength(64)]
    public string AgentVersion { get; set; }

    public int? LowestDiskFreeSpace { get; set; }

    public bool IsFirewallOptimal { get; set; }

    public bool IsAntivirusOptimal { get; set; }

    public bool IsOperationSystemMeetSla { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? CriticalUpdatesEarliestDate { get; set; }

    public bool? HasOptionalUpdate { get; set; }

    public bool AzureAdJoined { get; set; }

    [StringLength(128)]
    public string ExternalIp { get; set; }

    [StringLength(128)]
    public string ExternalIpV6 { get; set; }

    [StringLength(128)]
    public string OsCaption { get; set; }

    [StringLength(128)]
    public string OsBuildNumber { get; set; }

    [StringLength(128)]
    public string ScreenConnectId { get; set; }

    public Guid? AzureAdId { get; set; }

    public Guid? HardwareUuid { get; set; }

    [StringLength(100)]
    public string SerialNumber { get; set; }

    public Guid? WindowsAutopilotId { get; set; }

    [StringLength(20)]
    public string WindowsAutopilotState { get; set; }

    public bool HasFailedUpdates { get; set; }

    public bool HasWuHealthError { get; set; }

    public bool RebootPending { get; set; }

    [Column(TypeName = "datetime")]
    public DateTime? DateOfLastWindowsUpdate { get; set; }

    public bool? WuPolicyGpoManaged { get; set; }

    public int? ActualCloudUpdateMode { get; set; }

    public int? CloudUpdateTransitionStatus { get; set; }

    [StringLength(1000)]
    public string CloudUpdateTransitionError { get; set; }

    public byte? ConnectionType { get; set; }

    [ForeignKey("Id")]
    [InverseProperty("DeviceInfo")]
    public virtual DeviceEntity IdNavigation { get; set; }

    public int? DexScoreOverall { get; set; }

    public byte? DexBand { get; set; }

    public int? DexReasons { get; set; }

    public short? TopIssueFactor { get; set; }

    [StringLength(500)]
    public string TopIssueText { get; set; }

    public byte? DexRollupIssue { get; set; }

    /// <summary>
    /// No datetime column type here, so unlike the other dates it uses the provider's default
    /// DateTime mapping.
    /// </summary>
    public DateTime? DexGeneratedUtc { get; set; }
}
