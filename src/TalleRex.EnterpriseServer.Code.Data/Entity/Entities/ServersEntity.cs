using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

[Table("Servers")]
public class ServersEntity
{
    [Key]
    public int ServerID { get; set; }

    [StringLength(100)]
    public string? ServerName { get; set; }

    [InverseProperty("Server")]
    public virtual ICollection<VirtualGroupsEntity> VirtualGroups { get; set; } = new List<VirtualGroupsEntity>();

    [InverseProperty("Server")]
    public virtual ICollection<VirtualServicesEntity> VirtualServices { get; set; } = new List<VirtualServicesEntity>();
}
