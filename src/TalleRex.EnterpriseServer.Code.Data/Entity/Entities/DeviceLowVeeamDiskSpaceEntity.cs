/*
 * Keyless Entity Framework Core mapping of DeviceLowVeeamDiskSpace, so its rows can be queried but
 * are not tracked or saved.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Keyless]
[Table("DeviceLowVeeamDiskSpace")]
public class DeviceLowVeeamDiskSpaceEntity
{
    public int DeviceId { get; set; }

    public string Reasons { get; set; }
}
