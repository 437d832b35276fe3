/*
 * A keyless, read-only shape over DeviceInfoNoLock carrying the first group of DeviceInfoEntity
 * columns, Id through ScreenConnectId. It has no update-failure, hardware-identifier, cloud update
 * or score fields and no navigation back to the device. Id is not a key here, so EF Core neither
 * tracks these rows nor merges duplicates.
 */
using System;
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("DeviceInfoNoLock")]
[Keyless]
public class DeviceInfoNoLockEntity
{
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
}
