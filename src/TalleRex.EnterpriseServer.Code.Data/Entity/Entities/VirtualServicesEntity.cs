/*
 * Maps a virtual service as a link row between one ServersEntity and one ServicesEntity, with its
 * own VirtualServiceID key. Both foreign keys are required ints, so every row must reference a
 * server and a service.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("VirtualServices")]
public class VirtualServicesEntity
{
    [Key]
    public int VirtualServiceID { get; set; }

    public int ServerID { get; set; }

    public int ServiceID { get; set; }

    [ForeignKey("ServerID")]
    [InverseProperty("VirtualServices")]
    public virtual ServersEntity Server { get; set; } = null!;

    [ForeignKey("ServiceID")]
    [InverseProperty("VirtualServices")]
    public virtual ServicesEntity Service { get; set; } = null!;
}
