/*
 * A keyless, read-only shape pairing a device ID and its item ID with the device user and current
 * user IDs and names, the same five columns DeviceFullEntity carries.
 */
using Microsoft.EntityFrameworkCore;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("DeviceItemView")]
[Keyless]
public class DeviceItemViewEntity
{
    public int ID { get; set; }

    public int? ItemID { get; set; }

    public int? DeviceUserId { get; set; }

    public string DeviceUser { get; set; }

    public int? CurrentUserId { get; set; }

    public string CurrentUser { get; set; }

    public int? UserItemID { get; set; }
}
